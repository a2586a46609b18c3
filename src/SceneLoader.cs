/*
 * Loads, preloads, unloads and restarts additive scenes through one static instance, freezing time
 * and showing a loading window while a load runs. LoadScene and PreloadScene each allow one
 * coroutine at a time and log an error otherwise. A preloaded scene waits, with activation held
 * back, until LoadPreloadedLevel lets it in. Finished loads go through OnLoaded, which clears the
 * changing flag, raises OnLevelLoaded and makes the scene active. ClosePopup closes the window
 * once no load or hold remains, and ClearMemoryScene completes and unloads pending loads,
 * optionally reloading the current scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loader.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so IsChangingScene can be read without an instance; it is set when a load starts and
    /// cleared in OnLoaded or when ClearMemoryScene stops a load.
    /// </summary>
    private static bool isChangingScene;


    /// <summary>
    /// Instance of SceneLoader.
    /// </summary>
    private static SceneLoader instance = null;

    /// <summary>
    /// Event on level load
    /// </summary>
    public static Action OnLevelLoaded;

    /// <summary>
    /// Event on level unload
    /// </summary>
    public static Action OnLevelUnload;

    [SerializeField] Window loadingPopup;
    [SerializeField] Window nextStageWindow;

    private AsyncOperation normalAsync, memoryAsync;

    private string sceneInMemory;
    private string normalSceneName;

    /// <summary>
    /// Currently loaded scene.
    /// </summary>
    private Scene currentlyLoadedScene;
    /// <summary>
    /// While true, ClosePopup keeps the loading window open; CloseLoadingWindow and
    /// ClearMemoryScene set it back to false.
    /// </summary>
    public bool interuptLoadingWindowClose = false;

    private Coroutine normalLoadCoroutine = null;
    private Coroutine memoryLoadCoroutine = null;

    private YieldInstruction waitForFrame = new WaitForEndOfFrame();

    /// <summary>
    /// Instance of SceneLoader.
    /// </summary>
    public static SceneLoader Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Is loader currently loading a level?
    /// </summary>
    /// <value><c>true</c> if this instance is changing scene; otherwise, <c>false</c>.</value>
    public static bool IsChangingScene
    {
        get { return isChangingScene; }
    }

    /// <summary>
    /// Currently loaded scene.
    /// </summary>
    /// <value>currently loaded scene.</value>
    public Scene CurrentlyLoadedScene
    {
        get { return currentlyLoadedScene; }
    }

    private void Awake()
    {
        // The last loader to wake becomes Instance.
        instance = this;
    }

    /// <summary>
    /// Load a scene.
    /// </summary>
    private IEnumerator LoadSceneAsync(string scene, LoadSceneMode mode)
    {
        isChangingScene = true;
        normalSceneName = scene;

        float timer = 0;
        // Time stays frozen for the whole load and is set back to 1 only after the scene is in.
        Time.timeScale = 0;

        // A stored scene whose name equals this object's name counts as nothing to replace:
        // nothing is unloaded, and after one frame OnLoaded runs without any new scene being
        // loaded.
        if (currentlyLoadedScene.name != gameObject.name)
        {
            loadingPopup.Show();
            UnloadCurrentScene();
        }
        else
        {
            yield return waitForFrame;
            Time.timeScale = 1f;
            OnLoaded(scene);
            yield break;
        }

        loadingPopup.Show();
        normalAsync = SceneManager.LoadSceneAsync(scene, mode);
        // With activation held, Unity stops the operation at 0.9 progress, which is the point the
        // first loop waits for before letting the scene in.
        normalAsync.allowSceneActivation = false;


        while (normalAsync.progress < 0.9f)
        {
            timer += Time.unscaledDeltaTime * 1.5f;
            yield return waitForFrame;
        }

        normalAsync.allowSceneActivation = true;

        while (!normalAsync.isDone)
        {
            yield return waitForFrame;
        }

        // One more frame passes after isDone before the scene is looked up by name and made
        // active.
        yield return waitForFrame;
        Time.timeScale = 1f;

        OnLoaded(scene);
    }

    private IEnumerator PreloadLevel(string scene, LoadSceneMode mode)
    {
        sceneInMemory = scene;
        memoryAsync = SceneManager.LoadSceneAsync(scene, mode);
        memoryAsync.allowSceneActivation = false;

        // While activation is held the operation does not finish, so memoryLoadCoroutine stays
        // set, and PreloadScene keeps refusing, until the scene is activated or cleared.
        yield return memoryAsync;

        memoryLoadCoroutine = null;
    }

    public void LoadPreloadedLevel()
    {
        // Logs an error unless a preload was started and has not yet been activated or cleared.
        if (memoryAsync == null)
        {
            Debug.LogError("no scene in memory");
            return;
        }

        StartCoroutine(ActivatePreloadedScene());
    }

    private IEnumerator ActivatePreloadedScene()
    {
        isChangingScene = true;

        nextStageWindow.Show();

        // The old scene is unloaded before the preloaded one is let in.
        UnloadCurrentScene();

        memoryAsync.allowSceneActivation = true;

        // Physics steps let activation finish before the scene is looked up by name in OnLoaded.
        while (!memoryAsync.isDone)
            yield return new WaitForFixedUpdate();

        memoryAsync = null;

        OnLoaded(sceneInMemory);
    }

    private void OnLoaded(string _scene)
    {
        isChangingScene = false;
        SceneHasBeenLoaded();
        // Making the scene active means objects created afterwards go into it.
        currentlyLoadedScene = SceneManager.GetSceneByName(_scene);
        SceneManager.SetActiveScene(currentlyLoadedScene);

        StartCoroutine(ClosePopup());

        // Also runs after a preload is activated, so it clears normalLoadCoroutine even though
        // that path never set it.
        normalLoadCoroutine = null;
    }

    public void SceneHasBeenLoaded()
    {
        if (OnLevelLoaded != null)
        {
            OnLevelLoaded();
        }
    }


    public void UnloadCurrentScene()
    {

        // With only one scene open, nothing is unloaded, no event is raised and no window is
        // shown.
        if (SceneManager.sceneCount <= 1)
            return;

        // The loading window is shown only when no preload is pending; a preload activation shows
        // the next-stage window instead.
        if (memoryAsync == null)
            loadingPopup.Show();

        if (OnLevelUnload != null)
            OnLevelUnload();

        SceneManager.UnloadScene(currentlyLoadedScene.name);
        // The stored scene is reset to a default Scene value once its unload has started.
        currentlyLoadedScene = new Scene();

        StartCoroutine(ClosePopup());
    }

    public void ClearMemory()
    {
        StartCoroutine(ClearMemoryScene());
    }

    private void CloseLoadingWindow()
    {
        loadingPopup.Close(false);
        interuptLoadingWindowClose = false;
    }

    private IEnumerator ClosePopup()
    {
        // A load in progress keeps the window open until its scene is in.
        while (interuptLoadingWindowClose || isChangingScene)
        {
            yield return null;
        }

        // Real time, so the half second still passes while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        CloseLoadingWindow();
    }

    public void LoadScene(string sceneToLoad, LoadSceneMode mode = LoadSceneMode.Additive)
    {
        if (normalLoadCoroutine != null)
        {
            Debug.LogError("load coroutine in use");
            return;
        }

        normalLoadCoroutine = StartCoroutine(LoadSceneAsync(sceneToLoad, mode));
    }

    public void PreloadScene(string sceneToLoad, LoadSceneMode mode = LoadSceneMode.Additive)
    {
        if (memoryLoadCoroutine != null)
        {
            Debug.LogError("memory load coroutine in use");
            return;
        }

        memoryLoadCoroutine = StartCoroutine(PreloadLevel(sceneToLoad, mode));
    }

    public void RestartScene()
    {
        StartCoroutine(ClearMemoryScene(true));
    }

    private IEnumerator ClearMemoryScene(bool restartCurrent = false)
    {
        if (memoryAsync != null)
        {
            memoryAsync.allowSceneActivation = true;

            while (!memoryAsync.isDone)
            {
                yield return new WaitForFixedUpdate();
            }

            SceneManager.UnloadScene(sceneInMemory);

            memoryAsync = null;

            if (memoryLoadCoroutine != null)
            {
                // The preload coroutine may still be waiting on the operation, so it is stopped
                // before its handle is cleared.
                StopCoroutine(memoryLoadCoroutine);
            }

            memoryLoadCoroutine = null;

            sceneInMemory = string.Empty;
        }

        // A stopped load gives back the time scale and the changing flag that it set. Its scene
        // load cannot be cancelled either, so it is completed and then unloaded.
        if (normalLoadCoroutine != null)
        {
            StopCoroutine(normalLoadCoroutine);
            Time.timeScale = 1f;
            isChangingScene = false;

            if (normalAsync != null)
            {
                normalAsync.allowSceneActivation = true;

                while (!normalAsync.isDone)
                {
                    yield return new WaitForFixedUpdate();
                }

                SceneManager.UnloadScene(normalSceneName);
            }
        }

        // Leaving also drops a hold that a round still had on the loading window.
        interuptLoadingWindowClose = false;

        normalAsync = null;

        normalLoadCoroutine = null;

        // Read before UnloadCurrentScene resets the stored scene. For example, with Level2
        // current, Level2 is captured, unloaded, then loaded again.
        string sceneToLoad = CurrentlyLoadedScene.name;
        if (restartCurrent)
        {
            UnloadCurrentScene();
            // Kept in normalLoadCoroutine so LoadScene refuses another load until OnLoaded clears
            // it.
            normalLoadCoroutine = StartCoroutine(LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive));
        }
    }
}
