/*
 * Pulls a 2D rigidbody back onto a radius of maxDistance around a transform on each physics step.
 */
using UnityEngine;

public class RigidbodyDistance : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rg2d;
    [SerializeField] private Transform _transform;
    [SerializeField] private float maxDistance;
    void FixedUpdate()
    {
        if (Vector2.Distance(_transform.position, rg2d.position) > maxDistance)
        {
            // The lerp fraction is maxDistance / distance: at distance 8 with a maximum of 2, the
            // body lands 2 units out.
            Vector3 vec = Vector3.Lerp(_transform.position, rg2d.position, maxDistance / ((Vector2)_transform.position - rg2d.position).magnitude);
            rg2d.MovePosition(vec);
        } }
}
