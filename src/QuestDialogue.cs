/// <summary>
/// One step of a quest's dialogue: the strip layout, the localization keys of the message and its
/// sub text, and the helper-character animation to play (None/Null keeps the current one).
/// </summary>
[System.Serializable]
public class QuestDialogue
{
    public QuestLayoutStyle layout;
    public string message;
    public string subText;
    public JeevesState jeevesState;
}
