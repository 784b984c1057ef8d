/*
 * Serializable data holder recording, for one distance, how many enemies were killed and the time
 * needed to kill them.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyTimeInfo
{
    public int Distance;
    public int EnemiesKilled;
    public double TimeRequiredToKill;

    public EnemyTimeInfo(int dist, int enemiesKilled, double time)
    {
        Distance = dist;
        EnemiesKilled = enemiesKilled;
        TimeRequiredToKill = time;
    }
}
