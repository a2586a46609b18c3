using System;
using UnityEngine;

/// <summary>
/// Watches the round's level (BladesManager.CurrentDifficulty, which rises with each new piece) and
/// raises OnLevelUp with the new level whenever it goes up. A lower level starts a new round.
/// </summary>
public class PlayerLevel : MonoBehaviour
{
    public static event Action<int> OnLevelUp;

    private static int currentLevel;

    public static int CurrentLevel { get { return currentLevel; } }

    void OnEnable()
    {
        currentLevel = BladesManager.Instance != null ? BladesManager.Instance.CurrentDifficulty : 0;
    }

    void Update()
    {
        if (BladesManager.Instance == null)
            return;

        int level = BladesManager.Instance.CurrentDifficulty;

        if (level > currentLevel)
        {
            currentLevel = level;

            if (OnLevelUp != null)
                OnLevelUp(level);
        }
        else if (level < currentLevel)
        {
            currentLevel = level;
        }
    }
}
