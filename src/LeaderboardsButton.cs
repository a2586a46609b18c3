/*
 * Once the platform check in the base class succeeds, opens the platform leaderboard UI and then
 * runs the base success handling.
 */
using UnityEngine;
using PrivevioWrapper;

public class LeaderboardsButton : GameCenterButton {

    [SerializeField]
    private Window SteamLeaderboardWindow;

    protected override void OnSuccess() {
        PrivevioPlatform.Leaderboards.ShowLeaderboardsUI();
        base.OnSuccess();
    }
}
