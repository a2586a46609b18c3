/*
 * Each physics step, moves this object toward a followed transform's position, scaled per axis and
 * shifted by offset, at most 10 units per step.
 */
using UnityEngine;

public class SmoothFollowObject : MonoBehaviour {
    public Transform transformToFollow;
    [SerializeField]
    private bool transformToScreenCoord;
    [SerializeField]
    private Vector3 axis = new Vector3(1, 1, 1);
    [SerializeField]
    private float time = 3f;
    public Vector3 offset;

    public void SetNewTransform(Transform newTransform) {
        transformToFollow = newTransform;
    }

    void FixedUpdate() {
        if (transformToFollow != null) {
            if (!transformToScreenCoord) {
                // An axis component of 0 drops that coordinate, e.g. axis (1,0,1) with offset.y 2
                // holds target height at 2.
                transform.position = Vector3.MoveTowards(transform.position, Vector3.Scale(transformToFollow.position, axis) + offset, 10f);
            }
        }
    }
}
