using UnityEngine;

/// <summary>
/// Holds the game modes, the chosen mode and the level being played, and starts levels through
/// the GameManager.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager instance;

    [SerializeField]
    private GameMode[] gameModes = new GameMode[0];

    private GameMode currentGameMode;
    private GameMode.Level currentLevel;

    public static LevelManager Instance { get { return instance; } }

    public GameMode[] GameModes { get { return gameModes; } }

    /// <summary>
    /// The mode shown in the carousel or being played; the first mode until one is chosen.
    /// </summary>
    public GameMode CurrentGameMode
    {
        get
        {
            if (currentGameMode == null && gameModes.Length > 0)
                currentGameMode = gameModes[0];

            return currentGameMode;
        }
        set { currentGameMode = value; }
    }

    public GameMode.Level CurrentLevel { get { return currentLevel; } }

    /// <summary>
    /// The sum of the high scores of all modes.
    /// </summary>
    public int GlobalHighScore
    {
        get
        {
            int total = 0;

            for (int i = 0; i < gameModes.Length; i++)
                total += gameModes[i].GetHighScore();

            return total;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Runs at the start of the menu and after every round: loads the modes once, then stores what
    /// changed and unlocks the modes whose price is met.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < gameModes.Length; i++)
            gameModes[i].Initialize();
    }

    /// <summary>
    /// Makes the mode current, picks one of its levels at random and starts it.
    /// </summary>
    public void PlayRandomLevelOnMode(GameMode mode)
    {
        if (mode.Locked)
        {
            Debug.LogWarning("Game mode " + mode.ModeName + " is locked.");
            return;
        }

        if (mode.Levels.Length == 0)
        {
            Debug.LogError("Game mode " + mode.ModeName + " has no levels.");
            return;
        }

        currentGameMode = mode;
        currentLevel = mode.GetRandomLevel();

        Debug.Log("Play " + mode.ModeName + " level " + currentLevel.SceneId);
        GameManager.Instance.StartGame();
    }

    /// <summary>
    /// A product bought or switched off in the shop is stored at the end of that frame, so it stays
    /// bought after a restart.
    /// </summary>
    void LateUpdate()
    {
        if (currentGameMode != null)
            currentGameMode.SaveIfChanged();
    }
}
