/*
 * Plays every particle system in its serialized list together when Emit is called.
 */
using UnityEngine;

public class SplashParticles : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem[] systems;

    public Color startColor;

    public void Emit()
    {
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Play();
        }
    }
}
