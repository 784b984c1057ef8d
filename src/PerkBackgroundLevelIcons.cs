using UnityEngine;

/// <summary>
/// Perk background sprites for perk tiers 1 to 4 of one ship class.
/// </summary>
[System.Serializable]
public class PerkBackgroundLevelIcons
{
    public Sprite LevelOne;
    public Sprite LevelTwo;
    public Sprite LevelThree;
    public Sprite LevelFour;
}
