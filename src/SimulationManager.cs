using UnityEngine;

/// <summary>
/// Marks a simulated run, e.g. a balancing test, in which analytics and cloud saves stay off. Off
/// in normal play.
/// </summary>
public class SimulationManager : Singleton<SimulationManager>
{
    public bool IsSimulated;
}
