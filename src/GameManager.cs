/*
 * Runs a single play session. StartGame moves the shared static state from NO_GAME to PLAYING,
 * raises OnGameStarted, turns off the menu camera and loads scenes additively. EndGame reverses
 * this: it resets the level manager, shows the menu, sets time scale back to 1 and saves the
 * stats. Cut and star counts are kept in a serializable GameStats record, saved under the
 * "gameStats" key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{

    public enum GameState
    {
        PLAYING,
        PAUSED,
        NO_GAME,
    }


    /// <summary>
    /// Assigned in Awake, so if several components awake, the last one assigned is the one
    /// returned.
    /// </summary>
    static private GameManager instance;
    /// <summary>
    /// Static, so the state outlives scene loads. It starts as NO_GAME so that the first StartGame
    /// takes the full start path.
    /// </summary>
    private static GameState currentGameState = GameState.NO_GAME;

    private bool inited = false;


    
    public static GameManager Instance {
        get
        {
            return instance;
        }
    }
    
    public static GameState CurrentGameState {
        get {
            return currentGameState;
        }
        set  {            
            currentGameState = value;
        }
    }
    

    [SerializeField] private Camera MenuCamera;

    public static Action OnGameStarted;
    public static Action OnGameFinished;


    /// <summary>
    /// Receives the running cut total, not the amount just added. For example, with a total of 10,
    /// AddCuts(3) passes 13.
    /// </summary>
    public static Action<int> OnCut;


    [SerializeField] private GameStats gameStats;

    private int gamesPlayed = 0;

    [SerializeField] private bool tutorialActive = true;
    public bool TutorialActive { get { return tutorialActive; } }

    public int TotalCuts { get { return gameStats.totalCuts; } }
    public int TotalStars { get { return gameStats.totalStars; } }
    public int TotalGlobalHighScore { get { return LevelManager.Instance.GlobalHighScore; } }
    public int GamesPlayed { get { return gamesPlayed; } set { gamesPlayed = value; } }
    
    void Awake()
    {
        Application.runInBackground = true;
        instance = this;
    }

    void Start()
    {

    }
    
    public void ExitGame()
    {
        EventSystem.current.SetSelectedGameObject(null);
        
        EndGame();
        // The custom game manager's Exit is put off until the end of the frame by WaitAndClear,
        // after EndGame has already run in this frame.
        StartCoroutine(WaitAndClear());
        // EndGame has already opened the main menu, so this asks for it a second time.
        ShowMainWindow();
    }

    public void ShowMainWindow()
    {
        WindowManager.Instance.OpenWindow(WindowManager.WindowType.MAIN_MENU, true);
    }
    
    IEnumerator WaitAndClear()
    {
        yield return new WaitForEndOfFrame();
        CustomGameManager.Instance.Exit();
    }
    
    public void EndGame()
    {
        currentGameState = GameState.NO_GAME;
        LevelManager.Instance.Init();
        
        if(OnGameFinished != null)
            OnGameFinished();
        
        MenuCamera.enabled = true;
        
        ShowMainWindow();
        // Set to 1 so the menu runs at normal speed, whatever time scale the session left behind.
        Time.timeScale = 1;

        Saver.Instance.Save("gameStats", gameStats);
        Saver.Instance.SaveMarked();

    }
    
    public void Init()
    {
        // Repeat calls do nothing, so a later call cannot reload the stats and overwrite the ones
        // in memory.
        if(inited)
            return;
        
        gameStats = Saver.Instance.Load("gameStats", new GameStats());
        
        inited = true;

        Application.targetFrameRate = 60;

    }
    

    public void StartGame()
    {
        // Only the first start of a session fires OnGameStarted and loads the GameManager scene.
        // While the state is PLAYING or PAUSED, only the current level scene is loaded again.
        if (currentGameState == GameState.NO_GAME)
        {
            currentGameState = GameState.PLAYING;

            if(OnGameStarted != null)
                OnGameStarted();
        
            MenuCamera.enabled = false;
            
            PrivevioAnalytics.SendSelect(BladesManager.Instance.CurrentBlade.BladeName);

            SceneManager.LoadScene("GameManager", LoadSceneMode.Additive);
            SceneLoader.Instance.LoadScene(LevelManager.Instance.CurrentLevel.SceneId, LoadSceneMode.Additive);
        }
        else
        {
            SceneLoader.Instance.LoadScene(LevelManager.Instance.CurrentLevel.SceneId, LoadSceneMode.Additive);
        }
    }
    
    public void StartGame(string levelName)
    {
        StartGame();
        // StartGame has already asked for the current level scene, so this asks for a second level
        // scene, levelName.
        SceneLoader.Instance.LoadScene(levelName, LoadSceneMode.Additive);
    }
    

    public void AddCuts(int cuts)
    {
        gameStats.totalCuts += cuts;
        
        if(OnCut != null)
            OnCut(gameStats.totalCuts);
    }
    
    public void AddStar()
    {
        gameStats.totalStars += 1;
    }
    

}

[Serializable]
public class GameStats
{
    public int totalCuts;
    public int totalStars;
    /// <summary>
    /// This class never updates it. TotalGlobalHighScore reads the high score from LevelManager
    /// instead.
    /// </summary>
    public int totalHighScore;
}
