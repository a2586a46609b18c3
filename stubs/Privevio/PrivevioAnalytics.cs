// Stand-in for the publisher's analytics wrapper (plain: logs and keeps the events sent; members the game calls).
using System.Collections.Generic;
using UnityEngine;

public static class PrivevioAnalytics
{
    /// <summary>Every event sent, in order (host and tests read it).</summary>
    public static readonly List<string> Sent = new List<string>();

    private static void Send(string evt)
    {
        Sent.Add(evt);
        Debug.Log("[analytics] " + evt);
    }

    public static void SendAchievement(PrivevioAchievementsIDs id)
    {
        Send("achievement " + id);
    }

    public static void SendGameoverQuitToMenu()
    {
        Send("gameover quit_to_menu");
    }

    public static void SendGameoverContinue()
    {
        Send("gameover continue");
    }

    public static void SendGameoverRestarted()
    {
        Send("gameover restarted");
    }

    public static void SendSelect(string item)
    {
        Send("select " + item);
    }

    public static void SendBought(string category, string item)
    {
        Send("bought " + category + " " + item);
    }
}
