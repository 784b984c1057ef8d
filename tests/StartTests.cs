using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: the tests boot the game one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the host does: scene "Loader", the language panel, the quality test, then "Base".
/// </summary>
public class StartTests
{
    const float FrameTime = 1f / 30f;

    [Fact]
    public void FirstStartReachesTheTapTutorialAndTheShipDamagesTheEnemy()
    {
        StringWriter log = CaptureLog();
        Boot(NewDataFolder(), true);

        QuestBase tapQuest = Object.FindObjectOfType<SQ_FTUE_Tap>();
        Assert.NotNull(tapQuest);
        Assert.True(RunUntil(() => tapQuest.CurrentState >= QuestState.Ready && tapQuest.CurrentState <= QuestState.Active, 10f),
            "the tap tutorial did not come up: " + tapQuest.CurrentState);
        Assert.True(tapQuest.Amount < tapQuest.Target);

        TapUntil(() => EnemyShipManager.Instance.EnemyShipObject.HasSpawned && tapQuest.Amount > 0, "tapping did not start the enemies");
        Assert.True(RunUntil(() => EnemyShipManager.Instance.HealthData.CurrentHealth < EnemyShipManager.Instance.HealthData.MaximumHealth, 15f),
            "the enemy took no damage");
        AssertNoErrors(log);
    }

    [Fact]
    public void QuitAndRestartKeepsGoldLevelAndQuestStep()
    {
        StringWriter log = CaptureLog();
        string folder = NewDataFolder();
        Boot(folder, true);
        TapUntil(() => CurrencyManager.Instance.Gold.Hidden > 0d, "no gold earned");
        EngineLoop.Run(2f, FrameTime);

        double gold = CurrencyManager.Instance.Gold.Hidden;
        int distance = EnemyShipManager.Instance.LevelData.CurrentLevel;
        int shipLevel = GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel;
        string quests = QuestStates();
        Quit();
        Assert.Contains("\"Gold\"", PlayFab.LocalServer.GetPlayer().SaveData);

        Boot(folder, false);
        Assert.Equal(gold, (double)CurrencyManager.Instance.Gold.Hidden);
        Assert.Equal(distance, (int)EnemyShipManager.Instance.LevelData.CurrentLevel);
        Assert.Equal(shipLevel, (int)GameManager.Instance.PlayerShipObject.LevelData.CurrentLevel);
        // The quests take up their saved states once the ship has flown in.
        Assert.True(RunUntil(() => GameManager.Instance.PlayerShipObject.HasSpawned, 5f));
        EngineLoop.Run(0.5f, FrameTime);
        Assert.Equal(quests, QuestStates());
        AssertNoErrors(log);
    }

    /// <summary>The log lines of this test, kept to check that nothing went wrong on the way.</summary>
    internal static StringWriter CaptureLog()
    {
        StringWriter log = new StringWriter();
        Debug.Output = log;
        return log;
    }

    /// <summary>
    /// No error on the way, except the one the game itself logs when a new player has no cloud save yet.
    /// </summary>
    internal static void AssertNoErrors(StringWriter log)
    {
        string[] errors = log.ToString().Split('\n')
            .Where(l => (l.StartsWith("ERROR") || l.StartsWith("EXCEPTION")) && !l.StartsWith("ERROR: No Online Data"))
            .ToArray();
        Assert.True(errors.Length == 0, string.Join("\n", errors));
    }

    internal static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// Starts the game afresh as a new process would: everything of a previous run is destroyed,
    /// GAME_DATA_DIR points at the folder, and scene "Loader" loads. A new player picks English on the
    /// language panel; a returning one must not see it. Returns once the game has loaded.
    /// </summary>
    internal static void Boot(string folder, bool newPlayer)
    {
        StartAfresh(folder);
        EngineLoop.Run(0.2f, FrameTime);
        LanguagePanel panel = Object.FindObjectOfType<LanguagePanel>();
        if (newPlayer)
        {
            Assert.NotNull(panel);
            LanguageBtn english = Object.FindObjectsOfType<LanguageBtn>().FirstOrDefault(b => b.langCode == "en");
            Assert.NotNull(english);
            Assert.True(english.GetComponent<UnityEngine.UI.Button>().Click());
            Assert.True(Program.Click("Canvas/LanguagePanel/ConfirmBtn"));
        }
        else
        {
            Assert.Null(panel);
        }
        Assert.True(RunUntil(() => Loaded(), 20f), "the game did not load:\n" + Debug.Output);
    }

    /// <summary>The player quits as a phone closes the app: the game saves, and its cloud save goes out two seconds later.</summary>
    internal static void Quit()
    {
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationQuit();
        EngineLoop.Run(3f, FrameTime);
    }

    /// <summary>The player quits (the game saves) and starts the game again on the same data folder.</summary>
    internal static void Restart(string folder)
    {
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationQuit();
        Boot(folder, false);
    }

    /// <summary>
    /// Ends the game of the previous run and loads the first scene on the given data folder, as a new
    /// process of the host would.
    /// </summary>
    internal static void StartAfresh(string folder)
    {
        // Scripts that reach for a manager while being destroyed make a new one; those go in the next round.
        for (int round = 0; round < 5; round++)
        {
            Transform[] roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray();
            if (roots.Length == 0)
            {
                break;
            }
            foreach (Transform root in roots)
            {
                Object.Destroy(root.gameObject);
            }
            EngineLoop.Step(FrameTime);
        }
        ForgetStaticListeners();
        ForgetPendingWork();
        // The engine's realtimeSinceStartup of a new process starts at zero.
        typeof(Time).GetField("s_Realtime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0d);
        // The audio toolkit of a new process has its categories at their configured volume.
        AudioController.RemoveCategory("BGM");
        AudioController.RemoveCategory("SFX");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);

        SceneManager.LoadScene("Loader");
    }

    /// <summary>
    /// Static events (Language.LanguageChangeEvent, the store plug-in's, BottomPanel's, ...) outlive the
    /// objects of a previous run in this process; a new process starts without listeners.
    /// </summary>
    static void ForgetStaticListeners()
    {
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Concat(typeof(Language).Assembly.GetTypes()))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters)
                {
                    field.SetValue(null, null);
                }
            }
        }
    }

    /// <summary>
    /// Tweens and delayed calls still running, and server answers still on their way, belong to the previous
    /// run; a new process starts without them.
    /// </summary>
    static void ForgetPendingWork()
    {
        foreach (string name in new[] { "DG.Tweening.TweenManager", "StubServices.LaterFrame" })
        {
            foreach (FieldInfo field in typeof(EngineLoop).Assembly.GetType(name).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                MethodInfo clear = field.FieldType.GetMethod("Clear", Type.EmptyTypes);
                if (clear != null)
                {
                    clear.Invoke(field.GetValue(null), null);
                }
            }
        }
    }

    /// <summary>Base stands and its start-up ran (asked without Instance, which would make a GameManager).</summary>
    static bool Loaded()
    {
        GameManager game = Object.FindObjectOfType<GameManager>();
        return SceneManager.GetActiveScene().name == "Base" && game != null && game.HasGameLoaded;
    }

    /// <summary>Runs frames until the condition holds; false if it does not within the seconds.</summary>
    internal static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds; t += FrameTime)
        {
            if (condition())
            {
                return true;
            }
            EngineLoop.Step(FrameTime);
        }
        return condition();
    }

    /// <summary>Taps the middle of the screen, four times a second, until the condition holds.</summary>
    internal static void TapUntil(Func<bool> condition, string failure)
    {
        for (int i = 0; i < 120 && !condition(); i++)
        {
            Program.Tap(new Vector3(540f, 960f, 0f));
            RunUntil(condition, 0.25f);
        }
        Assert.True(condition(), failure);
    }

    static string QuestStates()
    {
        return "current " + QuestManager.Instance.currentQuestID + "; "
            + string.Join(", ", QuestManager.Instance.GetComponents<QuestBase>().Select(q => q.ID + ":" + q.CurrentState + (q.Completed ? " done" : string.Empty)));
    }
}
