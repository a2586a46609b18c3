/*
 * Abstract base for a combo that ComboManager fires by type. OnCombo returns whether the combo
 * went off; ComboManager applies rewards only on true, reading Info for them and
 * ComboEffectEnabled to decide on the extra prefab.
 */
using UnityEngine;
using AdvancedInspector;

public abstract class ComboObject : MonoBehaviour 
{
    [SerializeField]
    bool enableCombo = true;
    [SerializeField]
    bool enableComboEffect;
    [SerializeField]
    protected ComboGUI comboGUI;
    [SerializeField]
    protected ComboInfo info;
    /// <summary>
    /// Lets a subclass start slow motion when it fires, as PerfectCutCombo does.
    /// </summary>
    [SerializeField]
    protected bool bulletTime;
    
    public bool ComboEffectEnabled { get { return enableComboEffect; } }
    public abstract bool OnCombo();

    public ComboInfo Info { get { return info; } }
    public bool EnableCombo { get { return enableCombo; } set { enableCombo = value; } }
    
}
