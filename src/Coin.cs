/*
 * Removes a coin while its particle effect finishes: the particles are detached in world space and
 * destroyed three seconds later.
 */
using UnityEngine;

public class Coin : MonoBehaviour 
{
	[SerializeField]
	GameObject objToDestroy;
	[SerializeField]
	GameObject particles;

	public void Destroy () 
	{
		particles.transform.SetParent (null, true);

		Destroy (particles, 3);
		Destroy (objToDestroy);
	}
}
