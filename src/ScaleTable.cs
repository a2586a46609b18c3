using UnityEngine;
using AdvancedInspector;

/// <summary>
/// Scale of table used in level
/// </summary>
[AdvancedInspector(true)]
public class ScaleTable : MonoBehaviour
{
    /// <summary>
    /// Dictionary <level,how much to scale down>.
    /// </summary>
    [System.Serializable]
    protected class IntFloatDict : UDictionary<int, float>
    {
    }

    [SerializeField] Transform tableTransform;
    /// <summary>
    /// Keys are player levels, values are the x scale factor applied at that level.
    /// </summary>
    [SerializeField] IntFloatDict levelScale = new IntFloatDict();

    private Vector3 initScale;

    // Use this for initialization
    private void Start()
    {
        // Captured once so every level's factor applies to the original width, not compounding on
        // the previous one.
        initScale = tableTransform.localScale;
    }

    /// <summary>
    /// Implementation of OnLevelUp here.
    /// </summary>
    /// <param name="currentLevel">Current level.</param>
    private void OnLevelUp(int currentLevel)
    {
        // Levels without an entry keep the last applied scale; only x changes, y and z stay at the
        // start values.
        if (levelScale.ContainsKey(currentLevel))
            tableTransform.localScale =
                new Vector3(initScale.x * levelScale[currentLevel], initScale.y, initScale.z);
    }

    protected void OnEnable()
    {
        // Static event, so the handler must be removed in OnDisable or a disabled or destroyed
        // table keeps receiving calls.
        PlayerLevel.OnLevelUp += OnLevelUp;
    }

    protected void OnDisable()
    {
        PlayerLevel.OnLevelUp -= OnLevelUp;
    }
}
