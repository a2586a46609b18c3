/*
 * Every delay seconds, spawns a pooled SliceableObject at this transform, halves its scale, lets
 * it fade, and throws it up and to the left.
 */
using Lean;
using UnityEngine;

public class RandomRzucacz : MonoBehaviour
{
    [SerializeField] private LeanPool pool;
    
    private SliceableObject currentObject;
    
    [SerializeField]
    private int delay = 5;
    private float currentDelay = 0;
    // Update is called once per frame
    void Update()
    {
        currentDelay += Time.deltaTime;
        if (currentDelay >= delay)
        {
            currentDelay = 0;
            currentObject = pool.FastSpawn(transform.position, transform.rotation).GetComponent<SliceableObject>();
            currentObject.transform.localScale /= 2;
            currentObject.CanFade = true;
            // The direction (-0.5, 1) times 50 gives an impulse of (-25, 50).
            currentObject.Rg2d.AddForce((Vector2.left / 2 + Vector2.up) * 50, ForceMode2D.Impulse);
        }
    }
}
