/*
 * An empty singleton with a protected constructor, holding no state or behaviour of its own.
 */
using UnityEngine;

public class SectorManager : Singleton<SectorManager>
{
    protected SectorManager() { }
}
