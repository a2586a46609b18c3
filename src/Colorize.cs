/*
 * Turns a shootable target from a gray starting look to full color when it is hit. Awake caches
 * the renderer and ShootingTarget, randomizes the duration, subscribes ColorizeRenderer to the
 * target's hit event and applies the STARTING shared material on the gray sorting layer. On the
 * first hit it switches to the SHARED material on the colorful layer and tweens effect, contrast
 * and brightness from the module's start values to its end values through a MaterialPropertyBlock.
 * When the effect tween completes, SetEndMaterial despawns the particles and applies the END
 * shared material.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(ShootingTarget))]
public class Colorize : MonoBehaviour
{
    [SerializeField]
    ParticleSystem colorizeParticlesPrefab;

    ParticleSystem spawnedParticles;
    Renderer spriteRenderer;
    ShootingTarget targetScript;

    MaterialPropertyBlock propertyBlock;

    /// <summary>
    /// Taken from ColorizeModule in AttachAction; startValues seed the tweens and endValues are
    /// their targets.
    /// </summary>
    MyMaterialProperty endValues;
    MyMaterialProperty startValues;

    int effectHash;
    int contrastHash;
	int brightnessHash;

	Tweener tweenerEffect;
    Tweener tweenerContrast;
	Tweener tweenerBrightness;

    /// <summary>
    /// Sorting layer IDs are static and resolved once for all instances; -1 means not yet looked
    /// up.
    /// </summary>
    static int colorfullLayer = -1;
	static int grayLayer = -1;
    float randomParameter;

    [SerializeField]
    float timeToComplete = 3f;

    /// <summary>
    /// Each setter stores the value, writes it into the property block and pushes the block to the
    /// renderer, so every tween step changes only this renderer without creating a material
    /// instance.
    /// </summary>
    float EffectAmount
    {
        get { return currentEffectAmount; }
        set { currentEffectAmount = value; propertyBlock.SetFloat(effectHash, currentEffectAmount); spriteRenderer.SetPropertyBlock(propertyBlock); }
    }

    float ContrastAmount
    {
        get { return currentContrastAmount; }
        set { currentContrastAmount = value; propertyBlock.SetFloat(contrastHash, currentContrastAmount); spriteRenderer.SetPropertyBlock(propertyBlock); }
    }

	float BrightnessAmount
	{
		get { return currentBrightnessAmount; }
		set { currentBrightnessAmount = value; propertyBlock.SetFloat(brightnessHash, currentBrightnessAmount); spriteRenderer.SetPropertyBlock(propertyBlock); }
	}

    float currentEffectAmount;
    bool colorized = false;

    float currentContrastAmount;
    float currentBrightnessAmount;

    void Awake()
    {
        EnableColorize();
    }

    void Start()
    {
       
    }

    void OnDestroy()
    {
        
    }
    void EnableColorize()
    {
        spriteRenderer = GetComponent<Renderer>();
        targetScript = GetComponent<ShootingTarget>();
        // Scales the serialized duration by a factor from 0.3 to 1 so targets finish at different
        // times, e.g. 3 s × 0.5 = 1.5 s.
        randomParameter = Random.Range(.3f, 1f);
        timeToComplete *= randomParameter;

        if (colorfullLayer == -1)
        {
            colorfullLayer = SortingLayer.NameToID("ColorFull");
        }

        if (grayLayer == -1)
        {
            grayLayer = SortingLayer.NameToID("GrayColor");
        }

        AttachAction();
    }

    void AttachAction()
    {
        if (targetScript == null)
        {
            enabled = false;
            return;
        }

        targetScript.OnThisTargetHit += ColorizeRenderer;

        effectHash = Shader.PropertyToID("_EffectAmount");
        contrastHash = Shader.PropertyToID("_Contrast");
		brightnessHash = Shader.PropertyToID("_Brightness");

        startValues = ColorizeModule.Instance.StartingValues;
        endValues = ColorizeModule.Instance.EndValues;
        propertyBlock = new MaterialPropertyBlock();

        SetStartMaterial();
    }

    void DetachAction()
    {
        if (targetScript == null)
        {
            enabled = false;
            return;
        }

        targetScript.OnThisTargetHit -= ColorizeRenderer;
    }

    void SetStartMaterial()
    {
        spriteRenderer.sharedMaterial = ColorizeModule.Instance.GetMaterial(ColorizeModule.materialType.STARTING);
        spriteRenderer.sortingLayerID = grayLayer;
    }

    void SetSharedMaterial()
    {
        spriteRenderer.sharedMaterial = ColorizeModule.Instance.GetMaterial(ColorizeModule.materialType.SHARED);
		// Reads the renderer's current block first so values already on it are kept, then the
		// three start values overwrite their own entries.
		spriteRenderer.GetPropertyBlock(propertyBlock);
        EffectAmount = startValues.effectAmount;
        ContrastAmount = startValues.contrast;
		BrightnessAmount = startValues.brightness;
        spriteRenderer.sortingLayerID = colorfullLayer;
    }

    void SetEndMaterial()
    {
        if (spawnedParticles != null)
        {
            Lean.LeanPool.Despawn(spawnedParticles, 0f);
        }

        spriteRenderer.material = null;
        spriteRenderer.sharedMaterial = ColorizeModule.Instance.GetMaterial(ColorizeModule.materialType.END);
        KillTweens();
    }

    void ColorizeRenderer()
    {
        // The colorized flag and the unsubscribe below make a target react only to its first hit.
        if (colorized) return;

        if (colorizeParticlesPrefab != null)
        {
            spawnedParticles = Lean.LeanPool.Spawn(colorizeParticlesPrefab, Vector3.zero, Quaternion.identity, gameObject.transform);
        }

        colorized = true;
        DetachAction();
        SetSharedMaterial();
        KillTweens();

        // All three tweens start together with the same duration, but only the effect tween
        // carries OnComplete, so SetEndMaterial runs when it ends and then completes the other
        // two.
        tweenerEffect = DOTween.To(()=> EffectAmount, x=> EffectAmount = x, endValues.effectAmount, timeToComplete).OnComplete(SetEndMaterial);
        tweenerContrast = DOTween.To(()=> ContrastAmount, x=> ContrastAmount = x, endValues.contrast, timeToComplete);
        tweenerBrightness = DOTween.To(()=> BrightnessAmount, x=> BrightnessAmount = x, endValues.brightness, timeToComplete);
    }

    /// <summary>
    /// Kill(true) completes each tween to its end value before killing it; the fields are nulled so
    /// later calls skip them.
    /// </summary>
    void KillTweens()
    {
        if (tweenerEffect != null)
        {
            tweenerEffect.Kill(true);
        }

        if (tweenerContrast != null)
        {
            tweenerContrast.Kill(true);
        }

		if (tweenerBrightness != null)
		{
			tweenerBrightness.Kill(true);
		}		

        tweenerEffect = null;
        tweenerContrast = null;
		tweenerBrightness = null;
    }
}
