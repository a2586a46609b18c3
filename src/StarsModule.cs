/*
 * Shows earned stars as particles and, when shootToTarget is set, pulls them each frame toward the
 * on-screen StarsTarget, firing OnStarAdded as each one arrives. It is a ScriptableObject reached
 * through a lazy static Instance, which searches loaded objects first and then a Resources asset.
 * Init must run before SpawnStars: it creates the particle system, finds the UI module and the
 * target, and sizes the particle buffer. The pulling runs as a coroutine hosted on StarsUIModule,
 * because StartCoroutine belongs to MonoBehaviour, and it stops itself when no particles are left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StarsModule", menuName = "ValraFen/Stars Module", order = 3)]
public class StarsModule : ScriptableObject
{
    private static StarsModule instance = default;
    /// <summary>
    /// Subscribers are invoked once for each star that reaches the target.
    /// </summary>
    public static Action OnStarAdded;

    public static StarsModule Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<StarsModule>();
            }

            if (instance == null)
            {
                instance = Resources.Load<StarsModule>("GARVAVIO/StarsModule");
            }

            if (instance == null)
            {
                Debug.LogWarning("StarsModule not found in resources");
            }

            return instance;
        }
    }

    [SerializeField] private ParticleSystem starParticlesPrefab = default;
    private ParticleSystem starParticles = default;
    [SerializeField] private StarsUIModule UIModule = default;
    
    private bool shootToTarget = false;
    private Vector3 target;

    ParticleSystem.Particle[] particles = default;
    int particlesCount = 0;
    private StarsTarget targetScript;

    int aliveParticles = 0;

    private bool starsFinished = true;

    public bool HasFinished => starsFinished && UIModule.ModuleFinished;

    private Coroutine shootCoroutine;

    public void SpawnStars(int amount, Vector3 pos, string analyticsEvent)
    {
        // Nothing is emitted after the game has ended, or before Init has found a StarsTarget.
        if (CustomGameManager.Instance.GameState == CustomGameManager.GameStates.GAME_ENDED) /*ALREADY ENDED */ return;

        if (targetScript == null)
        {
            return;
        }
        
        target = targetScript.GetWorldPosition();
        starParticles.transform.position = pos;

        if (!shootToTarget)
        {
            // Without shooting, one particle is emitted with amount as its start size, so 3 stars
            // show as a single particle of size 3.
            starParticles.startSize = amount;
            starParticles.Emit(1);
        }
        else
        {
            starParticles.Emit(amount);
            ShootInto(target);
        }
    }

    #region Info Gather

    public void Init()
    {
        ClearParticles();

        if (UIModule == null)
        {
            UIModule = FindObjectOfType<StarsUIModule>();
        }

        if (UIModule == null)
        {
            Debug.LogWarning("StarsUIModule couldn't be found on scene.");
        }
        else
        {
            UIModule.Init();
        }

        if (targetScript == null)
        {
            targetScript = FindObjectOfType<StarsTarget>();
        }

        // The buffer is only reallocated when it is too small, so it is reused across Init calls.
        if (particles == null || particles.Length < starParticles.maxParticles)
        {
            particles = new ParticleSystem.Particle[starParticles.maxParticles];
        }

        starsFinished = true;
    }

    #endregion

    #region Shoot Into Control

    private void ClearParticles()
    {
        if (starParticles == null)
        {
            // The particle system is instantiated on first use and reused after that; clearing
            // also stops any running pull.
            starParticles = Instantiate(starParticlesPrefab);
        }
        KillCoroutine();
        starParticles.Stop();
        starParticles.Clear();
    }

    private void ShootInto(Vector3 _targetPosition, bool destroyAfter = true)
    {
        // Only one pull runs at a time; later calls leave the particles they emit to the running
        // one.
        if (shootCoroutine != null)
        {
            return;
        }
        shootCoroutine = UIModule.StartCoroutine(ShootCoroutine());
    }

    private IEnumerator ShootCoroutine()
    {
        bool destroy = false;
        // The loop itself never ends; it stops only when KillCoroutine stops it from Shoot or
        // ClearParticles.
        while (destroy == false)
        {
            Shoot();
            yield return null;
        }
    }

    private void KillCoroutine()
    {
        if (shootCoroutine != null)
        {
            if (UIModule != null)
            {
                UIModule.StopCoroutine(shootCoroutine);
            }
            shootCoroutine = null;
        }

        starsFinished = true;
    }

    private void Shoot()
    {
        // The live particles are copied into the buffer; a count of zero ends the pull and marks
        // the stars finished.
        aliveParticles = starParticles.GetParticles(particles);

        if (aliveParticles == 0)
        {
            KillCoroutine();
            return;
        }

        starsFinished = false;
        for (int i = 0; i < aliveParticles; i++)
        {
            // t is remaining lifetime over start lifetime, 1 at birth and falling to 0; particles
            // above 0.8 keep their own motion for now.
            float t = particles[i].lifetime / particles[i].startLifetime;
            if (t > 0.8f)
            {
                continue;
            }

            particles[i].velocity = Vector3.zero;

            // With startLifetime 1 at 60 fps the step is about 0.17 of the remaining distance per
            // frame; any step over 0.6 snaps straight to the target.
            float step = Mathf.Clamp(10 * Time.unscaledDeltaTime / particles[i].startLifetime, 0f, 1f);

            if (step > 0.6f)
            {
                step = 1f;
            }

            particles[i].position = Vector3.Lerp(particles[i].position, target, step);

            // Once t is at most 0.3 but above 0, the star counts as arrived: OnStarAdded fires and
            // its lifetime is set to 0 so the system drops it.
            if (t > 0.3f || t <= 0f)
            {
                continue;
            } /*LAST PART OF BLINK*/

            OnStarAdded?.Invoke();
            particles[i].lifetime = 0f;
        }

        // Writing the buffer back applies the new positions, velocities and lifetimes.
        starParticles.SetParticles(particles, aliveParticles);
    }
    #endregion
}
