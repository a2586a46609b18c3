/*
 * Keeps the run's points and health and passes each change to PointsGUI. Points are scaled by the
 * ComboCombinator multiplier, drive the score tweens and show the new high score window at most
 * once per run; health falls through RemoveHealth, which ends the game at zero, and rises through
 * Heal. ResetPoints must run before a run starts: it resets the combinator, clears the
 * once-per-run flag and refills health from the current blade's maximum.
 */
using UnityEngine;
using System;

public class PointsManager : MonoBehaviour 
{
    private static PointsManager instance;
    /// <summary>
    /// Receives the points actually added, after the multiplier.
    /// </summary>
    public System.Action<int> OnPointsAdded;

    /// <summary>
    /// When set, RemoveHealth does nothing, while Heal still adds.
    /// </summary>
    [SerializeField]
    bool freezeHealth;

    [SerializeField]
	PointsGUI pointsGUI;
    public ComboCombinator ComboCombinator { get { return comboCombinator; } }

    [SerializeField]
    ComboCombinator comboCombinator;

    [SerializeField]
    TweenCurveScale scaleTween;
    [SerializeField]
    TweenCurveGeneric rotationTween;

    [SerializeField]
    ParticleSystem oneTimeParticles;
    [SerializeField]
    ParticleSystem highScoreParticles;
    [SerializeField]
    Window newHighScoreWindow;

    int points;
    float currentHealth;
    int maxHealth;
    bool oneTimeHighScoreFlag;

    public int Points { get { return points; } }
    public float Health { get { return currentHealth; } }

    /// <summary>
    /// The exact comparison holds because RemoveHealth clamps health at 0 instead of letting it go
    /// negative.
    /// </summary>
    public bool EmptyHealth { get { return currentHealth == 0; } }

    static PointsManager Instance { get { return instance; } }

    void Awake()
    {
    }

    public void AddPoints(int amount, bool useMultiplier = true)
    {
        int pointsToAdd = 0;

        if (useMultiplier)
        {
            // With amount 10 and a combo multiplier of 3, 30 points are added.
            pointsToAdd = amount * comboCombinator.ComboMultipler;
        }
        else
            pointsToAdd = amount;

        points += pointsToAdd;
        scaleTween.Play();

        if (CustomGameManager.Instance.NewHighScore)
        {
            // While past the high score, the rotation tween plays on every scoring call, but not
            // when the stored high score is 0.
            if (LevelManager.Instance.CurrentGameMode.GetHighScore() != 0 && rotationTween != null)
                rotationTween.Play();

            // The flag is set even when the window is not shown, so a first-ever score never shows
            // it later in the same run.
            if(oneTimeHighScoreFlag == false)
            {
                OnNewHighScoreHit();
                oneTimeHighScoreFlag = true;
            }
		}

        if (OnPointsAdded != null)
            OnPointsAdded(pointsToAdd);

        RefreshGUI();
    }

    public void RemoveHealth(float amount)
    {
        if (freezeHealth)
            return;

        currentHealth -= amount;
        // Clamping to the range 0 to maxHealth lets the end check below test for exactly 0.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        // The particle count truncates the amount to an int: 2.7 emits 2.
        pointsGUI.RemoveHealth((int)amount);
        RefreshGUI();

        if(currentHealth == 0)
        {
            // Running out of health ends the game with the TIME_UP cause.
            CustomGameManager.Instance.GameShouldEnd(CustomGameManager.EndCause.TIME_UP);
        }
    }

    public void Heal(int amount)
    {
        currentHealth += amount;
        pointsGUI.Heal (amount);
        RefreshGUI();
    }

    public void RestoreHealth()
    {
        // Needs BladesManager.Instance and its current blade, which falls back to the first blade.
        maxHealth = BladesManager.Instance.CurrentBlade.Stats.MaxHealth;
        currentHealth = maxHealth;
        RefreshGUI();
    }

    void RefreshGUI()
    {
        pointsGUI.SetHealth(currentHealth, maxHealth);
    }

    void OnNewHighScoreHit()
    {
        if (LevelManager.Instance.CurrentGameMode.GetHighScore() != 0)
        {
            newHighScoreWindow.Show();
            highScoreParticles.Play();
        }
    }

    void Add1Point()
    {
        AddPoints(1);
    }

	void OnEnable () 
	{
        
	}
	
	void OnDisable () 
	{
	}

    public void ResetPoints()
    {
        comboCombinator.ResetCombo();
        points = 0;
        currentHealth = 0;
        maxHealth = 0;
        oneTimeHighScoreFlag = false;

        // Runs last so health is refilled after maxHealth was zeroed.
        RestoreHealth();
    }

    public void ShowPointsGUI()
    {
        pointsGUI.ShowWindow();
    }

    public void HidePointsGUI()
    {
        pointsGUI.HideWindow();
    }
}
