/*
 * Quest that counts hits on shooting targets on one named layer. Initialize loads progress, runs
 * the base setup and resolves the layer name. On its first call only, it subscribes so that the
 * target-hit listener is attached when modules initialize and removed when the game ends.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestHit", menuName = "Quests/Hit Object")]
public class QuestHit : QuestBase
{
    [System.NonSerialized]
    private bool initialized;

    [SerializeField]
    string layerToCheck;

    int layerID;

    public override void CheckUnlock()
    {
        GetCurrentQuest();

        if (currentQuest == null)
            return;


        currentQuest.CheckUnlock();
    }


    public override void Initialize()
    {
        Load();
        base.Initialize();
        // NameToLayer returns -1 for an unknown name, and then no target matches.
        layerID = LayerMask.NameToLayer(layerToCheck);

        if (!initialized)
        {
            CustomGameManager.OnModulesInitialized += ConnectToShootingModule; 
            CustomGameManager.OnGameFinished += DisconnectFromShootingModule;
        }

        initialized = true;
    }

    private void OnTargetHit(ShootingTarget _target)
    {
        // Compares the layer of the hit target's own object.
        if (_target.gameObject.layer == layerID)
        {
            IncrementByOne();
        }
    }

    void ConnectToShootingModule()
    {
        ShootingTarget.OnTargetHit += OnTargetHit;
    }
    void DisconnectFromShootingModule()
    {
        ShootingTarget.OnTargetHit -= OnTargetHit;
    }
}
