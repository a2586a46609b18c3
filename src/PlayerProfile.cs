/*
 * Serializable record of the player's high score and money, which MoneyManager saves and loads.
 * UploadScoreToLeaderboard submits the high score to the platform leaderboard only while the
 * platform reports a connected state.
 */
using PrivevioWrapper;
using UnityEngine;

[System.Serializable]
public class PlayerProfile
{
    [SerializeField] private int highScore = 0;
    [SerializeField] private int money = 0;
    

    #region Properties
    
    public int HighScore
    {
        get => highScore;
        set => highScore = value;
    }
    
    public int Money
    {
        get => money;
        set => money = value;
    }
    #endregion
    #region External Functions
    public void UploadScoreToLeaderboard()
    {
        if (PrivevioPlatform.ConnectionState == UM_ConnectionState.CONNECTED)
        {
            PrivevioPlatform.Leaderboards.SubmitLeaderboardScore(PrivevioLeaderboardIDs.Privevio_Leaderboard, HighScore);
        }
    }
    #endregion
}
