/*
 * Sends a sliceable back to the spawn module. AddSliceable registers it with the module. Vanish
 * then tweens it for half a second toward the module's position and rotation and the prefab's
 * scale. When the move tween ends, the object fades and destroys itself through its
 * ShootingTarget, and the module's FinalSpawn runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ShootingTarget))]
public class AdditionalSliceable : MonoBehaviour
{
    public SliceableObject PrefabReference
    {
        get { return prefabReference; }
    }

    [SerializeField] SliceableObject prefabReference;
    Tweener moveTween, rotationTween, scaleTween;
    ShootingTarget shootingScript;

    // Use this for initialization
    void Start()
    {
        shootingScript = GetComponent<ShootingTarget>();
    }

    public void AddSliceable()
    {
        if (CustomGameManager.Instance.SpawnModuleRef == null)
            return;
        
        CustomGameManager.Instance.SpawnModuleRef.AddSliceable(this);
    }

    public void Vanish()
    {
        // Turning the collider off first stops any more 2D collisions from counting as hits while
        // the object flies back.
        GetComponent<Collider2D>().enabled = false;

        moveTween = transform.DOMove(CustomGameManager.Instance.SpawnModuleRef.transform.position, 0.5f)
            .OnComplete(TweensFinished);

        rotationTween = transform.DORotate(CustomGameManager.Instance.SpawnModuleRef.transform.rotation.eulerAngles,
            0.5f);

        scaleTween = transform.DOScale(prefabReference.transform.localScale, 0.5f);
    }

    private void TweensFinished()
    {
        moveTween.Kill(true);
        rotationTween.Kill(true);
        moveTween = null;
        rotationTween = null;

        shootingScript.FadeWithDestroy();

        CustomGameManager.Instance.SpawnModuleRef.FinalSpawn();
    }
}
