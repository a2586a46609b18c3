/*
 * Spawns pooled coins along a box collider and emits money particles that credit MoneyManager. A
 * coin is spawned each time the cut count from GameManager.OnCut is a multiple of time2Money, and
 * also on each ComboMeter combo event when moneyForCombos is set. Awake subscribes to these events
 * and OnDestroy unsubscribes. The static instance is set in Awake and cleared in OnDestroy.
 */
using DarkTonic.MasterAudio;
using PrivevioWrapper;
using Lean;
using UnityEngine;

public class MoneyGiver : MonoBehaviour
{
    private static MoneyGiver instance;
    [SerializeField] private LeanPool coinPool;
    [SerializeField] private BoxCollider2D coinSpawn;
    [SerializeField] private ParticleSystem moneyParticles = default;

    private Bounds coinSpawnBounds;

    private int receivedMoney = 0;

    public static MoneyGiver Instance => instance;

    public int ReceivedMoney
    {
        get => receivedMoney;
        set => receivedMoney = value;
    }
    
    private float elapsedPlayTime = 0;

    public bool ShouldGiveMoney => elapsedPlayTime > time2Money;

    [SerializeField] private bool moneyForCombos = false;

    [SerializeField] private int time2Money = 10;
    public int Cuts2Money => time2Money;

    #region MonoBehaviour
    private void Awake()
    {
        instance = this;
        // The bounds are read once here, so moving the collider later does not move the spawn
        // area.
        coinSpawnBounds = coinSpawn.bounds;

        GameManager.OnCut += OnCut;
        if (moneyForCombos)
        {
            ComboMeter.OnComboPointsReached += GiveMoney;
        }
    }
    #endregion
    #region External Functions
    private void SpawnCoin()
    {
        // Only x varies: with extents.x of 3 the coin appears between center.x - 3 and center.x +
        // 3, at the center's height.
        GameObject coin = coinPool.FastSpawn(coinSpawnBounds.center + (Vector3.right * Random.Range(-coinSpawnBounds.extents.x, coinSpawnBounds.extents.x)), Quaternion.identity);
        MasterAudio.PlaySound("spawn_coin");
        if (MovementModule.Instance)
        {
            Rigidbody2D newCoinRB2D = coin.GetComponent<Rigidbody2D>();
            MovementModule.Instance.AddNewRigidbody2D(newCoinRB2D);
        }
    }

    private void Update()
    {

        if (GameManager.CurrentGameState == GameManager.GameState.PLAYING)
        {
            // Unscaled time keeps counting whatever the time scale is, but it only grows while the
            // state is PLAYING.
            elapsedPlayTime += Time.unscaledDeltaTime;
        }
    }

    public void AddOneCoin()
    {
        GiveMoney();
    }

    private void GiveMoney()
    {
        SpawnCoin();
    }

    public void GiveParticleMoney(Vector3 pos, int amount)
    {
        // Moves the emitter 20 units toward negative z before the particles are emitted there.
        pos.z -= 20;
        receivedMoney += amount;

        moneyParticles.transform.position = pos;

        moneyParticles.Emit(amount);
        MoneyManager.Instance.AddMoney(amount);
    }

    #endregion

    private void OnCut(int totalCuts)
    {
        // Keeps the modulo below from dividing by zero, so a time2Money of 0 turns cut rewards
        // off.
        if (time2Money == 0)
        {
            return;
        }
        
        // With time2Money 10, cuts 10, 20 and 30 each give one coin.
        if (totalCuts % time2Money == 0)
        {
            GiveMoney();
        }
    }

    private void OnDestroy()
    {
        GameManager.OnCut -= OnCut;
        // Removing a handler that was never added does nothing to a C# event, so this is fine even
        // when moneyForCombos was false.
        ComboMeter.OnComboPointsReached -= GiveMoney;
        instance = null;
    }
}
