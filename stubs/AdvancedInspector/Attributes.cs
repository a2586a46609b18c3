// Stand-in for the AdvancedInspector package's attributes (plain markers, the ones the game uses).
using System;

namespace AdvancedInspector
{
    /// <summary>
    /// Marker attributes that only hold their constructor arguments; nothing in this file reads
    /// them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class AdvancedInspectorAttribute : Attribute
    {
        public bool InspectDefaultItems;

        public AdvancedInspectorAttribute() { }

        public AdvancedInspectorAttribute(bool inspectDefaultItems)
        {
            InspectDefaultItems = inspectDefaultItems;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BypassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeValueAttribute : Attribute
    {
        public float Min;
        public float Max;

        public RangeValueAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
