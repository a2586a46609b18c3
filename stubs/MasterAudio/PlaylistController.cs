// Stand-in for the DarkTonic MasterAudio PlaylistController (plain: playlist state and volume, logged;
// members the game calls).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        public enum PlaylistStates
        {
            NotInScene,
            Stopped,
            Playing,
            Paused,
            Crossfading
        }

        /// <summary>Playlist started in Start when set (the scene's setting).</summary>
        public string startPlaylistName = "";
        public float playlistVolume = 1f;

        private PlaylistStates playlistState = PlaylistStates.Stopped;

        public PlaylistStates PlaylistState
        {
            get { return playlistState; }
        }

        private void Start()
        {
            if (!string.IsNullOrEmpty(startPlaylistName) && playlistState != PlaylistStates.Playing)
            {
                StartPlaylist(startPlaylistName);
            }
        }

        public void StartPlaylist(string playlistName)
        {
            // No clip plays here. MasterAudio's controller starts playing the playlist's songs.
            playlistState = PlaylistStates.Playing;
            Debug.Log("[audio] StartPlaylist " + playlistName + (MasterAudio.PlaylistsMuted ? " (muted)" : ""));
        }

        public void ChangePlaylist(string playlistName, bool playFirstClip = true)
        {
            if (playFirstClip)
            {
                playlistState = PlaylistStates.Playing;
            }
            Debug.Log("[audio] ChangePlaylist " + playlistName + (MasterAudio.PlaylistsMuted ? " (muted)" : ""));
        }

        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            // Takes the target volume at once. MasterAudio fades over fadeTime.
            playlistVolume = targetVolume;
            Debug.Log("[audio] playlist volume " + targetVolume.ToString("0.##") + " over " + fadeTime + " s");
        }
    }
}
