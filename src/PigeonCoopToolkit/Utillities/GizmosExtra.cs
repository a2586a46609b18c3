/*
 * Editor gizmo helpers that draw a circle as connected chords and a line with a two-stroke
 * arrowhead.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    public static class GizmosExtra
    {
        public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions)
        {
            // The first radius is up*size rotated 90 degrees about x; for Vector3.up that gives
            // (0, 0, size).
            var verticalHalf = Quaternion.Euler(90, 0, 0) * (up * size);

            for (var i = 0; i < divisions; i++)
            {
                // Each step rotates by 360 / divisions degrees about up, so 8 divisions draws
                // 45-degree chords.
                var rotatedVerticalHalf = Quaternion.AngleAxis(360 / (float)divisions, up) * (verticalHalf);

                Gizmos.DrawLine(position + verticalHalf, position + rotatedVerticalHalf);
                verticalHalf = rotatedVerticalHalf;
            }
        }

        public static void GizmosDrawArrow(Vector3 from, Vector3 to, float arrowSize)
        {
            Gizmos.DrawLine(from, to);
            Vector3 d = to - from;
            d = d.normalized * arrowSize;
            // Each head stroke is the direction scaled to arrowSize, rotated 45 degrees either way
            // about z and drawn back from the tip.
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, 45) * d));
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, -45) * d));
        }
    }
}
