/*
 * Serializable float interval; WithinRange includes both endpoints, so 5 is within 5 to 10.
 */
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    [Serializable]
    public class Range
    {
        public float Min;
        public float Max;

        public bool WithinRange(float value)
        {
            return Min <= value && Max >= value;
        }
    }
}
