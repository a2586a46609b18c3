/*
 * Shows money as particles that fly from a point in the game view to a target on the money UI.
 * SpawnMoneyParticles lazily calls Init, maps the world point through the game camera and the
 * money canvas, emits the requested count there and starts ShootCoroutine on the MoneyManager,
 * since an asset cannot run coroutines itself. Each frame Shoot pulls older particles toward the
 * target and, near the end of their life, raises OnMoneyAdded and kills them; when none remain,
 * KillCoroutine stops the loop and HasFinished is true again.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName ="MoneyUISpawner", menuName = "ValraFen/Money UI Spawner", order = 3)]
public class MoneyUISpawner : ScriptableObject
{
    static MoneyUISpawner instance;
    public static MoneyUISpawner Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MoneyUISpawner>();
            }

            if (instance == null)
            {
                instance = Resources.Load<MoneyUISpawner>("GARVAVIO/MoneyUISpawner");
            }

            if (instance == null)
            {
                Debug.LogWarning("StarsModule not found in resources");
            }

            return instance;
        }
    }

    public static Action OnMoneyAdded;

    [SerializeField]
    ParticleSystem moneyParticlesPrefab;
    ParticleSystem moneyParticles;
    /// <summary>
    /// The particle system is instantiated from the prefab on first access and reused afterwards.
    /// </summary>
    ParticleSystem MoneyParticles
    {
        get
        {
            if (moneyParticles == null)
            {
                moneyParticles = Instantiate(moneyParticlesPrefab);
            }
            return moneyParticles;
        }
    }

    [SerializeField]
    MoneyManager UIModule;

    Vector3 target;

    bool particlesFinished = true;
    public bool HasFinished
    {
        get
        {
            return particlesFinished;
        }
    }

    public void SpawnMoneyParticles(int amount, Vector3 _worldPoint, Camera _cameraRef)
    {
        if (!isInited)
        {
            Init();
        }

        target = UIModule.ParticlesTarget;

        Vector2 _screenPoint = _cameraRef.WorldToScreenPoint(_worldPoint);
        Vector3 worldP;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(MoneyManager.Instance.MoneyCanvas.transform as RectTransform, _screenPoint, MoneyManager.Instance.MoneyCanvas.worldCamera, out worldP);
        _worldPoint = worldP;
        // Both the emission point and the target are placed one unit beyond the z of the target
        // cached in Init.
        _worldPoint.z = target.z = initPos.z + 1f;
        MoneyParticles.transform.position = _worldPoint;
        MoneyParticles.Emit(amount);

        ShootInto(target);
    }

    ParticleSystem.Particle[] particles;
    int particlesCount;
    int aliveParticles;
    Coroutine shootCoroutine;
    Vector3 initPos;

    [NonSerialized]
    bool isInited = false;
    public void Init()
    {
        ClearParticles();

        if(UIModule == null)
        {
            UIModule = MoneyManager.Instance;
        }

        target = UIModule.ParticlesTarget;
        initPos = target;
        // The read buffer only grows, sized to the system's maxParticles so GetParticles can
        // return every live particle.
        if (particles == null || particles.Length < MoneyParticles.maxParticles)
        {
            particles = new ParticleSystem.Particle[MoneyParticles.maxParticles];
        }

        particlesFinished = true;
        isInited = true;
    }

    void ClearParticles()
    {
        MoneyParticles.Stop();
        MoneyParticles.Clear();
    }

    void ShootInto(Vector3 _targetPosition, bool destroyAfter = true)
    {
        // Only one coroutine runs at a time; particles emitted meanwhile are moved by the one
        // already running.
        if (shootCoroutine != null) return;

        shootCoroutine = UIModule.StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        bool destroy = false;

        // destroy never changes here, so the loop ends only when KillCoroutine stops the
        // coroutine.
        while (!destroy)
        {
            Shoot();
            yield return null;
        }
    }

    void KillCoroutine()
    {
        if(shootCoroutine != null)
        {
            if (UIModule != null)
            {
                UIModule.StopCoroutine(shootCoroutine);
            }
            shootCoroutine = null;
        }

        particlesFinished = true;
    }

    void Shoot()
    {
        aliveParticles = MoneyParticles.GetParticles(particles);

        if (aliveParticles == 0)
        {
            KillCoroutine();
            return;
        }

        particlesFinished = false;

        for (int i = 0; i < aliveParticles; i++)
        {
            // lifetime is the remaining lifetime, so the fraction falls from 1 to 0; a particle
            // moves only after 20% of its life has passed.
            float lifetime_fraction = particles[i].lifetime / particles[i].startLifetime;
            
            if(lifetime_fraction <= 0.8f)
            {
                particles[i].velocity = Vector3.zero;
                // The step uses unscaled time: startLifetime 1 s at 0.016 s per frame moves 0.16
                // of the remaining distance; above 0.5, e.g. startLifetime 0.02 s giving 0.8, the
                // particle snaps straight to the target.
                float step = Mathf.Clamp((10f * Time.unscaledDeltaTime) / particles[i].startLifetime, 0f, 1f);
                if (step > 0.5f)
                {
                    step = 1f;
                }

                particles[i].position = Vector3.Lerp(particles[i].position, target, step);
                // Each particle raises OnMoneyAdded once, on the first frame its remaining
                // fraction is at or below 0.3, because setting its lifetime to 0 removes it.
                if(lifetime_fraction <= 0.3f && lifetime_fraction > 0f)
                {
                    if(OnMoneyAdded != null)
                    {
                        OnMoneyAdded();
                    }
                    particles[i].lifetime = 0f;
                }
            }
            
        }

        // Writes the modified particles back; without this the velocity, position and lifetime
        // changes would be lost.
        MoneyParticles.SetParticles(particles, aliveParticles);
    }
}
