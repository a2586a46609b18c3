// Stand-in for the publisher's platform wrapper (PrivevioWrapper: sign-in, leaderboards, achievements; plain:
// connects at start, keeps submitted scores and unlocked achievements in memory, logs what is sent).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTING,
    CONNECTED,
    DISCONNECTED
}

public enum PrivevioLeaderboardIDs
{
    Privevio_Leaderboard
}

/// <summary>Achievement ids the quest levels name (None sends nothing).</summary>
public enum PrivevioAchievementsIDs
{
    None,
    Achievement_01, Achievement_02, Achievement_03, Achievement_04, Achievement_05,
    Achievement_06, Achievement_07, Achievement_08, Achievement_09, Achievement_10,
    Achievement_11, Achievement_12, Achievement_13, Achievement_14, Achievement_15,
    Achievement_16, Achievement_17, Achievement_18, Achievement_19, Achievement_20
}

namespace PrivevioWrapper
{
    public static class PrivevioPlatform
    {
        public static readonly PrivevioLeaderboards Leaderboards = new PrivevioLeaderboards();
        public static readonly PrivevioAchievements Achievements = new PrivevioAchievements();

        public static UM_ConnectionState ConnectionState { get; private set; }

        public static event Action OnPlatformConnected;

        /// <summary>
        /// The platform connects on the first frame after its first use (the app's start), again after an engine
        /// reset (a restart of the app); submitted scores and achievements stay, as on the server.
        /// </summary>
        static PrivevioPlatform()
        {
            Engine.OnReset += Restart;
            Restart();
        }

        private static void Restart()
        {
            OnPlatformConnected = null;
            ConnectionState = UM_ConnectionState.CONNECTING;
            Engine.OnFrame -= ConnectOnFrame;
            Engine.OnFrame += ConnectOnFrame;
        }

        private static void ConnectOnFrame()
        {
            Engine.OnFrame -= ConnectOnFrame;
            if (ConnectionState == UM_ConnectionState.CONNECTING)
            {
                Connect();
            }
        }

        /// <summary>Signs in now and raises OnPlatformConnected.</summary>
        public static void Connect()
        {
            ConnectionState = UM_ConnectionState.CONNECTED;
            Debug.Log("[platform] connected");
            if (OnPlatformConnected != null)
            {
                OnPlatformConnected();
            }
        }
    }

    public class PrivevioLeaderboards
    {
        /// <summary>The best score submitted per leaderboard.</summary>
        public readonly Dictionary<PrivevioLeaderboardIDs, long> Scores = new Dictionary<PrivevioLeaderboardIDs, long>();

        public void SubmitLeaderboardScore(PrivevioLeaderboardIDs id, long score)
        {
            long best;
            if (!Scores.TryGetValue(id, out best) || score > best)
            {
                Scores[id] = score;
            }
            Debug.Log("[platform] SubmitLeaderboardScore " + id + " " + score);
        }

        public void ShowLeaderboardsUI()
        {
            Debug.Log("[platform] ShowLeaderboardsUI");
        }
    }

    public class PrivevioAchievements
    {
        public readonly HashSet<PrivevioAchievementsIDs> Unlocked = new HashSet<PrivevioAchievementsIDs>();

        public void UnlockAchievement(PrivevioAchievementsIDs id)
        {
            if (id == PrivevioAchievementsIDs.None)
            {
                return;
            }
            Unlocked.Add(id);
            Debug.Log("[platform] UnlockAchievement " + id);
        }
    }

    /// <summary>A button that needs the signed-in platform: a click signs in when needed, then OnSuccess runs.</summary>
    public class GameCenterButton : MonoBehaviour
    {
        /// <summary>What the button's click calls (the scene wires the UI Button to it).</summary>
        public void OnClick()
        {
            if (PrivevioPlatform.ConnectionState != UM_ConnectionState.CONNECTED)
            {
                PrivevioPlatform.Connect();
            }
            OnSuccess();
        }

        protected virtual void OnSuccess()
        {
        }
    }
}
