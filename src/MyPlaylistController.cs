/*
 * Fades the music playlist and the modeSounds bus against each other as games start and finish.
 * When a game starts, music rises to full and modeSounds is silenced. When a game ends, and at
 * Start, music drops to 0.6 and modeSounds comes back. It also switches playlists and replaces
 * mode sounds, and is reached through a static instance.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class MyPlaylistController : MonoBehaviour
{
    private static MyPlaylistController instance;

    public static MyPlaylistController Instance => instance;

    [SerializeField] private PlaylistController playlistController = default;

    #region MonoBehaviour
    private void Awake()
    {
        instance = this;
        GameManager.OnGameStarted += VolumeUpOnPlay;
        GameManager.OnGameFinished += VolumeDownOnGameEnd;
    }

    private void Start()
    {
        // Start applies the between-games levels so the scene opens in that state.
        VolumeDownOnGameEnd();
    }

    private void OnDestroy()
    {
        instance = null;
        GameManager.OnGameStarted -= VolumeUpOnPlay;
        GameManager.OnGameFinished -= VolumeDownOnGameEnd;
    }
    #endregion
    private void VolumeUpOnPlay()
    {
        playlistController.FadeToVolume(1f, 1f);
        MasterAudio.FadeBusToVolume("modeSounds", 0, 0.5f);
    }

    private void VolumeDownOnGameEnd()
    {
        playlistController.FadeToVolume(.6f, 1f);
        MasterAudio.FadeBusToVolume("modeSounds", 1, 0.5f);
    }

    public void CrossFadeToPlaylist(string playlist)
    {
        // A playlist that is already playing crossfades into the new one; otherwise the new
        // playlist is started fresh.
        if (playlistController.PlaylistState == PlaylistController.PlaylistStates.Playing)
        {
            playlistController.ChangePlaylist(playlist, true);
        }
        else
        {
            playlistController.StartPlaylist(playlist);
        }
    }

    public void SwitchModeSounds(string sound)
    {
        // Stops whatever is playing on the modeSounds bus before starting the given sound.
        MasterAudio.StopBus("modeSounds");
        MasterAudio.PlaySound(sound);
    }
}
