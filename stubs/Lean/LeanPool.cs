// Replacement for the Lean Pool package (Lean.LeanPool), working: a component that keeps clones of one prefab,
// preloads them, spawns (activates, OnSpawn message) and despawns them (OnDespawn message, deactivated, kept
// under the pool), also after a delay in scaled time. The static Spawn/Despawn find the pool by prefab or clone.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanPool : MonoBehaviour
    {
        private class DelayedDespawn
        {
            public LeanPool pool;
            public GameObject clone;
            public float timeLeft;
        }

        /// <summary>Pools alive now.</summary>
        public static readonly List<LeanPool> AllPools = new List<LeanPool>();

        /// <summary>Each spawned clone and the pool it came from.</summary>
        public static readonly Dictionary<GameObject, LeanPool> AllLinks = new Dictionary<GameObject, LeanPool>();

        private static readonly List<DelayedDespawn> delayed = new List<DelayedDespawn>();

        /// <summary>The object this pool clones.</summary>
        public GameObject Prefab;

        /// <summary>How many clones exist (spawned or waiting) once the pool has preloaded.</summary>
        public int Preload;

        [NonSerialized]
        private List<GameObject> cache = new List<GameObject>();

        [NonSerialized]
        private List<GameObject> spawned = new List<GameObject>();

        static LeanPool()
        {
            Engine.OnFrame += UpdateDelayed;
            Engine.OnReset += () =>
            {
                AllPools.Clear();
                AllLinks.Clear();
                delayed.Clear();
            };
        }

        /// <summary>Clones spawned and not despawned.</summary>
        public int Spawned { get { return spawned.Count; } }

        protected virtual void Awake()
        {
            if (!AllPools.Contains(this))
            {
                AllPools.Add(this);
            }
            PreloadClones();
        }

        protected virtual void OnDestroy()
        {
            AllPools.Remove(this);
            foreach (GameObject clone in spawned)
            {
                AllLinks.Remove(clone);
            }
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                Debug.LogError("LeanPool: attempting to spawn a null prefab");
                return null;
            }
            LeanPool pool = AllPools.Find(p => p != null && p.Prefab == prefab);
            if (pool == null)
            {
                pool = new GameObject(prefab.name + " Pool").AddComponent<LeanPool>();
                pool.Prefab = prefab;
            }
            return pool.FastSpawn(position, rotation, parent);
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            if (prefab == null)
            {
                Debug.LogError("LeanPool: attempting to spawn a null prefab");
                return null;
            }
            GameObject clone = Spawn(prefab.gameObject, position, rotation, parent);
            return clone == null ? null : clone.GetComponent<T>();
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null)
            {
                Despawn(clone.gameObject, delay);
            }
        }

        /// <summary>Returns a clone to its pool; an object no pool spawned is destroyed.</summary>
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null)
            {
                return;
            }
            LeanPool pool;
            if (AllLinks.TryGetValue(clone, out pool) && pool != null)
            {
                pool.FastDespawn(clone, delay);
            }
            else
            {
                Debug.LogWarning("LeanPool: " + clone.name + " was not spawned by a pool, destroying it");
                Destroy(clone, delay);
            }
        }

        public GameObject FastSpawn(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (Prefab == null)
            {
                Debug.LogError("LeanPool: " + name + " has no prefab");
                return null;
            }
            GameObject clone = null;
            // There is no capacity limit here: clones are created and cached without bound, unlike
            // Lean Pool, whose Capacity setting can cap them.
            while (clone == null && cache.Count > 0)
            {
                clone = cache[cache.Count - 1];
                cache.RemoveAt(cache.Count - 1);
            }
            if (clone == null)
            {
                clone = CreateClone();
            }
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            spawned.Add(clone);
            AllLinks[clone] = this;
            clone.SetActive(true);
            // The message always goes to the clone's own components through SendMessage. Lean Pool
            // instead lets each pool choose its notification: SendMessage, BroadcastMessage or
            // none.
            clone.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            return clone;
        }

        public void FastDespawn(GameObject clone, float delay = 0f)
        {
            if (clone == null)
            {
                return;
            }
            if (delay > 0f)
            {
                delayed.Add(new DelayedDespawn { pool = this, clone = clone, timeLeft = delay });
                return;
            }
            if (!spawned.Remove(clone))
            {
                if (!cache.Contains(clone))
                {
                    Debug.LogWarning("LeanPool: " + name + " did not spawn " + clone.name);
                }
                return;
            }
            AllLinks.Remove(clone);
            clone.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            cache.Add(clone);
        }

        /// <summary>Destroys the waiting clones, then preloads again (clones spawned now stay linked).</summary>
        public void ClearAndPreload()
        {
            foreach (GameObject clone in cache)
            {
                if (clone != null)
                {
                    Destroy(clone);
                }
            }
            cache.Clear();
            PreloadClones();
        }

        /// <summary>Destroys every clone of this pool, spawned or waiting.</summary>
        public void DestroyAll()
        {
            foreach (GameObject clone in spawned)
            {
                AllLinks.Remove(clone);
                if (clone != null)
                {
                    Destroy(clone);
                }
            }
            foreach (GameObject clone in cache)
            {
                if (clone != null)
                {
                    Destroy(clone);
                }
            }
            spawned.Clear();
            cache.Clear();
            delayed.RemoveAll(d => d.pool == this);
        }

        private void PreloadClones()
        {
            if (Prefab == null)
            {
                return;
            }
            spawned.RemoveAll(c => c == null);
            while (spawned.Count + cache.Count < Preload)
            {
                GameObject clone = CreateClone();
                clone.SetActive(false);
                clone.transform.SetParent(transform, false);
                cache.Add(clone);
            }
        }

        private GameObject CreateClone()
        {
            GameObject clone = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
            clone.name = Prefab.name + " " + (spawned.Count + cache.Count + 1);
            return clone;
        }

        private static void UpdateDelayed()
        {
            if (delayed.Count == 0)
            {
                return;
            }
            DelayedDespawn[] snapshot = delayed.ToArray();
            foreach (DelayedDespawn d in snapshot)
            {
                d.timeLeft -= Time.deltaTime;
                if (d.timeLeft > 0f)
                {
                    continue;
                }
                delayed.Remove(d);
                if (d.pool != null && d.clone != null)
                {
                    d.pool.FastDespawn(d.clone, 0f);
                }
            }
        }
    }
}
