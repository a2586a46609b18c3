// Stand-in for the DarkTonic MasterAudio package (plain: logs the sounds played, bus volumes and stopped buses,
// keeps mute flags; members the game calls).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>Marks a string field that names a sound group.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute
    {
    }

    public static class MasterAudio
    {
        public const string NoGroupName = "[None]";

        private static bool mixerMuted;
        private static bool playlistsMuted;

        /// <summary>Every sound group played, in order (host and tests read it).</summary>
        public static readonly List<string> PlayedSounds = new List<string>();

        static MasterAudio()
        {
            Engine.OnReset += () =>
            {
                mixerMuted = false;
                playlistsMuted = false;
                PlayedSounds.Clear();
            };
        }

        public static bool MixerMuted
        {
            get { return mixerMuted; }
            set
            {
                mixerMuted = value;
                Debug.Log("[audio] MixerMuted " + value);
            }
        }

        public static bool PlaylistsMuted
        {
            get { return playlistsMuted; }
            set
            {
                playlistsMuted = value;
                Debug.Log("[audio] PlaylistsMuted " + value);
            }
        }

        public static void PlaySound(string sType, float volumePercentage = 1f)
        {
            if (string.IsNullOrEmpty(sType) || sType == NoGroupName)
            {
                return;
            }
            PlayedSounds.Add(sType);
            string volume = volumePercentage == 1f ? "" : " volume " + volumePercentage.ToString("0.##");
            Debug.Log("[audio] PlaySound " + sType + volume + (mixerMuted ? " (muted)" : ""));
        }

        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime)
        {
            Debug.Log("[audio] bus " + busName + " volume " + newVolume.ToString("0.##") + " over " + fadeTime + " s");
        }

        public static void StopBus(string busName)
        {
            Debug.Log("[audio] StopBus " + busName);
        }
    }
}

namespace DarkTonic.MasterAudio.Examples
{
    /// <summary>The game imports this namespace but calls nothing in it; this type keeps the namespace present.</summary>
    public static class ExamplesInfo
    {
    }
}
