/*
 * On Awake, registers itself as the static instance, keeps the screen awake, caps the frame rate
 * at 60 and initialises the music and sound switches.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    private static Settings instance;
    [SerializeField] SwitchSound switchSound;
    [SerializeField] SwitchMusic switchMusic;
    [SerializeField] LanguageView languageCycle;

    public static Settings Instance
    {
        get { return instance; }
    }

    public SwitchSound SwitchSound
    {
        get { return switchSound; }
    }

    public SwitchMusic SwitchMusic
    {
        get { return switchMusic; }
    }

    public static LanguageView LanguageCycle
    {
        // Reads through the static instance, so it works only after a Settings object has woken
        // and before it is destroyed.
        get { return instance.languageCycle; }
    }

    void Awake()
    {
        instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        switchMusic.Init();
        switchSound.Init();
    }

    void OnEnable()
    {
    }


    void OnDestroy()
    {
        instance = null;
    }
}
