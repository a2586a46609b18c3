/*
 * Spawns pooled TextMeshParticle instances near a point and despawns each one after its LifeTime.
 * Start fetches the pool, so it must run before Spawn.
 */
using Lean;
using UnityEngine;


[RequireComponent (typeof (LeanPool))]
public class TextMeshParticleSystem : MonoBehaviour
{

    LeanPool pool;
    [SerializeField]
    float offsetFromCenter = 0.5f;
    
    public void Spawn (string text,Vector3 pos,float maxScaleFactor)
    {
       
        // Offset by a random point on a sphere of radius offsetFromCenter, so repeated spawns at
        // one position scatter.
        TextMeshParticle particle = pool.FastSpawn (pos+ Random.onUnitSphere * offsetFromCenter, pool.Prefab.transform.rotation, null).GetComponent<TextMeshParticle> ();
        particle.SetText (text);
        particle.SetRangeMultiplier (maxScaleFactor);
        pool.FastDespawn (particle.gameObject, particle.LifeTime);

    }

    private void Start ()
    {
        pool = GetComponent<LeanPool> ();
    }
}
