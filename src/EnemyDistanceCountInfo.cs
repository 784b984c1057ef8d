/*
 * Serializable data holder pairing a level and a distance with a count, all set through its
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyDistanceCountInfo
{
    public int Level;
    public int Distance;
    public int Count;

    public EnemyDistanceCountInfo(int level, int dist, int count)
    {
        Level = level;
        Distance = dist;
        Count = count;
    }
}
