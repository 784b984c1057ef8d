/// <summary>
/// Special technology levels.
/// </summary>
public static class TechnologyLevel
{
    /// <summary>
    /// MaxTechnologyLevel meaning "no cap"; Technology treats any max of zero or less as uncapped,
    /// and zero is also what an unset config field holds.
    /// </summary>
    public const int INFINITE = 0;
}
