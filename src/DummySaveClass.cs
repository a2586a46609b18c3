/*
 * Serializable holder for a current and a high score, both starting at zero.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class DummySaveClass
{
    public int currentScore;
    public int highScore;

    public DummySaveClass()
    {
        currentScore = 0;
        highScore = 0;
    }
}
