/*
 * Base for quests that live as MonoBehaviours. SetParams copies a QuestData into the fields and
 * sets the state to Locked. The CurrentState setter is the hub: it runs the hook that matches the
 * new state and then raises OnQuestStateChanged. Subclasses update Amount and call QuestTrigger,
 * which moves the quest to Completed once Amount reaches Target. Completion and ClaimReward
 * advance through the dialogue list via ProceedToNextDialogue, which returns to Active on a
 * quest-style dialogue or sets Removed after the last one. The dialogue index and the state are
 * shared by all these methods, so call order matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public abstract class QuestBase : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    QuestState _currentState = QuestState.None;

    public int ID;
    public QuestState savedState;
    /// <summary>
    /// Progress toward Target. Writes go through Amount so the strip UI refreshes, while
    /// QuestTrigger reads this field directly.
    /// </summary>
    double amount;
    public double Target;
    public QuestTargetType TargetType = QuestTargetType.None;
    public List<QuestDialogue> dialogues;
    /// <summary>
    /// Index into dialogues that currentDialogue reads. ProceedToNextDialogue and GoToQuestDialogue
    /// move it.
    /// </summary>
    int _currentDialogueIndex;
    public int Weight;
    public RewardType rewardType;
    public double reward;
    public bool Completed;
    public string missionTxt;
    public string missionSubTxt;
    public int stars;

    public QuestStrip UIComponent;
    public Sprite questIcon;

    public GoTo OnGoToPressed;

    #region Properties
    public QuestState CurrentState
    {
        get { return _currentState; }
        set
        {
            // Repeated assignments return early, so hooks and the event run only on a real change.
            // For example, setting Active twice starts the quest once.
            if (_currentState == value)
                return;

            _currentState = value;

            // The new state is stored before its hook runs, so hooks that set CurrentState again
            // (such as DiscardQuest setting Removed) run nested inside this call.
            switch (_currentState)
            {
                case QuestState.Locked:
                    Init();
                    break;
                case QuestState.Listening:
                    CheckForActivation();
                    break;
                case QuestState.Ready:
                    break;
                case QuestState.Intro:
                    break;
                case QuestState.Active:
                    StartQuest();
                    break;
                case QuestState.Completed:

                    CloseQuest();
                    break;
                case QuestState.Exit:
                    break;
                case QuestState.Removed:
                    FinishQuest();
                    break;
                case QuestState.Discarded:
                    DiscardQuest();
                    break;
            }

            // This raises the value passed to this call. After a discard, listeners see Removed
            // from the nested call first, then Discarded, even though the stored state is Removed.
            if(OnQuestStateChanged != null)
            OnQuestStateChanged(this, value);
        }
    }

    public double Amount
    {
        get { return amount; }
        set
        {
            amount = value;
            if (UIComponent != null)
                UIComponent.UpdateProgress();
        }
    }

    /// <summary>
    /// Valid only while _currentDialogueIndex lies inside dialogues.
    /// </summary>
    public QuestDialogue currentDialogue { get { return dialogues[_currentDialogueIndex]; } }

    public string objective
    {
        get
        {
            // List.Find returns null when no dialogue matches, so at least one of the four quest
            // layouts must be present.
            return dialogues.Find(d => d.layout == QuestLayoutStyle.QuestWithoutGoTo ||
                                       d.layout == QuestLayoutStyle.QuestWithoutGoToAndProgress ||
                                       d.layout == QuestLayoutStyle.QuestWithoutProgress ||
                                       d.layout == QuestLayoutStyle.QuestWithProgress)
                                       .message;
        }
    }
    #endregion

    private QuestData questData;

    public delegate void QuestStateChanged(QuestBase quest, QuestState state);
    public QuestStateChanged OnQuestStateChanged;

    public delegate void QuestProgressed(QuestBase quest);
    public QuestProgressed OnQuestProgress;

    public delegate void QuestDismissed(QuestBase quest);
    public static QuestDismissed OnQuestDismissed;

    public delegate void QuestActivated(QuestBase quest);
    public static QuestActivated OnQuestActive;

    public delegate void GoTo();

    #region Functions

    public virtual void SetParams(QuestData questData, params object[] customData)
    {
        this.questData = questData;
        dialogues = new List<QuestDialogue>();
        ID = questData.QuestID;
        Target = questData.Target;
        TargetType = questData.TargetType;
        dialogues = questData.dialogues;
        rewardType = questData.rewardType;
        reward = questData.rewardAmount;
        questIcon = questData.questIcon;
        missionTxt = questData.missionTxt;
        missionSubTxt = questData.missionSubTxt;
        stars = questData.stars;
        _currentDialogueIndex = 0;
        // Set last so Init sees every loaded field. If the state is already Locked, the setter
        // returns early and Init does not run again.
        CurrentState = QuestState.Locked;
    }

    public void Reset()
    {
        // Reloads from the stored QuestData with empty custom data. Subclass fields set from
        // custom data keep their old values, and no new GoTo handler is attached.
        SetParams(questData, new object[] { });
    }

    protected virtual void Init()
    {
    }

    protected virtual void CheckForActivation()
    {
    }

    public virtual void QuestTrigger()
    {
        // The check uses >=, so overshooting still counts: with Target 3, an Amount of 4
        // completes. Completed runs CloseQuest before OnQuestProgress is raised, and later calls
        // set Completed again, which the setter ignores.
        if (amount >= Target)
        {
            CurrentState = QuestState.Completed;
        }
        if (OnQuestProgress != null)
            OnQuestProgress(this);
    }

    protected virtual void StartQuest()
    {
        Singleton<SaveHandler>.Instance.SaveData();
        if (OnQuestActive != null)
            OnQuestActive(this);
    }

    protected virtual void CloseQuest()
    {
        // StartCoroutine needs this component's GameObject to be active.
        StartCoroutine(QuestCloser());
    }

    IEnumerator QuestCloser()
    {
        QuestManager.Instance.ShowQuest(ID);
        QuestManager.Instance.jeeves.Glow(4);
        // With no reward the quest goes straight to Exit. Otherwise it stays Completed until
        // ClaimReward sets Exit.
        if (rewardType == RewardType.None)
        {
            CurrentState = QuestState.Exit;
        }
        else
        {
            QuestManager.Instance.jeeves.SetExclaim(true);
            QuestManager.Instance.jeeves.SetAnimation(JeevesState.Rich);
            QuestManager.Instance.feedbackObj.ShowFeedback(questIcon);
        }
        // For the other layouts the next dialogue follows in the same frame.
        if (currentDialogue.layout == QuestLayoutStyle.QuestWithProgress || currentDialogue.layout == QuestLayoutStyle.QuestWithoutGoTo)
        {
            yield return new WaitForSeconds(0.6f);
        }
        // If the next dialogue is quest-style, the state returns to Active and StartQuest runs
        // again, resubscribing the subclass handlers. Past the last dialogue, the state becomes
        // Removed and FinishQuest runs.
        ProceedToNextDialogue();
        Singleton<SaveHandler>.Instance.SaveData();
    }

    protected virtual void FinishQuest()
    {
        Completed = true;
        Singleton<SaveHandler>.Instance.SaveData();

        if (UIComponent != null)
            UIComponent.Dismiss();

        if (OnQuestDismissed != null)
            OnQuestDismissed(this);
    }

    protected virtual void DiscardQuest()
    {
        // Routing through Removed runs FinishQuest's save and dismissal. Subclasses that
        // unsubscribe in both DiscardQuest and FinishQuest remove the handler twice, and C#
        // ignores the second removal.
        CurrentState = QuestState.Removed;
    }

    public virtual void ClaimReward()
    {
        switch (rewardType)
        {
            case RewardType.Gold:
                // Random.Range with int arguments excludes the upper bound, so this picks 10 to
                // 19.
                CoinSpawner.Instance.ExplodeFromCenter(reward, UnityEngine.Random.Range(10, 20));
                break;
            case RewardType.Crystals:
                // The cast truncates, so a reward of 2.7 spawns 2.
                CrystalSpawner.Instance.ExplodeFromPosition((int)reward, Vector3.zero);
                break;
            case RewardType.Credits:
                UIManager.Instance.TechnologyPanel.dataExplosion.StartCoinsParticle((int)reward);
                break;
        }
        // Exit is stored before advancing, so the LastMessage checks below see the exit state.
        CurrentState = QuestState.Exit;
        ProceedToNextDialogue();
    }

    public void ProceedToNextDialogue()
    {
        // Example: with three dialogues at index 1, the index becomes 2, which is still below
        // Count, so dialogue 2 is shown.
        _currentDialogueIndex++;
        if (_currentDialogueIndex < dialogues.Count)
        {
            if (currentDialogue.layout == QuestLayoutStyle.QuestWithProgress ||
                currentDialogue.layout == QuestLayoutStyle.QuestWithoutProgress ||
                currentDialogue.layout == QuestLayoutStyle.QuestWithoutGoTo ||
                currentDialogue.layout == QuestLayoutStyle.QuestWithoutGoToAndProgress)
            {
                CurrentState = QuestState.Active;
            }
            else if (currentDialogue.layout == QuestLayoutStyle.LastMessage ||
                        currentDialogue.layout == QuestLayoutStyle.NoButton)
            {
                //Important! to prevent repetition of last message
                if (dialogues[_currentDialogueIndex - 1].layout == QuestLayoutStyle.LastMessage)
                {
                    if (CurrentState == QuestState.Intro)
                    {
                        // Steps back so currentDialogue stays on the LastMessage entry. Setting
                        // Active then runs StartQuest.
                        _currentDialogueIndex--;
                        CurrentState = QuestState.Active;
                        UIComponent.HideQuest();
                        QuestManager.Instance.HideQuestMessage();
                        QuestManager.Instance.jeeves.SetAnimation(JeevesState.Idle);
                        return;
                    }
                    else if (CurrentState > QuestState.Completed)
                    {
                        return;
                    }
                    else
                    {
                        UIComponent.ShowQuest();
                        QuestManager.Instance.ShowQuestMessage();
                        QuestManager.Instance.ShowQuest(ID);
                    }
                }
            }


            UIComponent.ChangeLayout(currentDialogue.layout);

            if (currentDialogue.jeevesState != JeevesState.Null)
            {
                QuestManager.Instance.jeeves.SetAnimation(currentDialogue.jeevesState);
            }

            QuestManager.Instance.ShowQuestMessage();
        }
        else
        {
            // The index is now past the end. Removed runs FinishQuest, which saves and dismisses
            // the strip.
            CurrentState = QuestState.Removed;
            QuestManager.Instance.jeeves.SetAnimation(JeevesState.Idle);
        }
    }

    public void GoToQuestDialogue()
    {
        // -1 marks "not found". The first quest-style dialogue wins; failing that, the first
        // LastMessage is used. If neither exists, the index stays -1 and currentDialogue must not
        // be read. Example: [Intro, QuestWithProgress, LastMessage] gives index 1.
        _currentDialogueIndex = -1;
        for (int i = 0; i < dialogues.Count; i++)
        {
            if (dialogues[i].layout == QuestLayoutStyle.QuestWithProgress ||
                dialogues[i].layout == QuestLayoutStyle.QuestWithoutProgress ||
                dialogues[i].layout == QuestLayoutStyle.QuestWithoutGoTo ||
                dialogues[i].layout == QuestLayoutStyle.QuestWithoutGoToAndProgress)
            {
                _currentDialogueIndex = i;
                break;
            }
        }
        if (_currentDialogueIndex != -1)
        {
            UIComponent.ChangeLayout(currentDialogue.layout);
        }
        else
        {
            for (int i = 0; i < dialogues.Count; i++)
            {
                if (dialogues[i].layout == QuestLayoutStyle.LastMessage)
                {
                    _currentDialogueIndex = i;
                    break;
                }
            }
            if (_currentDialogueIndex != -1)
            {
                UIComponent.HideQuest();
                QuestManager.Instance.HideQuestMessage();
                QuestManager.Instance.jeeves.SetAnimation(JeevesState.Idle);
            }
        }
    }

    #endregion
}
