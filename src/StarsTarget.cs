/*
 * Turns this UI element's position into a world point on the z = 0 plane, which StarsModule flies
 * stars to.
 */
using UnityEngine;

public class StarsTarget : MonoBehaviour
{
    private Camera cam = default;
    [SerializeField] private Canvas canvas = default;

    Vector3 worldPos = Vector3.zero;
    private Vector3 lastWorldPosition;

    public Vector3 GetWorldPosition()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }

        if (cam == null)
        {
            // Without a main camera the last computed point is returned, and that starts at zero.
            return this.lastWorldPosition;
        }

        // The point is taken into canvas space, scaled by the canvas's world scale, then placed
        // relative to the main camera, so it follows the camera's position and rotation.
        lastWorldPosition = canvas.transform.InverseTransformPoint(transform.position);
        lastWorldPosition = Vector3.Scale(lastWorldPosition, canvas.transform.lossyScale);
        lastWorldPosition = cam.transform.TransformPoint(lastWorldPosition);
        lastWorldPosition.z = 0;
        return lastWorldPosition;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(GetWorldPosition(), 1);
    }
}
