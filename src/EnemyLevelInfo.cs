/*
 * Derives enemy progression from CurrentLevel on every read, using the area size from the game
 * variables; ProcessLevels is empty, so nothing is cached and a level change is seen at once.
 */
using UnityEngine;

[System.Serializable]
public class EnemyLevelInfo : LevelInfo
{
    public int SectorLevel
    {
        get
        {
            // Counts whole blocks of five areas, adds the base sector, wraps by MaxSectors and
            // makes the result one-based; with area size 10, base 0 and 3 sectors, level 51 gives
            // 50/50=1, 1%3=1, result 2.
            var output = (CurrentLevel - 1) / (5 * Singleton<GameManager>.Instance.GameVariables.GetAreaSize()) + Singleton<AnalyticsHandler>.Instance.BaseSectorLevel;
            output %= Singleton<GameManager>.Instance.MaxSectors;
            output++;
            return output;
        }
    }
        

    /// <summary>
    /// Zero-based: with area size 10, levels 1 to 10 give 0 and level 11 gives 1.
    /// </summary>
    public int AreaLevel => (CurrentLevel - 1) / Singleton<GameManager>.Instance.GameVariables.GetAreaSize();

    public int BossIndex
    {
        get
        {
            // Finds which area of the five-area block this level ends; with area size 10, levels
            // 10, 20, 30 and 40 give 0, 1, 2 and 3, and level 50 leaves a remainder of 0, which
            // maps to 4.
            int output = CurrentLevel % (5 * Singleton<GameManager>.Instance.GameVariables.GetAreaSize());
            output /= Singleton<GameManager>.Instance.GameVariables.GetAreaSize();
            return output <= 0 ? 4 : output - 1;
        }
    }

    public int BossScaleIndex
    {
        get
        {
            int output = CurrentLevel % (5 * Singleton<GameManager>.Instance.GameVariables.GetAreaSize());
            output /= Singleton<GameManager>.Instance.GameVariables.GetAreaSize();
            return output <= 0 ? 4 : output - 1;
        }
    }
        

    public bool IsBoss()
    {
        // True on every area-size-th level, for example levels 10, 20 and 30 with area size 10;
        // IsMegaBoss only on every fifteenth such level.
        return CurrentLevel % Singleton<GameManager>.Instance.GameVariables.GetAreaSize() == 0;
    }

    public bool IsMegaBoss() => CurrentLevel % (15 * Singleton<GameManager>.Instance.GameVariables.GetAreaSize()) == 0;

    public override void ProcessLevels()
    {
    }
}
