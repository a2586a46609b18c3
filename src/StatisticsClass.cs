/*
 * Serializable class with no members, holding no data of its own.
 */
using System;

[Serializable]
public class StatisticsClass
{
}
