/*
 * Mutes or unmutes MasterAudio playlists, saves the choice in PlayerPrefs under musicEnabled, and
 * shows disabledImage while muted. Start restores the saved choice.
 */
using UnityEngine;
using UnityEngine.UI;
public class SwitchMusic : MonoBehaviour
{

    [SerializeField]
    private Image disabledImage;
    private bool isEnabled = true;

    public void SwitchState()
    {
        if (isEnabled)
            DisableMusic();
        else
            EnableMusic();
    }
    private void EnableMusic()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaylistsMuted = false;
        PlayerPrefs.SetInt("musicEnabled", 1);
        disabledImage.enabled = false;
        isEnabled = true;
    }
    private void DisableMusic()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaylistsMuted = true;
        PlayerPrefs.SetInt("musicEnabled", 0);
        disabledImage.enabled = true;
        isEnabled = false;
    }
    public void Init()
    {
        // A missing key reads as 1, so music starts unmuted on the first run.
        if (PlayerPrefs.GetInt("musicEnabled", 1) == 1)
            EnableMusic();
        else
            DisableMusic();

    }

    private void Start()
    {
        Init();
    }
}
