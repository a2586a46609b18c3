/*
 * Holds the player's money in a PlayerProfile that is loaded from and saved to Saver under
 * saverToken, and shows it on a label that counts up in steps. Init must run before the other
 * calls: it caches the label transform, loads the profile, and hooks the money window, saving and
 * leaderboard upload to platform, scene and game events. Every change to MoneyAmount goes through
 * RefreshText into Value_OnChanged. That either sets the label at once or starts a tween, which
 * Update advances one step per delay while pulsing the label's scale along curveRef.
 */
using DarkTonic.MasterAudio;
using PrivevioWrapper;
using TMPro;
using UnityEngine;

public class MoneyManager : MonoBehaviour
{
    private static MoneyManager instance = default;
    [SerializeField] private string saverToken = default;
    [SerializeField] private TextMeshProUGUI moneyAmountText = default;
    [SerializeField] private Transform particlesTarget = default;
    [SerializeField] private Canvas moneyCanvas = default;
    
    [SerializeField] private bool incremental = true;
    [SerializeField] private float delay = 0.1f;
    [SerializeField] private bool onlyGreater = true;
    
    [SerializeField] private Window moneyWindow = default;
    [SerializeField] private Window buyMoneyWindow = default;
    
    [Space(5)]
    [SerializeField] private TextMeshProUGUI labelRef = default;
    [SerializeField] private AnimationCurve curveRef = default;
    
    private Transform labelTr = default;
    private bool IsTweening = false;
    private float m_valueCur = 0f;
    
    //Tween parameters
    private float valueDst;
    private float valueSrc;
    private float step;
    private float baseScale;
    private float timer;
    
    
    private PlayerProfile playerProfile = default;
    
    #region OldMoneyHandling
    public void Value_OnChanged(int valueNew)
    {
        // && binds tighter than ||, so the label jumps straight to the new value when incremental
        // is off, or when onlyGreater is on and the value did not rise.
        if (onlyGreater && valueNew <= this.valueVisible || !incremental)
        {
            this.valueVisible = valueNew;
        }
        else
        {
            // StopTweening first snaps the label to the previous target, so an unfinished count
            // completes before the new one starts from there.
            StopTweening();
            this.valueSrc = this.valueVisible;
            this.valueDst = valueNew;
            if (valueNew > this.valueVisible)
            {
                // The tween aims for about five steps of at least 1 each: going from 100 to 137
                // gives a step of round(7.4) = 7.
                this.step = Mathf.Max(1, Mathf.Round((this.valueDst - this.valueSrc) / 5f));
            }
            else
            {
                // A lower target is only reached here when onlyGreater is off; the first step in
                // Update then overshoots it and is clamped to it, so the label drops in one tick.
                this.step = 10000;
            }
            StartTweening();
        }
    }
    
    #region Tweens

    /// <summary>
    /// Setting this writes the number straight to labelRef, so every tween step repaints the label.
    /// </summary>
    private float valueVisible
    {
        get { return m_valueCur; }
        set
        {
            m_valueCur = value;
            labelRef.text = m_valueCur.ToString();
        }
    }

    private void StartTweening()
    {
        timer = 0;
        // The first pulse grows from zero, and Update raises baseScale as the count nears its
        // target.
        baseScale = 0;
        IsTweening = true;
    }
    
    private void StopTweening()
    {
        valueVisible = this.valueDst;
        this.labelTr.localScale = Vector3.one;
        IsTweening = false;
    }
    
    #endregion
    
    #endregion

    public void ShowMoneyWindow()
    {
        buyMoneyWindow.Show();
    }

    #region MonoBehaviour

    private void Update()
    {
        if (this.IsTweening)
        {
            this.timer += Time.deltaTime;
            // timer / delay runs from 0 to 1 over each step, so the curve shapes one pulse per
            // counted step.
            var scale = baseScale + curveRef.Evaluate(this.timer / delay);
            labelTr.localScale = new Vector3(scale, scale, 1);
            if (this.timer >= delay)
            {
                var nextValue = valueVisible + step;
                if (nextValue >= valueDst)
                {
                    nextValue = valueDst;
                    IsTweening = false;
                    labelTr.localScale = Vector3.one;
                }
                valueVisible = nextValue;
                // The base scale grows with progress: at 50 of 100 it is 0.05, so later pulses sit
                // slightly larger.
                baseScale = 0.1f * (valueVisible / valueDst);
                // Subtracting delay instead of zeroing the timer carries leftover time into the
                // next step.
                timer -= delay;
            }
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it picks the label on
    /// the same object.
    /// </summary>
    private void Reset()
    {
        labelRef = GetComponent<TextMeshProUGUI>();
    }    
    
    private void Awake()
    {
        instance = this;
    }
    #endregion
    #region Properties
    public static MoneyManager Instance => instance;
    public Canvas MoneyCanvas => moneyCanvas;
    public Vector3 ParticlesTarget => particlesTarget.position;
    public PlayerProfile PlayerProfile => playerProfile;
    public int MoneyAmount
    {
        get => playerProfile.Money;
        set => playerProfile.Money = value;
    }
    #endregion
    #region External Functions

    public void Init()
    {
        labelTr = labelRef.transform;
        Load();
        PrivevioPlatform.OnPlatformConnected += UploadScore;
        SceneLoader.OnLevelLoaded += HideMoney;
        CustomGameManager.OnGameStarted += HideMoney;
        CustomGameManager.OnGameFinished += Save;
        CustomGameManager.OnGameFinished += ShowMoney;
        // MoneyUISpawner is initialised last, after the profile has been loaded.
        MoneyUISpawner.Instance.Init(); 
    }

    private void HideMoney()
    {
        moneyWindow.Close(false);
        
    }

    private void ShowMoney()
    {
        moneyWindow.Show();
    }

    public void AddMoney(int amount)
    {
        // Adding money does not save; the profile is written by Save when a game finishes, or by
        // RemoveMoney.
        MoneyAmount += amount;

        RefreshText();
    }

    public bool RemoveMoney(int amount)
    {
        // A removal that would go below zero is refused and money stays unchanged: with 30 held,
        // removing 50 returns false. A successful removal saves at once.
        if (MoneyAmount - amount >= 0)
        {
            MoneyAmount -= amount;
            RefreshText();
            Save();
            return true;
        }
        return false;
    }

    private void RefreshText()
    {
        Value_OnChanged(MoneyAmount);
    }
    #endregion
    #region Save&Load
    private void Load()
    {
        // A new PlayerProfile with zero money and score is passed to Saver as the default.
        playerProfile = Saver.Instance.Load<PlayerProfile>(saverToken, new PlayerProfile());
        RefreshText();
    }

    public void UploadScore()
    {
        playerProfile.UploadScoreToLeaderboard();
    }
    
    public void Save()
    {
        Saver.Instance.Save(saverToken, playerProfile);
    }
    

    #endregion
}
