/*
 * Serializable pair of flags, starting as not bought and locked.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class Score
{
    public bool bought = false;
    public bool locked = true;
}
