/*
 * Asset holding the three shared materials used by Colorize (starting, shared, end) with the
 * effect, contrast and brightness values meant for each. Instance returns an already loaded asset
 * or loads it from Resources, and Colorize reads StartingValues, EndValues and the materials
 * through GetMaterial. ApplyChanges writes the stored values into the materials and GetValues
 * reads them back, keeping the asset and its materials in step in either direction.
 */
using UnityEngine;
using AdvancedInspector;

[CreateAssetMenu(fileName = "Colorize Module", menuName = "ValraFen/Colorize Module", order = 2)]
[AdvancedInspector(true)]
public class ColorizeModule : ScriptableObject
{
    static ColorizeModule instance;

    [SerializeField]
    Material startingSharedMaterial;
    [SerializeField, Bypass]
    MyMaterialProperty startingValues;

    [SerializeField]
    Material endSharedMaterial;
    [SerializeField, Bypass]
    MyMaterialProperty endValues;

    [SerializeField]
    Material sharedMaterial;
    [SerializeField, Bypass]
    MyMaterialProperty sharedValues;

    public MyMaterialProperty StartingValues
    {
        get
        {
            return startingValues;
        }

        set
        {
            startingValues = value;
        }
    }

    public MyMaterialProperty EndValues
    {
        get
        {
            return endValues;
        }

        set
        {
            endValues = value;
        }
    }

    /// <summary>
    /// Falls back from an already loaded asset to Resources.Load, caches what it finds, and returns
    /// null if neither step finds one.
    /// </summary>
    public static ColorizeModule Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ColorizeModule>();
            }

            if (instance == null)
            {
                instance = Resources.Load<ColorizeModule>("GARVAVIO/ColorizeModule");
            }

            return instance;
        }
    }

    [Inspect]
    public void ApplyChanges()
    {
        // Writing to shared materials changes every renderer that uses them, in the editor and at
        // run time.
        startingSharedMaterial.SetFloat("_EffectAmount", StartingValues.effectAmount);
        startingSharedMaterial.SetFloat("_Contrast", StartingValues.contrast);
        startingSharedMaterial.SetFloat("_Brightness", StartingValues.brightness);

        endSharedMaterial.SetFloat("_EffectAmount", EndValues.effectAmount);
        endSharedMaterial.SetFloat("_Contrast", EndValues.contrast);
        endSharedMaterial.SetFloat("_Brightness", EndValues.brightness);

        sharedMaterial.SetFloat("_EffectAmount", sharedValues.effectAmount);
        sharedMaterial.SetFloat("_Contrast", sharedValues.contrast);
        sharedMaterial.SetFloat("_Brightness", sharedValues.brightness);
    }

    [Inspect]
    public void GetValues()
    {
        startingValues.effectAmount = startingSharedMaterial.GetFloat("_EffectAmount");
        startingValues.contrast = startingSharedMaterial.GetFloat("_Contrast");
        startingValues.brightness = startingSharedMaterial.GetFloat("_Brightness");

        endValues.effectAmount = endSharedMaterial.GetFloat("_EffectAmount");
        endValues.contrast = endSharedMaterial.GetFloat("_Contrast");
        endValues.brightness = endSharedMaterial.GetFloat("_Brightness");

        sharedValues.effectAmount = sharedMaterial.GetFloat("_EffectAmount");
        sharedValues.contrast = sharedMaterial.GetFloat("_Contrast");
        sharedValues.brightness = sharedMaterial.GetFloat("_Brightness");
    }

    /// <summary>
    /// The default branch returns null for any value outside the three enum members.
    /// </summary>
    public Material GetMaterial(materialType _materialType)
    {
        switch (_materialType)
        {
            case materialType.END:
                return endSharedMaterial;
            case materialType.SHARED:
                return sharedMaterial;
            case materialType.STARTING:
                return startingSharedMaterial;
            default:
                return null;
        }
    }

    public enum materialType
    {
        SHARED,
        STARTING,
        END,
    }
}

/// <summary>
/// A class, so the StartingValues and EndValues getters hand out the object stored in the asset
/// itself; the range attributes bound the inspector fields.
/// </summary>
[System.Serializable]
public class MyMaterialProperty
{
    [RangeValue(0f, 1f)]
    public float effectAmount = 1f;

    [RangeValue(0f, 2f)]
    public float contrast = 1f;

    [RangeValue(-1f, 1f)]
    public float brightness = 1f;
}
