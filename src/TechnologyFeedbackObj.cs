/// <summary>
/// A technology unlocked: shown the same way as a new fleet ship (icon and name in its colour pop
/// in, hold, then fade). Only one shows at a time; callers wait while isPlaying.
/// </summary>
public class TechnologyFeedbackObj : FleetShipFeedbackObj
{
}
