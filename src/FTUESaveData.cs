/*
 * Tracks tutorial progress with unencrypted values: the current and last completed tutorial
 * states, per-feature finished flags and a separate Jeeves tutorial state.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class FTUESaveData
{
    public FTUEState CurrentFTUEState;
    public FTUEState LastCompletedFTUE;
    public bool IsModuleFTUEFinished;
    public bool IsFleetShipFTUEFinished;
    public bool IsResearchFTUEFinished;
    public bool IsTechFTUEFinshed;
    public JeevesFTUEState CurrentJeevesFTUEState;

    public FTUESaveData()
    {
        this.CurrentFTUEState = FTUEState.StoryStarted;
        // The last completed state starts at ResearchAvailable, while the current state starts at
        // StoryStarted.
        LastCompletedFTUE = FTUEState.ResearchAvailable;
        this.IsModuleFTUEFinished = false;
        this.IsFleetShipFTUEFinished = false;
        this.IsResearchFTUEFinished = false;
        this.IsTechFTUEFinshed = false;
        this.CurrentJeevesFTUEState = JeevesFTUEState.None;
    }
}
