// Stand-in for the Unity player: loads the first scene, steps frames and takes typed lines from standard input.
//   tap X Y      touch the screen at pixel (X, Y) (1080x1920, origin bottom left) for one frame
//   click PATH   press the active Button (or Toggle) whose object path is PATH, e.g. Canvas/MenuPanel/CloseBtn;
//                PATH#N presses the N-th of several at the same path
//   type PATH T  put the text T in the active input field whose object path is PATH, as the player types it
//   wait S       let S seconds of game time pass
//   show         print the texts on screen (active text components), with their object paths
//   buttons      print the paths of the active buttons
//   quit         send OnApplicationPause(true) and OnApplicationQuit (the game saves, locally and to the server),
//                then exit (also at the end of input)
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        string firstScene = args.Length > 0 ? args[0] : "Loader";
        SceneManager.LoadScene(firstScene);
        EngineLoop.Run(0.5f, FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null && !Application.QuitRequested)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "tap":
                    string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Tap(new Vector3(Parse(xy[0]), Parse(xy[1]), 0f));
                    break;
                case "click":
                    Console.WriteLine(Click(rest) ? "clicked " + rest : "no active button at " + rest);
                    EngineLoop.Run(FrameTime * 2, FrameTime);
                    break;
                case "type":
                    string[] pathText = rest.Split(' ', 2);
                    TMPro.TMP_InputField field = Array.Find(Object.FindObjectsOfType<TMPro.TMP_InputField>(), f => PathOf(f.transform) == pathText[0]);
                    if (field != null)
                    {
                        field.text = pathText.Length > 1 ? pathText[1] : string.Empty;
                    }
                    Console.WriteLine(field != null ? "typed into " + pathText[0] : "no active input field at " + pathText[0]);
                    break;
                case "wait":
                    EngineLoop.Run(Parse(rest), FrameTime);
                    break;
                case "show":
                    foreach (string text in ShownTexts())
                    {
                        Console.WriteLine(text);
                    }
                    break;
                case "buttons":
                    foreach (UnityEngine.UI.Selectable button in Object.FindObjectsOfType<UnityEngine.UI.Selectable>())
                    {
                        Console.WriteLine(PathOf(button.transform) + (button.interactable ? string.Empty : " (not interactable)"));
                    }
                    break;
                case "quit":
                    Quit();
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            Console.Out.Flush();
        }
        Quit();
        return 0;
    }

    static float Parse(string number)
    {
        return float.Parse(number, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Touches the display pixel (1080x1920); as a phone does, the game reads it in pixels of its rendering
    /// size (Screen.width/height, which Screen.SetResolution may lower).
    /// </summary>
    public static void Tap(Vector3 screenPoint)
    {
        Resolution display = Screen.currentResolution;
        screenPoint = new Vector3(screenPoint.x * Screen.width / display.width, screenPoint.y * Screen.height / display.height, 0f);
        Input.SetPointer(screenPoint, true);
        EngineLoop.Step(FrameTime);
        Input.SetPointer(screenPoint, false);
        EngineLoop.Step(FrameTime);
    }

    /// <summary>
    /// Presses the active, interactable button or toggle at the path; "PATH#N" takes the N-th of several
    /// at the same path (rows copied from one prefab), counted from 1 in the order `buttons` lists them.
    /// </summary>
    public static bool Click(string path)
    {
        int index = 1;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index))
        {
            path = path.Substring(0, hash);
        }
        foreach (UnityEngine.UI.Selectable selectable in Object.FindObjectsOfType<UnityEngine.UI.Selectable>())
        {
            if (PathOf(selectable.transform) != path || !selectable.interactable || --index > 0)
            {
                continue;
            }
            return selectable.Click();
        }
        return false;
    }

    public static List<string> ShownTexts()
    {
        List<string> texts = new List<string>();
        foreach (TMPro.TMP_Text text in Object.FindObjectsOfType<TMPro.TMP_Text>())
        {
            if (text.enabled && !string.IsNullOrEmpty(text.text))
            {
                texts.Add(PathOf(text.transform) + ": " + text.text);
            }
        }
        texts.Sort(StringComparer.Ordinal);
        return texts;
    }

    public static string PathOf(Transform transform)
    {
        string path = transform.name;
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            path = parent.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// As a phone does: the app goes to the background, then is closed. After each message a few seconds of
    /// frames let the game's pending work finish (its cloud save waits two seconds before it is sent).
    /// </summary>
    static void Quit()
    {
        EngineLoop.SendApplicationPause(true);
        EngineLoop.Run(3f, FrameTime);
        EngineLoop.SendApplicationQuit();
        EngineLoop.Run(3f, FrameTime);
    }
}
