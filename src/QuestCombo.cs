/*
 * Quest that counts fired combos of one configured type. Initialize loads saved progress and runs
 * the base setup. On its first call only, it subscribes to game events, so the combo listener is
 * attached when modules finish initializing and detached when the game ends.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestCombo", menuName = "Quests/Combo")]
public class QuestCombo : QuestBase
{
    [SerializeField]
    private ComboInfo.ComboType comboType;

    /// <summary>
    /// NonSerialized, so the flag is not stored in the asset and starts false in each run.
    /// </summary>
    [System.NonSerialized]
    private bool initialized;
    public override void CheckUnlock()
    {
        GetCurrentQuest();

        if (currentQuest == null)
            return;


        currentQuest.CheckUnlock();
    }

    /// <summary>
    /// Each combo of the configured type adds one hit; other types are ignored.
    /// </summary>
    private void OnCombo(ComboObject _combo, ComboInfo.ComboType _comboType)
    {
        if (_comboType == comboType)
        {
            IncrementByOne();
        }
    }

    public override void Initialize()
    {
        Load();
        base.Initialize();

        if (!initialized)
        {
            CustomGameManager.OnModulesInitialized += ConnectToCombos;
            CustomGameManager.OnGameFinished += DisconnectFromCombos;
        }

        initialized = true;
    }

    void ConnectToCombos()
    {
        ComboManager.OnComboFired += OnCombo;
    }
    void DisconnectFromCombos()
    {
        ComboManager.OnComboFired -= OnCombo;
    }
}
