/*
 * Inspector-editable NPC description: name, fleet ship, portrait, fleet name and colour.
 */
using System;
using UnityEngine;

[Serializable]
public class NPC
{
    public string Name;
    public FleetShip Ship;
    public Sprite Portrait;
    public string FleetName;
    public Color NpcColor;
}
