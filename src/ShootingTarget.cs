/*
 * Turns 2D collisions into hits. A collision counts only while the shooting module is enabled for
 * this object's layer, the other object is on a masked layer, it has not been counted before and
 * the relative speed reaches the trigger speed. A hit can give particle money and combo points
 * with a pooled points label. It then raises the static and per-object hit events and the
 * UnityEvent. Finally it either tells the slice to destroy itself or remembers it, and calls Fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShootingTarget : MonoBehaviour
{
    public static Action<ShootingTarget> OnTargetHit;
    public Action OnThisTargetHit;

    /// <summary>
    /// With once set, every collision after the first counted hit is ignored.
    /// </summary>
    [SerializeField] [Tooltip("Only once?")] bool once = false;
    bool alreadyHit;

    [Tooltip("Prefab for GUI element with points label.")] [SerializeField]
    CustomAlert alert;


    [SerializeField] [Tooltip("Smallest linear speed of colliding rigidbody and this rigidbody to trigger collision.")]
    float collisionTriggerSpeed = 10;


    [SerializeField]
    [Tooltip("Should this object be destroyed immediatelly after hit?")]
    bool destroyedOnCollision;


    [SerializeField] [Tooltip("Should colliding slice be destroyed immediatelly?")]
    bool destroyObjectImmediate;

    [SerializeField] [Tooltip("Should ANY collision give points as combos?")]
    bool collisionGivesPoints;

    [Tooltip("Should ANY collision give money?")] [SerializeField]
    bool collisionGivesMoney;

    [SerializeField] [Tooltip("Mask for collision layers.")]
    LayerMask layerMask;

    [SerializeField] [Tooltip("Points gained for collision.")]
    int pointsForCollision = 100;

    [SerializeField] [Tooltip("Action to call on hit.")]
    UnityEvent hitAction;


    [Tooltip("Effect to show on destroy.")] [SerializeField]
    GameObject vanishEffect;


    [SerializeField] [Tooltip("Action to call on destroy.")]
    UnityEvent vanishAction;


    /// <summary>
    /// Objects already counted as hits, so each one scores only once. Entries are added here but
    /// not removed.
    /// </summary>
    List<GameObject> collisions = new List<GameObject>(5);
    private bool wasHit;
    bool shootingModuleEnabled;

    [SerializeField] int moneyForCollision = 1;
    
    public bool WasHit
    {
        get { return wasHit; }
    }

    /// <summary>
    /// Logs a warning and returns false when no ShootingModule instance exists.
    /// </summary>
    private bool IsShootingModuleEnabled
    {
        get
        {
            // Worked out again on each check, so a disabled module or layer turns it off.
            shootingModuleEnabled = false;
            if (ModuleBase<ShootingModule>.Instance)
            {
                if (ModuleBase<ShootingModule>.Instance.IsModuleEnabled)
                {
                    var layerEnabled = LayerMaskEx.HasLayer(ModuleBase<ShootingModule>.Instance.LayersToEnable,
                        gameObject.layer);

                    if (layerEnabled)
                        shootingModuleEnabled = true;
                }
            }
            else
                Debug.LogWarning("ShootingModule instance null");

            return shootingModuleEnabled;
        }
    }

    private void Loguj(string text)
    {
        Debug.Log(text);
    }

    void Start()
    {
    }

    /// <summary>
    /// Sets the cached flag from a given mask, though each read of IsShootingModuleEnabled resets
    /// and recomputes that flag.
    /// </summary>
    private void ShootingModuleEnabled(LayerMask layersToEnable)
    {
        if (LayerMaskEx.HasLayer(layersToEnable, gameObject.layer))
            shootingModuleEnabled = true;
        else
        {
            Debug.Log("layer " + LayerMask.LayerToName(gameObject.layer) + " not enabled");
            Debug.Log(ModuleBase<ShootingModule>.Instance.gameObject.transform.parent.name);
        }
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!IsShootingModuleEnabled)
            return;

        if (once && alreadyHit)
            return;


        //check if layer mask contains this layer
        if (LayerMaskEx.HasLayer(layerMask, collision.gameObject.layer))
        {
            if (collisions.Contains(collision.gameObject))
                return;

            // With the default trigger speed of 10, a relative speed of 8 is ignored and one of 12
            // counts.
            if (collision.relativeVelocity.magnitude < collisionTriggerSpeed)
                return;

            //If can give money, give money!
            if (collisionGivesMoney)
            {
                if (MoneyGiver.Instance)
                    MoneyGiver.Instance.GiveParticleMoney(transform.position, moneyForCollision);
            }
            
            //if can give points - add it
            if (collisionGivesPoints)
            {
                if (alert != null)
                {
                    CustomAlert pointsAlert = Lean.LeanPool.Spawn(alert.gameObject, transform.position, Quaternion.identity)
                        .GetComponent<CustomAlert>();
                    pointsAlert.Pop("+" + pointsForCollision.ToString());
                }

                if (CustomGameManager.Instance != null)
                {
                    CustomGameManager.Instance.ComboManager.AddComboPoints(pointsForCollision);
                }
            }


            // Set before the events so handlers reading WasHit see true; Fade below sets it back
            // to false.
            wasHit = true;
            alreadyHit = true;

            if (OnTargetHit != null)
                OnTargetHit(this);

            if (OnThisTargetHit != null)
                OnThisTargetHit();

            if (hitAction != null)
                hitAction.Invoke();


            if (destroyObjectImmediate)
            {
                // A slice told to destroy itself right away is not added to collisions.
                collision.gameObject.GetComponent<SliceableObject>().OnShouldBeDestroyed();
            }
            else
                collisions.Add(collision.gameObject);

            Fade();
        }
    }

    /// <summary>
    /// Without destroyedOnCollision the object stays in the scene, and only the hit flag is
    /// cleared.
    /// </summary>
    public void Fade()
    {
        wasHit = false;
        if (destroyedOnCollision)
        {
            FadeWithDestroy();
        }
    }

    /// <summary>
    /// Spawns the vanish effect here, invokes vanishAction and destroys this GameObject;
    /// AdditionalSliceable calls it when its return tween ends.
    /// </summary>
    public void FadeWithDestroy()
    {
        wasHit = false;

        if (vanishEffect)
        {
            GameObject.Instantiate(vanishEffect, transform.position,
                Quaternion.identity);
        }

        if (vanishAction != null)
            vanishAction.Invoke();

        GameObject.Destroy(gameObject);
    }
}
