/*
 * Runs one round of the slicing game. On level load, or from Start when no SceneLoader exists, it
 * finds the scene's modules and subscribes to slice, combo and target-hit events that count into a
 * per-round stats object. Each frame in PLAY it moves a blade that sweeps left and right along a
 * top margin, drops to a bottom margin on a click or autoplay trigger, and applies a cut between
 * the drop's start and end points. SetGameState applies each state's side effects. When no spawn
 * object is left or an end cause is reported, GameShouldEnd waits for moving objects to settle
 * before GameFinished saves the high score and shows the game-over window. Restart, Continue and
 * Exit clear slices and, for Restart, event subscriptions, before the round starts again or the
 * scene is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CustomGameManager : MonoBehaviour
{
    /// <summary>
    /// Update does nothing in TUTORIAL or PAUSED, only checks for an autoplay restart in GAMEOVER
    /// and GAME_ENDED, and moves the blade only in PLAY.
    /// </summary>
    public enum GameStates
    {
        TUTORIAL = 0,
        PLAY,
        GAMEOVER,
        PAUSED,
        GAME_ENDED
    }

    /// <summary>
    /// Passed to GameShouldEnd, where EMPTY_CUT is the only value that changes behaviour by playing
    /// the miss effect; the cause is otherwise only logged.
    /// </summary>
    public enum EndCause
    {
        OUT_OF_REACH = 0,
        EMPTY_CUT,
        UNSPECIFIED,
        TIME_UP
    }
    
    /// <summary>
    /// When set, Start runs CheckCutForAutoplay so cuts trigger without clicks, and Update calls
    /// Restart once a finished round has set shouldAutoRestart.
    /// </summary>
    public bool autoPlay;
    /// <summary>
    /// Seconds of unscaled time that must pass between autoplay cuts; the test is a strict
    /// greater-than, so with 0.2 the accumulated time must exceed 0.2.
    /// </summary>
    public float autoPlayDelay = 0.2f;

    /// <summary>
    /// Index 0 holds the cut's start point, recorded when the drop begins; index 1 holds the
    /// blade's cut point when it reaches the bottom margin. Both go to cutModule.Cut.
    /// </summary>
    private Vector3[] startEndPos = new Vector3[2];
    private float autoPlayElapsed;
    /// <summary>
    /// Set by GameFinished and cleared by Restart, so autoplay restarts only after the finish
    /// sequence has run, not as soon as GAMEOVER is set.
    /// </summary>
    private bool shouldAutoRestart;

   
    /// <summary>
    /// MoveBlade sets this to true whenever Time.timeScale is above zero; nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool unscaled = true;
    /// <summary>
    /// Static, so it keeps its value across scene reloads; GameFinished and Exit set it to false.
    /// </summary>
    public static bool firstLoad = true;

    protected GameStats currentGameStats = new GameStats();

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so Instance is null before the first Awake and
    /// after the manager is destroyed.
    /// </summary>
    private static CustomGameManager instance;

    public float PlayTime
    {
        get
        {
            return playTime;
        }
    }

    public static CustomGameManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// While false, MoveBlade returns at once and the blade neither moves nor cuts.
    /// </summary>
    bool bladeShouldMove = true;

    /// <summary>
    /// Horizontal sweep direction; MoveBlade flips it each time the blade reaches the left or right
    /// margin.
    /// </summary>
    bool moveRight = true;

    /// <summary>
    /// Per-frame offset added to the blade position; each step sets only x (sweep) or only y (rise
    /// or drop) and zeroes the other.
    /// </summary>
    Vector3 direction = Vector3.zero;

    /// <summary>
    /// The list is owned by outOfReachModule. Reading it before InitOutOfReachModule has found that
    /// module throws a NullReferenceException.
    /// </summary>
    private List<SliceableObject> slicesTransforms
    {
        get
        {
            return outOfReachModule.SlicesTransforms;
        }
    }

    /// <summary>
    /// Starts at 1, increases by one for each AddSlicedObject call and is reset to 1 by Restart. It
    /// is passed to EvaluateHealthRemove on every sweeping frame.
    /// </summary>
    float removeHealthMultiplier = 1;

    /// <summary>
    /// Static events, so their subscribers stay attached across manager instances until they
    /// unsubscribe.
    /// </summary>
    public static Action OnGameFinished, OnGameStarted, OnGameShouldEnd, OnGameRestart, OnModulesInitialized;

    /// <summary>
    /// Counts unscaled seconds only while the state is PLAY, so slow motion does not shorten it;
    /// Restart resets it to zero.
    /// </summary>
    private float playTime;

    private Vector3 prevPos = Vector3.zero;

    /// <summary>
    /// Recomputed from the margins by SetBladePositions. MoveBlade also recomputes
    /// distanceLeftRight every frame it runs.
    /// </summary>
    private float distanceLeftRight, distanceTopBottom;

    private Vector3 startPos;
    private Vector3 posToMove;
    private Vector3 endPosDelta;
    /// <summary>
    /// Offset from the cut transform down to the bottom margin along the manager's up axis.
    /// Autoplay adds it to find where a drop would end. Example: with the cut point at y 4 and the
    /// bottom margin at y -3, it is up times -7.
    /// </summary>
    private Vector3 cutPosDelta;

    private GameStates gameState;

    /// <summary>
    /// Camera tween of the miss effect. It stays non-null from when MissEffect builds it until its
    /// OnComplete runs CloseMissWindow, which sets it back to null.
    /// </summary>
    private Sequence _sequence;
    /// <summary>
    /// True while the blade is dropping. A click or autoplay sets it, and it is cleared once the
    /// blade reaches the bottom margin and the cut is applied.
    /// </summary>
    private bool cut;
    private bool firstClick;


    #region Modules

    private StarsModule starsModule;
    public StarsModule StarsModuleRef
    {
        get
        {
            return starsModule;
        }
    }


    private MovementModule movementModule;
    /// <summary>
    /// Non-null while WaitForFinish is running. GameShouldEnd uses it to avoid starting a second
    /// wait, and GameFinished clears it.
    /// </summary>
    private Coroutine waitForFinishCoroutine;

    private BladeOffsetModule bladeOffsetModule;
    public BladeOffsetModule BladeOffsetModule
    {
        get
        {
            return bladeOffsetModule;
        }
    }

    private OutOfReachModule outOfReachModule;
    public OutOfReachModule OutOfReachModule
    {
        get
        {
            return outOfReachModule;
        }
    }

    private SpawnModule spawnModule;
    public SpawnModule SpawnModuleRef
    {
        get
        {
            return spawnModule;
        }
    }

    private EventSystem inputModule;
    public EventSystem InputModule
    {
        get
        {
            return inputModule;
        }
    }
    #endregion

    #region GameState

    public GameStates GameState
    {
        get
        {
            return gameState;
        }
        private set
        {
            gameState = value;
        }
    }
    #endregion

    public SlicedSprite SlicedSpritePrefab
    {
        get
        {
            // Each read of this property takes a new object from the pool instead of returning the
            // prefab. The serialized prefab is returned only when the spawned object has no
            // SlicedSprite, and null when the pool gives no object.
            var instance = SlicesPool.FastSpawn(Vector3.zero, Quaternion.identity, null);

            // Debug.Break pauses play mode in the editor before null is returned to the caller.
            if (instance == null)
            {
                Debug.LogError("SlicedSpritePrefab gameObject NULL");
                Debug.Break();
                return null;
            }

            SlicedSprite script = instance.GetComponent<SlicedSprite>();
            
            if (script == null)
            {
                Debug.LogError("SlicedSpritePrefab script NULL");
                return slicedSpritePrefab;
            }

            return script;
        }
    }

    [SerializeField]
    private SlicedSprite slicedSpritePrefab;

    [SerializeField]
    private LeanPool combosPool;

    public PointsManager PointsManager
    {
        get
        {
            return pointsManager;
        }
    }

    public LeanPool SlicesPool
    {
        get
        {
            return slicesPool;
        }
    }

    public ComboManager ComboManager
    {
        get
        {
            return comboManager;
        }
    }

    private CutModule cutModule;
    private Transform cutTransform;

    [SerializeField]
    private Window tutorial;

    /// <summary>
    /// Per instance, so the tutorial shows at most once for each manager; a reloaded scene's new
    /// manager starts with false.
    /// </summary>
    private bool tutorialShown = false;

    [SerializeField]
    private Window readySetGo;

    [SerializeField]
    private PointsManager pointsManager;

    [SerializeField]
    private Window gameOverWithPoints;

    [SerializeField]
    private Window missWindow;

    [SerializeField]
    private Window gameOverWindow;

    [SerializeField]
    private ChainWindow firstCountdownWindow;

    [SerializeField]
    private LeanPool slicesPool;

    [SerializeField]
    private ComboManager comboManager;

    [SerializeField]
    private Window nextStuffWindow;

    /// <summary>
    /// Set by CheckHighScore and reset to false at the start of each Play.
    /// </summary>
    private bool newHighScore = false;

    /// <summary>
    /// Calls CheckHighScore without saving, so reading this never writes a score but can turn the
    /// flag on partway through a round.
    /// </summary>
    public bool NewHighScore
    {
        get
        {
            CheckHighScore(false);
            return newHighScore;
        }
    }
    
    Blade blade;

    public Blade CurrentBlade
    {
        get
        {
            return blade;
        }
    }

    public GameStats CurrentGameStats
    {
        get
        {
            return currentGameStats;
        }
    }

    OneGameStats oneGameStats;
    internal OneGameStats OneGameStats
    {
        get
        {
            return oneGameStats;
        }
    }

    #region Levels

    /// <summary>
    /// The loader flag set here is cleared again in CloseTutorialAndStartGame. Initialize is
    /// registered for every OnLevelLoaded until OnDestroy removes it.
    /// </summary>
    private void Awake()
    {
        instance = this;

        if (SceneLoader.Instance != null)
            SceneLoader.Instance.interuptLoadingWindowClose = true;
        SceneLoader.OnLevelLoaded += Initialize;
    }

    /// <summary>
    /// Points reset before anything else. With no SceneLoader instance, Start initializes the
    /// modules and enters the tutorial itself; otherwise initialization waits for OnLevelLoaded.
    /// </summary>
    void Start()
    {
        pointsManager.ResetPoints();

        if (SceneLoader.Instance == null)
        {
            Initialize();
            ShowTutorialWindow();

        }
        if (autoPlay)
        {
            StartCoroutine(CheckCutForAutoplay());
        }
    }

    /// <summary>
    /// A fresh OneGameStats makes the round counters start at zero. The event handlers write into
    /// it, and StopModules unsubscribes them and nulls it together.
    /// </summary>
    private void Initialize()
    {
        oneGameStats = new OneGameStats();

        InitModules();
        InitCombosPool();
    }

    /// <summary>
    /// When the current mode has no combo prefab, the pool is left as it is; SpawnComboPrefab
    /// checks the same condition before spawning.
    /// </summary>
    private void InitCombosPool()
    {
        if (LevelManager.Instance.CurrentGameMode.ComboPrefab == null)
        {
            return;
        }

        combosPool.Prefab = LevelManager.Instance.CurrentGameMode.ComboPrefab;
        combosPool.Preload = 3;
        combosPool.ClearAndPreload();
    }

    public void ShowTutorialWindow()
    {
        SetGameState(GameStates.TUTORIAL);
    }

    virtual protected void InitScene()
    {
    }

    /// <summary>
    /// Order matters. InitSpawnModule runs before InitBlade because InitBlade reaches
    /// InitBladeOffsetModule, which uses spawnModule.CurrentObject to recalculate the margins.
    /// InitOutOfReachModule also runs before any use of slicesTransforms.
    /// </summary>
    virtual protected void InitModules()
    {
        if (comboManager == null)
        {
            comboManager =  FindObjectOfType<ComboManager>();
        }

        InitInputModule();
        InitPointsManager();
        InitOutOfReachModule();
        InitSpawnModule();
        InitBlade();

        var shootingModule = FindObjectOfType<ShootingModule>();
        shootingModule.EnableModule();

        InitCutModule();
        InitStarsModule();
        InitColorizeModule();

        // These static events are unsubscribed in StopModules, which also runs on destroy. Calling
        // InitModules again without StopModules first would register the handlers twice and
        // double-count the stats.
        ShootingTarget.OnTargetHit += OnTargetHit;
        ComboManager.OnComboFired += OnCombo;
        SpriteSlicer2D.OnSpriteSliced += OnCut;

        if (OnModulesInitialized != null)
        {
            OnModulesInitialized();
        }      
    }

    private void StopModules()
    {
        ShootingTarget.OnTargetHit -= OnTargetHit;
        ComboManager.OnComboFired -= OnCombo;
        SpriteSlicer2D.OnSpriteSliced -= OnCut;

        oneGameStats = null;
    }

    /// <summary>
    /// Targets are sorted by layer name. A hit on any layer other than these two is not counted.
    /// </summary>
    private void OnTargetHit(ShootingTarget _target)
    {
        if (_target.gameObject.layer == LayerMask.NameToLayer("colorizeHit"))
        {
            OneGameStats.colorizedHit++;
        }
        else if (_target.gameObject.layer == LayerMask.NameToLayer("mouseHit"))
        {
            OneGameStats.mouseHit++;
        }
    }

    /// <summary>
    /// SAVE combos are not counted as nice slices; every other combo type is.
    /// </summary>
    private void OnCombo(ComboObject _comboObject, ComboInfo.ComboType _comboType)
    {
        if (_comboType != ComboInfo.ComboType.SAVE)
        {
            OneGameStats.niceSlices++;
        }
    }

    private void OnCut(SpriteSlicer2DSliceInfo _sliceInfo)
    {
        OneGameStats.slices++;
    }

    /// <summary>
    /// Reuses the current EventSystem, or creates one with a StandaloneInputModule, so
    /// IsPointerOverGameObject always has a system to query.
    /// </summary>
    void InitInputModule()
    {
        if (EventSystem.current == null)
        {
            GameObject inputGameObject = new GameObject();
            inputGameObject.name = "StandaloneInputModule";
            inputModule = inputGameObject.AddComponent<EventSystem>();
            inputGameObject.AddComponent<StandaloneInputModule>();
        }
        else
        {
            inputModule = EventSystem.current;
        }
    }

    void InitPointsManager()
    {
        if (pointsManager == null)
        {
            pointsManager = FindObjectOfType<PointsManager>();
        }

        if (pointsManager == null)
        {
            Debug.LogError("PointsManager not found!");
        }
    }

    /// <summary>
    /// Called from every SetBladePositions, so the margins are recalculated around the currently
    /// spawned object whenever the blade is repositioned.
    /// </summary>
    void InitBladeOffsetModule()
    {
        if (bladeOffsetModule == null)
        {
            bladeOffsetModule = GameObject.FindObjectOfType<BladeOffsetModule>();
        }

        if (bladeOffsetModule == null)
        {
            Debug.LogError("BladeOffsetModule wasn't found on scene!");
        }
        else
        {
            bladeOffsetModule.RecalculateMargins(spawnModule.CurrentObject);
        }
    }

    void InitOutOfReachModule()
    {
        if (outOfReachModule == null)
        {
            outOfReachModule = FindObjectOfType<OutOfReachModule>();
        }

        if (outOfReachModule != null)
        {
            outOfReachModule.Init();
        }
        else
        {
            Debug.LogError("OutOfReachModule wasn't found on scene!");
        }
    }

    /// <summary>
    /// After Init, SpawnNext places the first object at once so a round has something to cut.
    /// </summary>
    void InitSpawnModule()
    {
        if (spawnModule == null)
        {
            spawnModule = FindObjectOfType<SpawnModule>();
        }

        if (spawnModule == null)
        {
            Debug.LogWarning("SpawnModule wasn't found on scene!");
        }
        else
        {
            spawnModule.Init();
            spawnModule.SpawnNext(false);
        }
    }

    /// <summary>
    /// Called from GameShouldEnd, not InitModules. If no MovementModule is found, WaitForFinish
    /// treats movement as finished straight away.
    /// </summary>
    void InitMovementModule()
    {
        if (movementModule == null)
        {
            movementModule = FindObjectOfType<MovementModule>();
        }

        if (movementModule != null)
        {
            movementModule.Init();
        }
        else
        {
            Debug.LogWarning("MovementModule not found. Moving objects won't prevent from ending game.");
        }
    }

    void InitCutModule()
    {
        if (cutModule == null)
        {
            cutModule = FindObjectOfType<CutModule>();
        }

        if (cutModule != null)
        {
            cutModule.InitCut();
        }
        else
        {
            Debug.LogError("CutModule wasn't found on scene!");
        }
    }

    void InitStarsModule()
    {
        if (starsModule == null)
        {
            starsModule = StarsModule.Instance;
        }

        starsModule.Init();
    }


    void InitColorizeModule()
    {
        var instance = ColorizeModule.Instance;
    }


    /// <summary>
    /// With a BladesManager, a child blade is kept only if it equals the current blade prefab;
    /// otherwise it is destroyed and a new instance is made. Without one, the child blade is used
    /// as it is.
    /// </summary>
    void InitBlade()
    {
        if (BladesManager.Instance != null)
        {
            blade = GetComponentInChildren<Blade>();

            if (blade == null)
            {
                blade = Instantiate(BladesManager.Instance.CurrentBlade.BladePrefab);
            }
            else
            {
                if (blade != BladesManager.Instance.CurrentBlade.BladePrefab)
                {
                    Destroy(blade.gameObject); 
                    blade = Instantiate(BladesManager.Instance.CurrentBlade.BladePrefab);
                }
            }
        }
        else
        {
            blade = GetComponentInChildren<Blade>();
        }
            
        direction.y = 0;
        // Passing true puts the blade at the left edge, half the margin width left of the manager,
        // on the top margin.
        SetBladePositions(true);
        blade.InitBlade();
    }

    /// <summary>
    /// Reparents the blade under the manager with worldPositionStays false, then sets its world
    /// position. Example for a reset: manager at x 0 with margins 10 apart gives x -5. Without a
    /// reset, x is kept and only y snaps to the top margin.
    /// </summary>
    void SetBladePositions(bool resetPosToInitial = false)
    {
        InitBladeOffsetModule();

        distanceLeftRight = Vector3.Distance(bladeOffsetModule.LeftMargin.position, bladeOffsetModule.RightMargin.position);
        distanceTopBottom = Vector3.Distance(bladeOffsetModule.TopMargin.position, bladeOffsetModule.BottomMargin.position);

        blade.transform.SetParent(transform, false);

        cutTransform = blade.CutTransform;

        Vector3 bladePos;

        if (resetPosToInitial)
        {
            bladePos = new Vector3(transform.position.x - distanceLeftRight / 2, bladeOffsetModule.TopMargin.position.y
                , transform.position.z);
        }
        else
        {
            bladePos = new Vector3(blade.transform.position.x, bladeOffsetModule.TopMargin.position.y, transform.position.z);
        }
           


        blade.transform.position = bladePos;

        startPos = blade.transform.position;
        endPosDelta = new Vector3(distanceLeftRight, 0f);
        cutPosDelta = transform.up * (bladeOffsetModule.BottomMargin.position.y - cutTransform.position.y);
    }

    /// <summary>
    /// Ends the round. The high score is checked and saved, the banner is removed, and
    /// gameOverWindow.Show is handed to the ad controller's interstitial check as its callback.
    /// Setting shouldAutoRestart lets autoplay restart afterwards.
    /// </summary>
    void GameFinished()
    {
        SetGameState(GameStates.GAME_ENDED);

        firstLoad = false;
        waitForFinishCoroutine = null;
        pointsManager.HidePointsGUI();
        CheckHighScore();

        GlobalBehaviour<AdsController>.Instance.Banners.DestroyBanner();

        GlobalBehaviour<AdsController>.Instance.CheckIntestitial(gameOverWindow.Show);

        shouldAutoRestart = true;

        if (OnGameFinished != null)
        {
            OnGameFinished();
        }
    }

    /// <summary>
    /// Starts the out-of-reach module that GameOver stops, and shows the next-object window for the
    /// first spawn.
    /// </summary>
    virtual protected void GameStarted()
    {
        outOfReachModule.StartModule();

        ShowNextStuffWindow();

        if (OnGameStarted != null)
        {
            OnGameStarted();
        }
    }
    #endregion

    #region GAME Control
    /// <summary>
    /// PLAY and PAUSED change Time.timeScale and the global GameManager state, TUTORIAL and
    /// GAMEOVER run virtual hooks, and GAME_ENDED has no case. The field is assigned after the
    /// switch, so each hook still sees the previous state.
    /// </summary>
    void SetGameState(GameStates newState)
    {
        switch (newState)
        {
            case GameStates.TUTORIAL:
                Tutorial();
                break;

            case GameStates.PLAY:
                Time.timeScale = 1;
                GameManager.CurrentGameState = GameManager.GameState.PLAYING;
                break;

            case GameStates.GAMEOVER:
               GameOver();
                break;
            case GameStates.PAUSED:
               Time.timeScale = 0;
               GameManager.CurrentGameState = GameManager.GameState.PAUSED;
               break;
        }

        GameState = newState;
    }

    /// <summary>
    /// Counts a game every time it is called, including from Continue. Restart adds its own count
    /// separately.
    /// </summary>
    virtual public void Play()
    {
        GlobalBehaviour<AdsController>.Instance.Banners.CreateBanner();
        
        GameManager.Instance.GamesPlayed++;

        newHighScore = false;

        SetGameState(GameStates.PLAY);

        GameStarted();
    }

    /// <summary>
    /// A mode high score below 300 shows the tutorial the first time only. Example: with a high
    /// score of 250 the first call shows the tutorial and later calls go straight to
    /// CloseTutorialAndStartGame; at 300 or more the tutorial never shows.
    /// </summary>
    virtual protected void Tutorial()
    {
        firstClick = false;

        gameOverWithPoints.Close(false);
        gameOverWindow.Close(false);

        if (LevelManager.Instance.CurrentGameMode.GetHighScore() < 300)
        {
            if (!tutorialShown)
            {
                pointsManager.HidePointsGUI();
                tutorial.Show();
                tutorialShown = true;
            }
            else
            {
                CloseTutorialAndStartGame();
            }
        }
        else
        {
            CloseTutorialAndStartGame();
        }
    }

    virtual protected void GameOver()
    {
        outOfReachModule.StopModule();
    }

    GameStates stateBeforePause;

    /// <summary>
    /// Calling it twice stores PAUSED as the earlier state, so the following ResumeGame ends in
    /// PLAY.
    /// </summary>
    public void PauseGame()
    {
        stateBeforePause = gameState;
        SetGameState(GameStates.PAUSED);
    }

    /// <summary>
    /// SetGameState(PLAY) runs first in every case, restoring timeScale 1 and the global PLAYING
    /// state even when the field is then set back to an ended state.
    /// </summary>
    public void ResumeGame()
    {
        SetGameState(GameStates.PLAY);

        // A round that ended before the pause stays ended.
        if (stateBeforePause == GameStates.GAMEOVER || stateBeforePause == GameStates.GAME_ENDED)
            GameState = stateBeforePause;
    }

    /// <summary>
    /// Resets the cut count, restores normal time and shows the countdown window. Play is not
    /// called here.
    /// </summary>
    virtual public void CloseTutorialAndStartGame()
    {
        currentGameStats.totalCuts = 0;
        firstClick = true;

        Time.timeScale = 1;

        if (SceneLoader.Instance != null)
            SceneLoader.Instance.interuptLoadingWindowClose = false;

        firstCountdownWindow.Show();

        pointsManager.ShowPointsGUI();

        gameOverWithPoints.Close(false);
        gameOverWindow.Close(false);
    }

    /// <summary>
    /// Returns early once in GAMEOVER, so repeated calls in a round neither replay the miss effect
    /// nor raise OnGameShouldEnd again. An EMPTY_CUT plays a half-second miss effect.
    /// </summary>
    public void GameShouldEnd(EndCause _cause)
    {
        if (gameState == GameStates.GAMEOVER)
        {
            return;
        }

        Debug.Log(_cause);

        if (_cause == EndCause.EMPTY_CUT)
        {
            MissEffect(0.5f);
        }

        SetGameState(GameStates.GAMEOVER);

        if (waitForFinishCoroutine == null)
        {
            InitMovementModule();
            waitForFinishCoroutine = StartCoroutine(WaitForFinish());
        }

        if (OnGameShouldEnd != null)
        {
            OnGameShouldEnd();
        }
    }

    /// <summary>
    /// Kill(true) completes the running sequence first, so its OnComplete runs CloseMissWindow and
    /// nulls _sequence. A new sequence is then built below.
    /// </summary>
    public void MissEffect(float duration = 1)
    {
        if (_sequence != null)
        {
            if (_sequence.IsPlaying())
            {
                _sequence.Kill(true);
            }
        }

        MasterAudio.PlaySound("miss");

        if (_sequence == null)
        {
            _sequence = DOTween.Sequence();

            // The size and position are captured when the sequence is built, and the restoring
            // tweens return the camera to them.
            var orthoSizeOrig = Camera.main.orthographicSize;
            var camPosOrig = Camera.main.transform.position;

            // Unscaled update keeps the tween running while Time.timeScale is lowered.
            _sequence.SetUpdate(true);

            _sequence.Append(
                Camera.main.transform.DOMove(
                    new Vector3(blade.CutTransform.position.x, blade.CutTransform.position.y,
                        Camera.main.transform.position.z), 0.5f).SetEase(Ease.OutQuint));

            _sequence.Insert(0,
                Camera.main.DOOrthoSize(orthoSizeOrig / 3, 0.5f).SetEase(Ease.OutQuint));

            // The restore starts at the duration mark. Example: with duration 0.5 the zoom-in ends
            // at 0.5 s and the camera is restored by 1.2 s, since the size tween lasts 0.7 s.
            _sequence.Insert(duration, Camera.main.transform.DOMove(camPosOrig, 0.5f));
            _sequence.Insert(duration, Camera.main.DOOrthoSize(orthoSizeOrig, 0.7f).SetEase(Ease.OutQuint));

            _sequence.Play().OnComplete(CloseMissWindow);
        }
        else
        {
            if (_sequence.IsPlaying())
            {
                _sequence.Restart(true);
            }
        }

        Bullettime.Instance.FreezeTimeForDuration(duration, true);

        ShowMissWindow();
    }

    /// <summary>
    /// Shows only the window, with no camera tween or time freeze, and closes it after closeAfter
    /// seconds.
    /// </summary>
    public void MissEffectWindowOnly(float closeAfter)
    {
        ShowMissWindow();
        missWindow.CloseDelayed(closeAfter);
    }

    private void ShowMissWindow()
    {
    }

    private void CloseMissWindow()
    {
        _sequence = null;
    }

    /// <summary>
    /// Polls once per frame until the movement module reports finished, or at once when there is
    /// none. It then waits 0.5 s of scaled time before GameFinished.
    /// </summary>
    IEnumerator WaitForFinish()
    {
        bool endFlag = false;
        while (!endFlag)
        {
            endFlag = false;

            if (movementModule != null)
            {
                endFlag = movementModule.HasFinished;
            }
            else
            {
                endFlag = true;
            }

            yield return null;
        }

        if (endFlag)
        {
            yield return new WaitForSeconds(0.5f);
        }

        GameFinished();
    }

    /// <summary>
    /// The test is strict: with a high score of 500, 500 points is not new and 501 is. Only when
    /// withSave is true is the new score stored, saved and uploaded. A missing LevelManager leaves
    /// the flag untouched.
    /// </summary>
    void CheckHighScore(bool withSave = true)
    {
        if (LevelManager.Instance == null)
        {
            return;
        }

        if (pointsManager.Points > LevelManager.Instance.CurrentGameMode.GetHighScore())
        {
            newHighScore = true;

            if (withSave)
            {
                LevelManager.Instance.CurrentGameMode.SetHighScore(pointsManager.Points);
                LevelManager.Instance.CurrentGameMode.Save();
                MoneyManager.Instance.UploadScore();
            }
        }
    }

    #endregion


    /// <summary>
    /// PAUSED matches no branch, so nothing happens in it. The autoplay restart check repeats every
    /// frame in the ended states.
    /// </summary>
    void Update()
    {
        if (GameState == GameStates.TUTORIAL)
        {
            return;
        }

        if (GameState == GameStates.GAMEOVER || GameState == GameStates.GAME_ENDED)
        {
            if (autoPlay && shouldAutoRestart)
            {
                Restart();
            }

            return;
        }

        if (GameState == GameStates.PLAY)
        {
            playTime += Time.unscaledDeltaTime;
            MoveBlade();
        }
    }

    /// <summary>
    /// Runs for the manager's lifetime. In PLAY it waits for the physics step, then casts from pos,
    /// 60 units above the cut point while sweeping, to where a drop would end. A hit starts a drop
    /// as a click would. The timer keeps counting without a hit and resets only on a cut.
    /// </summary>
    IEnumerator CheckCutForAutoplay()
    {
        while (true)
        {
            if (GameState == GameStates.PLAY)
            {
                yield return new WaitForFixedUpdate();

                Vector3 initCutPos = Vector3.zero;

                if (autoPlayElapsed > autoPlayDelay)
                {
                    if (cutModule.CheckCutCast(pos, cutTransform.position + cutPosDelta, out initCutPos))
                    {
                        startEndPos[0] = initCutPos;

                        cut = true;

                        autoPlayElapsed = 0;
                    }
                }

                autoPlayElapsed += Time.unscaledDeltaTime;
            }

            yield return null;
        }
    }

    /// <summary>
    /// While sweeping it is the cut point raised 60 units on y; when the blade reaches the bottom
    /// it becomes the cut point itself.
    /// </summary>
    private Vector3 pos;
    float myUnscaledDeltaTime;

    /// <summary>
    /// Has three phases: rising back to the top margin after a cut, sweeping along the top, and
    /// dropping while cut is true.
    /// </summary>
    virtual protected void MoveBlade()
    {
        if (gameState == GameStates.PAUSED)
        {
            return;
        }

        if (!bladeShouldMove)
        {
            return;
        }

        // With Time.timeScale at zero, Time.deltaTime is zero, so the blade stays still while time
        // is stopped.
        if (Time.timeScale > 0)
        {
            myUnscaledDeltaTime = Time.unscaledDeltaTime;
            unscaled = true;
        }
        else
        {
            myUnscaledDeltaTime = Time.deltaTime;
        }

        // Example: a top-to-bottom distance of 20 and a DropTime of 2 give 20 / 10 * 2 = 4 units
        // per second, used for both rising and dropping.
        var dropSpeed = distanceTopBottom / 10 * blade.BladeStats.DropTime;

        distanceLeftRight = Vector3.Distance(bladeOffsetModule.LeftMargin.position, bladeOffsetModule.RightMargin.position);

        if (!cut)
        {
            // While below the top margin the blade only rises, and the early return blocks clicks
            // and sweeping until it arrives.
            if (blade.transform.position.y < bladeOffsetModule.TopMargin.position.y)
            {
                direction.x = 0;
                direction.y = 1f * dropSpeed * myUnscaledDeltaTime;
                blade.transform.position = blade.transform.position + direction;
                return;
            }
            else
            {
                // At the top the positions are recomputed keeping the current x, and any overshoot
                // is clamped back to the margin.
                SetBladePositions();

                direction.y = 0;

                if (blade.transform.position.y > bladeOffsetModule.TopMargin.position.y)
                {
                    blade.transform.position = new Vector3(blade.transform.position.x, bladeOffsetModule.TopMargin.position.y, blade.transform.position.z);
                }
            }
            // PICK
            if (Input.GetMouseButtonDown(0))
            {
                if (!IsPointerOverGameObject())
                {
                    cut = true;
                
                    // pos still holds the value set at the end of the previous sweeping frame. The
                    // return means the drop starts on the next frame.
                    startEndPos[0] = pos;

                    return;
                }
            }
            else
            {
                // MOVEMENT
                if (moveRight)
                {
                    // Moves MoveTime units per second of unscaled time.
                    direction.x = (1f * blade.BladeStats.MoveTime * myUnscaledDeltaTime);
                }
                else
                {
                    direction.x = (-1f * blade.BladeStats.MoveTime * myUnscaledDeltaTime);
                }

                blade.transform.position = blade.transform.position + direction;
                
                // Health drain uses scaled Time.deltaTime, unlike the movement, so it slows with
                // time scale.
                PointsManager.RemoveHealth(BladesManager.Instance.EvaluateHealthRemove(removeHealthMultiplier) * Time.deltaTime);

                // check bounds
                if (blade.transform.position.x >= bladeOffsetModule.RightMargin.transform.position.x)
                {
                    // Clamped to the margin before the direction flips; z is set to 0 here rather
                    // than kept.
                    blade.transform.position = new Vector3(bladeOffsetModule.RightMargin.transform.position.x, blade.transform.position.y, 0);
                    moveRight = false;
                }
                else if (blade.transform.position.x <= bladeOffsetModule.LeftMargin.transform.position.x)
                {
                    blade.transform.position = new Vector3(bladeOffsetModule.LeftMargin.transform.position.x, blade.transform.position.y, 0);
                    moveRight = true;
                }
            }
            
            pos = cutTransform.position + new Vector3(0,60,0);
        }
       
        // Checked after the sweeping block, so a cut started by the autoplay coroutine begins
        // dropping in the same frame.
        if (cut)
        {
            direction.x = 0f;
            direction.y = (-1f * dropSpeed * myUnscaledDeltaTime);

            blade.transform.position = blade.transform.position + direction;

            // At the bottom the blade is clamped, the end point recorded and the cut applied. A
            // GOOD cut shows a good trail and heals. The blade starts rising on the next frame.
            if (blade.transform.position.y <= bladeOffsetModule.BottomMargin.position.y)
            {
                blade.transform.position = new Vector3(blade.transform.position.x, bladeOffsetModule.BottomMargin.position.y, blade.transform.position.z);
                direction.y = 0;

                pos = cutTransform.position;

                cut = false;

                startEndPos[1] = pos;

                cutModule.Cut(startEndPos[0], startEndPos[1], false);

                if (cutModule.PreviousCut == CutModule.CutType.GOOD)
                {
                    blade.EmitGoodTrail();
                    pointsManager.Heal(BladesManager.Instance.CutHealFactor);
                }
                else
                {
                    blade.EmitBadTrail();
                }
            }
        }
    }

    bool IsPointerOverGameObject()
    {
        // Queries pointer id 0, so a click over UI does not start a drop.
        return inputModule.IsPointerOverGameObject(0);
    }

    public bool IsOnTable(SliceableObject _object)
    {
        return outOfReachModule.Intersects(_object.Polygon2D);
    }

    /// <summary>
    /// When more objects remain, the next is spawned and the blade repositioned keeping its x.
    /// Otherwise the round ends with OUT_OF_REACH, or UNSPECIFIED when there is no spawn module.
    /// </summary>
    virtual public void SlicesOutOfReach()
    {
        if (SpawnModuleRef != null)
        {
            if (SpawnModuleRef.HasNext)
            {
                ShowNextStuffWindow();
                SpawnModuleRef.SpawnNext(false);
                SetBladePositions();
                return;
            }
            else
            {
                GameShouldEnd(EndCause.OUT_OF_REACH);
            }
        }
        else
        {
            GameShouldEnd(EndCause.UNSPECIFIED);
        }
    }

    public void ShowNextStuffWindow()
    {
        if (nextStuffWindow != null)
        {
            nextStuffWindow.Show();
        }
    }

    /// <summary>
    /// Each added slice raises the health-drain multiplier by one and also heals by the spawn
    /// factor.
    /// </summary>
    public void AddSlicedObject(SliceableObject _slice)
    {
        slicesTransforms.Add(_slice);

        removeHealthMultiplier++;
        PointsManager.Heal(BladesManager.Instance.SpawnHealFactor);
    }

    public void SpawnComboPrefab(Vector3 pos)
    {
        if (LevelManager.Instance.CurrentGameMode.ComboPrefab == null)
        {
            return;
        }

        combosPool.FastSpawn(pos, Quaternion.identity, null);
    }
    /// <summary>
    /// Finishes the round first unless it has already ended. The second CheckHighScore saves
    /// nothing after that finish, since the points then equal the stored high score. Without a
    /// GameManager it returns before unloading anything.
    /// </summary>
    public void Exit()
    {
        if (gameState != GameStates.GAME_ENDED)
        {
            GameFinished();
        }

        if (GameManager.Instance == null)
        {
            return;
        }

        PrivevioAnalytics.SendGameoverQuitToMenu();

       

        CheckHighScore();

        ClearSlices();

        firstLoad = false;

        SceneManager.UnloadScene("GameManager");

        if (GameManager.Instance)
        {
            GameManager.Instance.EndGame();
        }

        if (SceneLoader.Instance)
        {
            SceneLoader.Instance.UnloadCurrentScene();
            SceneLoader.Instance.ClearMemory();
        }
    }

    /// <summary>
    /// Keeps the points, play time and round stats, but restores health and rebuilds the blade.
    /// Play counts a new game and raises OnGameStarted again.
    /// </summary>
    public void Continue()
    {
        PrivevioAnalytics.SendGameoverContinue();

        PointsManager.RestoreHealth();
        ClearSlices();
        InitBlade();
        gameOverWindow.Close(false);
        PointsManager.ShowPointsGUI();
        Play();
    }
    /// <summary>
    /// StopModules runs before the level reloads, so Initialize does not register the event
    /// handlers twice. With a SceneLoader a random level of the current mode is played; otherwise
    /// the active scene is reloaded.
    /// </summary>
    public void Restart()
    {
        playTime = 0;
        removeHealthMultiplier = 1;
        pointsManager.ResetPoints();

        shouldAutoRestart = false;

        ClearSlices();
        StopModules();
        InitBlade();

        PrivevioAnalytics.SendGameoverRestarted();

        if (OnGameRestart != null)
        {
            OnGameRestart();
        }

        if (SceneLoader.Instance)
        {
            LevelManager.Instance.PlayRandomLevelOnMode(LevelManager.Instance.CurrentGameMode);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        GameManager.Instance.GamesPlayed++;
    }

    /// <summary>
    /// Setting GAMEOVER runs GameOver, which stops the out-of-reach module before the preloaded
    /// level is loaded.
    /// </summary>
    void LoadNextLevel()
    {
        ClearSlices();
        StopModules();

        SetGameState(GameStates.GAMEOVER);

        SceneLoader.Instance.LoadPreloadedLevel();
    }

    /// <summary>
    /// The pool is cleared and preloaded again, then each recorded slice is destroyed and the list
    /// emptied.
    /// </summary>
    void ClearSlices()
    {
        SlicesPool.ClearAndPreload();

        foreach (var slice in slicesTransforms)
        {
            slice.DestroySlice();
        }

        slicesTransforms.Clear();
    }

    virtual protected void OnEnable()
    {

    }

    virtual protected void OnDisable()
    {

    }

    /// <summary>
    /// Removing the static handlers stops a destroyed manager from being called by later levels or
    /// slices.
    /// </summary>
    private void OnDestroy()
    {
        SceneLoader.OnLevelLoaded -= Initialize;
        StopModules();

        instance = null;
    }

    private void OnDrawGizmos()
    {
        // Marks pos, the point the next cut will start from, in the scene view.
        Gizmos.DrawSphere(pos, 0.5f);
    }
}

/// <summary>
/// Counters for one round, incremented by the event handlers and replaced by a new instance on each
/// Initialize.
/// </summary>
internal class OneGameStats
{
    public int slices;
    public int niceSlices;
    public int colorizedHit;
    public int mouseHit;
}
