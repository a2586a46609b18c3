using UnityEngine;

/// <summary>
/// Turns the UI anchor's position into a world point for stars to fly to.
/// </summary>
public class StarsTarget : MonoBehaviour
{
    private Camera cam = default;
    [SerializeField] private Canvas canvas = default;

    Vector3 worldPos = Vector3.zero;
    private Vector3 vec1;

    public Vector3 GetWorldPosition()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }

        if (cam == null)
        {
            // Without a camera, the last computed point is returned, which is zero before the
            // first success.
            return this.vec1;
        }

        // The offset from the canvas is scaled to world size and then placed relative to the
        // camera, with z flattened to the 2D plane.
        vec1 = canvas.transform.InverseTransformPoint(transform.position);
        vec1 = Vector3.Scale(vec1, canvas.transform.lossyScale);
        vec1 = cam.transform.TransformPoint(vec1);
        vec1.z = 0;
        return vec1;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(GetWorldPosition(), 1);
    }
}
