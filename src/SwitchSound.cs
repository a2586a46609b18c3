/*
 * Mutes or unmutes the MasterAudio mixer, saves the choice in PlayerPrefs under soundEnabled, and
 * shows disabledImage while muted. Start restores the saved choice.
 */
using UnityEngine;
using UnityEngine.UI;
public class SwitchSound : MonoBehaviour
{

    [SerializeField]
    private Image disabledImage;
    private bool isEnabled = true;

    public void SwitchState()
    {
        if (isEnabled)
            DisableSound();
        else
            EnableSound();
    }
    private void EnableSound()
    {
        DarkTonic.MasterAudio.MasterAudio.MixerMuted = false;
        PlayerPrefs.SetInt("soundEnabled", 1);
        disabledImage.enabled = false;
        isEnabled = true;
    }
    private void DisableSound()
    {
        DarkTonic.MasterAudio.MasterAudio.MixerMuted = true;
        PlayerPrefs.SetInt("soundEnabled", 0);
        disabledImage.enabled = true;
        isEnabled = false;
    }
    public void Init()
    {
        // A missing key reads as 1, so sound starts unmuted on the first run.
        if (PlayerPrefs.GetInt("soundEnabled", 1) == 1)
            EnableSound();
        else
            DisableSound();

    }

    private void Start()
    {
        Init();
    }
}
