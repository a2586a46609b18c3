/*
 * Abstract skill asset. Initialize applies the enabled flag once by calling UnlockSkill or
 * LockSkill. It also hooks CheckBeforeGame, so the same choice is applied again each time the game
 * modules finish initializing.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector(true)]
/// <summary>
/// Base class for all the skills.
/// </summary>
public abstract class Skill : ScriptableObject
{
    /// <summary>
    /// NonSerialized, so it starts false each run and Initialize does its work once per session.
    /// </summary>
    [System.NonSerialized]
    private bool initialized;

    [SerializeField]
    public string skillName;
    [TextArea]
    [SerializeField]
    public string description;

    protected abstract void UnlockSkill();

    protected abstract void LockSkill();

    [SerializeField]
    private bool enabled = true;

    public void Initialize()
    {
        if (initialized)
            return;

        CustomGameManager.OnModulesInitialized += CheckBeforeGame;

        if (enabled)
        {
            UnlockSkill();
        }
        else
        {
            LockSkill();
        }
        initialized = true;
    }

    void CheckBeforeGame()
    {
        CheckUnlock();
    }

    public void CheckUnlock()
    {
        if(enabled)
        {
            UnlockSkill();
        }
        else
        {
            LockSkill();
        }
        // Calls Init on SkillsManager, which calls Initialize on every skill again; those calls
        // return at once after the first time, and Init re-registers the popup check.
        SkillsManager.Instance.Init();
    }
}
