/*
 * Moves a 2D rigidbody onto a followed transform on each physics step, except during scene
 * changes, and can rock its rotation by a sine of an elapsed-time counter.
 */
using UnityEngine;

public class RigidbodyFollow : MonoBehaviour
{
    [SerializeField] private Transform followTransform;
    [SerializeField] private Rigidbody2D rg2d;

    Vector3 _position;
    
    [SerializeField] private float delay = .5f;
    [SerializeField] private bool rotate = true;

    private float elapsedTime = -1;
    private int sign = 1;
    
    void FixedUpdate()
    {
        if (SceneLoader.IsChangingScene)
        {
            return;
        }
        rg2d.MovePosition(followTransform.position);
        elapsedTime += sign * Time.deltaTime * 2;
        if (elapsedTime >= delay)
        {
            sign *= -1;
        }

        if (rotate)
        {
            // MoveRotation takes degrees, so the angle stays within plus or minus 20.
            rg2d.MoveRotation(20 * Mathf.Sin(elapsedTime));
        }
    }
}
