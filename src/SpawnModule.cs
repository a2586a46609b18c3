/*
 * Spawns the current game mode's unlocked sliceables one at a time at spawnTransform through
 * LeanPool. Each spawn is registered with CustomGameManager and pops one entry off the
 * SliceablesLeft UI. Init must run first: it reloads the list from LevelManager and fills the UI.
 * SpawnNext picks either a random item, which it removes from the list, or the next item in a
 * range limited by BladesManager difficulty, and FinalSpawn then spawns it. Spawned objects are
 * kept in vegetables and destroyed along with this component.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Lean;
using UnityEngine;
using UnityEngine.Events;

public class SpawnModule : MonoBehaviour
{
    #region Statics

    private const bool endless = true;

    #endregion

    #region Inspector

    [SerializeField] private Transform spawnTransform = default;

    #endregion

    private SliceableObject _sliceToSpawn = default;

    [SerializeField] private List<SliceableObject> sliceables = new List<SliceableObject>();

    private List<KeyValuePair<AdditionalSliceable, SliceableObject>> addedSliceables =
        new List<KeyValuePair<AdditionalSliceable, SliceableObject>>();

    private List<SliceableObject> vegetables = new List<SliceableObject>();

    private SliceablesLeft SliceablesLeftUI
    {
        get
        {
            // The first read asks PointsManager to show the points GUI and then searches the
            // scene; this repeats on every read while no SliceablesLeft is found.
            if (sliceablesLeftUI == null)
            {
                CustomGameManager.Instance.PointsManager.ShowPointsGUI();
                sliceablesLeftUI = FindObjectOfType<SliceablesLeft>();
            }

            return sliceablesLeftUI;
        }
    }

    private SliceablesLeft sliceablesLeftUI = default;


    private SliceableObject currentObject = null;
    private int currentIndex = 0;

    /// <summary>
    /// Returns null both for a missing object and for one that is inactive in the hierarchy.
    /// </summary>
    public SliceableObject CurrentObject => currentObject != null
        ? currentObject.gameObject.activeInHierarchy ? currentObject : null
        : null;

    /// <summary>
    /// Only random spawns shrink the list, so in ordered mode HasNext stays true as long as Init
    /// loaded any items.
    /// </summary>
    public bool HasNext => sliceables.Count > 0;

    #region Inits

    public void Init()
    {
        if (spawnTransform == null)
        {
            spawnTransform = transform;
        }

        sliceables.Clear();

        sliceables.AddRange(LevelManager.Instance.CurrentGameMode.GetUnlockedSliceables);
        currentIndex = 0;

        if (SliceablesLeftUI != null)
        {
            SliceablesLeftUI.ClearAll();
            SliceablesLeftUI.AddSliceables(sliceables.ToArray());
        }
    }
    #endregion

    public void SpawnNext(bool _random = false)
    {
        for (int i = 0; i < vegetables.Count; i++)
        {
            // Drops entries whose objects were destroyed elsewhere; the i-- rechecks the slot that
            // the removal shifted down.
            if (vegetables[i] == null)
            {
                vegetables.RemoveAt(i);
                i--;
            }
        }

        if (_random)
        {
            // The int overload excludes the upper bound, so every index can come up; on an empty
            // list it returns 0 and the indexing throws.
            int _index = UnityEngine.Random.Range(0, sliceables.Count);
            _sliceToSpawn = sliceables[_index];
            sliceables.RemoveAt(_index);
            FinalSpawn();
        }
        else
        {
            int _index = currentIndex;
            _sliceToSpawn = sliceables[_index];
            currentIndex++;
            // 16 / Count is integer division, at least 1: with 5 items it is 3, so difficulty 7
            // allows indexes 0 to 1. Over 16 items the limit is the difficulty itself.
            int _difficulty = Mathf.FloorToInt(BladesManager.Instance.CurrentDifficulty / (float)Mathf.Max(1, BladesManager.maxDifficulty / sliceables.Count));
            // With a limit of 2 the indexes run 0, 1, 0, 1. A limit of 0 or less resets after
            // every spawn, so index 0 comes every time.
            currentIndex = Mathf.Clamp(currentIndex, 0, sliceables.Count);
            if (currentIndex >= _difficulty || currentIndex == sliceables.Count)
            {
                currentIndex = 0;
            }

            FinalSpawn();
        }
    }

    #region Spawns
    public void FinalSpawn()
    {
        // The pooled copy replaces the prefab in _sliceToSpawn; it is spawned at the origin and
        // then moved to spawnTransform.
        _sliceToSpawn = LeanPool.Spawn(_sliceToSpawn, Vector3.zero, _sliceToSpawn.transform.rotation);
        vegetables.Add(_sliceToSpawn);
        _sliceToSpawn.transform.position = spawnTransform.position;
        
        currentObject = _sliceToSpawn;
        CustomGameManager.Instance.AddSlicedObject(_sliceToSpawn);

        if (SliceablesLeftUI != null)
            SliceablesLeftUI.Pop();
    }
    #endregion

    #region ExternalFunctions

    public void AddSliceable(AdditionalSliceable _addSliceable)
    {
        addedSliceables.Add(new KeyValuePair<AdditionalSliceable, SliceableObject>(_addSliceable, _addSliceable.PrefabReference));
        // The next FinalSpawn brings this prefab.
        _sliceToSpawn = _addSliceable.PrefabReference;
    }
    #endregion

    private void ClearAllSpawnedObjects()
    {
        for (int i = 0; i < vegetables.Count; i++)
        {
            if (vegetables[i] != null)
            {
                // The copies are destroyed outright rather than returned to the pool.
                Destroy(vegetables[i].gameObject);
            }
        }

        vegetables.Clear();
    }

    #region Unity functions
    private void OnDestroy()
    {
        ClearAllSpawnedObjects();
    }
    #endregion

}
