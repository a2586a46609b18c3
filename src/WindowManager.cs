using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using AdvancedInspector;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

[AdvancedInspector(true)]
public class WindowManager : MonoBehaviour
{
    private static WindowManager instance;
    [SerializeField]
    private Window closeWindow;
    [SerializeField]
    private Window loader;
    /// <summary>
    /// Windows push themselves here on show and pop on close, so the top of the stack is the window
    /// that Back should close.
    /// </summary>
    private Stack<Window> openedWindows = new Stack<Window>();

    [System.Serializable]
    public class WindowsDictionary : UDictionary<WindowType, Window> { }
    public enum WindowType { MAIN_MENU, LEVEL_SELECTION_NORMAL, LEVEL_SELECTION_ENDLESS, LEVEL_SELECTION_TARGET_PRACTICE, LEVEL_SELECTION_BELT }
    [SerializeField]
    [Inspect]
    WindowsDictionary windows = new WindowsDictionary();

    public static WindowManager Instance
    {
        get { return instance; }
    }

    public string previouslyLoadedLevel;

    [SerializeField]
    private Window rateWindow;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Called by window on show
    /// </summary>
    /// <param name="_window"></param>
    public void AttachWindow(Window _window)
    {
        openedWindows.Push(_window);
    }

    /// <summary>
    /// Called by window on close
    /// </summary>
    public void DetachWindow()
    {
        // Popping an empty stack is ignored, so an extra close does nothing.
        if (openedWindows.Count > 0)
            openedWindows.Pop();
    }

    public void ShowLoader()
    {
        loader.Show();
    }

    public void CloseLoader()
    {
        loader.Close(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Back priority: during a round it exits to the menu, while paused it does nothing, with
        // no open windows it asks to quit, and otherwise it closes the top window.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Pause"))
        {
            if (GameManager.CurrentGameState == GameManager.GameState.PLAYING)
            {
                GameManager.Instance.ExitGame();
                return;
            }

            if (GameManager.CurrentGameState == GameManager.GameState.PAUSED)
                return;

            if (openedWindows.Count <= 0)
            {
                ShowCloseWindow();
                return;
            }

            // Destroyed windows left on the stack compare equal to null in Unity, so they are
            // popped until a live one is found or the stack is empty.
            while (openedWindows.Count > 0)
            {
                Window window = openedWindows.Peek();
                if (window != null)
                {
                    window.Close(true);

                    // Closing the last open window returns to the main window.
                    if (openedWindows.Count == 0)
                        GameManager.Instance.ShowMainWindow();

                    break;
                }
                DetachWindow();
            }
        }
    }

    public void ExitApp()
    {
        Debug.Log("close app - manager");
        Application.Quit();
    }

    /// <summary>
    /// Without a confirm window the app quits at once.
    /// </summary>
    void ShowCloseWindow()
    {
        if (closeWindow != null)
            closeWindow.Show();
        else
            ExitApp();
    }

    public void ShowRateWindow()
    {
        if (rateWindow != null)
            rateWindow.Show();
    }

    /// <summary>
    /// closeOther closes every other registered window first. The type must be in the dictionary,
    /// or the lookup throws.
    /// </summary>
    public void OpenWindow(WindowType type, bool closeOther = false)
    {
        if (closeOther)
        {
            foreach (WindowType item in windows.Keys)
            {
                if (item != type)
                    windows[item].Close(false);
            }
        }

        windows[type].Show();
    }

    public void CloseWindow(WindowType type)
    {
        windows[type].Close(false);
    }

    public void CloseAll()
    {
        foreach (Window item in windows.Values)
        {
            item.Close(false);
        }
    }
}
