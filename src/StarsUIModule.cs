/*
 * Shows the round's points as a number and a score bar. It also feeds the same points, one unit at
 * a time, into a progress bar that pays a coin each time it fills. OnPointsAdded queues points in
 * amountToAdd, and each frame MaintainBar adds one unit whenever the bar's smooth-change effect is
 * idle. When that effect finishes on a full bar, the bar resets and MoneyGiver adds a coin. Init
 * needs PointsManager and MoneyGiver to exist, because it reads the starting points and the coin
 * threshold and subscribes to points.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class StarsUIModule : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI amountText = default;
    [SerializeField] private TextMeshProUGUI bestText = default;
    [SerializeField] private EnergyBar progressBar = default;
    [SerializeField] private EnergyBarBase progressBarRenderer = default;
    [SerializeField] private EnergyBar scoreBar = default;

    private int amountToAdd = 0;
    private bool ProgressBarStopped => !progressBarRenderer.EffectSmoothChangeIsWorking;

    private int tmp_barValue = 0;
    private Coroutine barAnimCoroutine = null;

    [SerializeField] private ParticleSystem glow = default;

    private int currentAmount = 0;


    /// <summary>
    /// True once every queued point has reached the bar; StarsModule combines this with its own
    /// finished flag.
    /// </summary>
    public bool ModuleFinished => amountToAdd == 0;

    private void OnEnable()
    {
        progressBarRenderer.effectSmoothChangeFinishedNotify.eventReceiver += OnEffectSmoothChangeFinished;
        barAnimCoroutine = StartCoroutine(MaintainBar());
    }

    private void OnDisable()
    {
        progressBarRenderer.effectSmoothChangeFinishedNotify.eventReceiver -= OnEffectSmoothChangeFinished;
        StopCoroutine(barAnimCoroutine);
        barAnimCoroutine = null;
    }

    private void OnDestroy()
    {
        if (CustomGameManager.Instance != null)
        {
            CustomGameManager.Instance.PointsManager.OnPointsAdded -= OnPointsAdded;
        }
    }

    private void OnEffectSmoothChangeFinished(EnergyBarBase sender)
    {
        // With Cuts2Money 10, the tenth unit fills the bar, which then drops to 0 and gives one
        // coin.
        if (progressBar.valueCurrent >= progressBar.valueMax)
        {
            progressBar.SetValueCurrent(0);
            MoneyGiver.Instance.AddOneCoin();
        }
    }

    private void OnPointsAdded(int amount)
    {
        currentAmount += amount;
        amountToAdd += amount;
        if (ProgressBarStopped)
        {
            // Starts the first unit at once when the bar is idle, instead of waiting a frame for
            // MaintainBar.
            IncreaseBarBy1();
        }
        Refresh();
    }

    private void IncreaseBarBy1()
    {
        progressBar.SetValueCurrent(progressBar.valueCurrent + 1);
        amountToAdd--;
    }

    private void Refresh()
    {
        amountText.text = (currentAmount).ToString();
        
        scoreBar.SetValueCurrent(currentAmount );
    }

    private IEnumerator MaintainBar()
    {
        while (true)
        {
            // One unit per idle frame: 5 queued points take at least five finished bar animations
            // to drain.
            if (amountToAdd > 0 && ProgressBarStopped)
            {
                IncreaseBarBy1();
            }

            yield return null;

        }
    }

    public void Init()
    {
        currentAmount = CustomGameManager.Instance.PointsManager.Points;

        if (LevelManager.Instance == null)
        {
            // Without a LevelManager, the score bar's maximum falls back to 20.
            scoreBar.SetValueMax(20);
            Debug.LogWarning($"LevelManager not loaded. HighScore limit set to { scoreBar.valueMax }");
        }
        else
        {
            // Max(1, ...) keeps the maximum at 1 or more when the high score is 0 or less.
            scoreBar.SetValueMax(Mathf.Max(1, LevelManager.Instance.CurrentGameMode.GetHighScore()));
        }
		
		progressBar.SetValueMax(MoneyGiver.Instance.Cuts2Money);
        progressBar.SetValueCurrent(0);
        
        // Unsubscribing before subscribing keeps repeated Init calls from adding the handler
        // twice.
        CustomGameManager.Instance.PointsManager.OnPointsAdded -= OnPointsAdded;
        CustomGameManager.Instance.PointsManager.OnPointsAdded += OnPointsAdded;

        Refresh();
    }
}
