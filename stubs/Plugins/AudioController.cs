// Stand-in for the audio toolkit's AudioController (with its AudioCategory and AudioItem): nothing is heard.
// Categories and items are made on first use with volume 1 (as if configured in the scene); one music
// channel (a track or a playlist) is tracked; every request is recorded in AudioController.Requests.
// Sound effects have no length here, so only music counts as playing.
using System.Collections.Generic;

public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioCategory parentCategory;

    public AudioCategory(string name)
    {
        Name = name;
    }

    public void UnloadAllAudioClips()
    {
        AudioController.Requests.Add("UnloadAllAudioClips:" + Name);
    }
}

public class AudioItem
{
    public string Name;
    public float Volume = 1f;

    public AudioItem(string name)
    {
        Name = name;
    }

    public void UnloadAudioClip()
    {
        AudioController.Requests.Add("UnloadAudioClip:" + Name);
    }
}

public static class AudioController
{
    /// <summary>Every request in order, e.g. "Play:Explosion", "PlayMusic:INTRO_BGM", "Stop:Boss_BGM".</summary>
    public static readonly List<string> Requests = new List<string>();

    private static readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
    private static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();

    /// <summary>The music track playing, or null.</summary>
    public static string CurrentMusic { get; private set; }

    /// <summary>The music playlist playing, or null.</summary>
    public static string CurrentPlaylist { get; private set; }

    public static AudioCategory GetCategory(string name)
    {
        AudioCategory category;
        if (!categories.TryGetValue(name, out category))
        {
            category = new AudioCategory(name);
            categories[name] = category;
        }
        return category;
    }

    public static AudioItem GetAudioItem(string name)
    {
        AudioItem item;
        if (!items.TryGetValue(name, out item))
        {
            item = new AudioItem(name);
            items[name] = item;
        }
        return item;
    }

    public static void RemoveCategory(string name)
    {
        Requests.Add("RemoveCategory:" + name);
        categories.Remove(name);
    }

    public static void RemoveAudioItem(string name)
    {
        Requests.Add("RemoveAudioItem:" + name);
        items.Remove(name);
    }

    public static bool IsPlaying(string name)
    {
        return name != null && name == CurrentMusic;
    }

    public static bool IsPlaylistPlaying()
    {
        return CurrentPlaylist != null;
    }

    /// <summary>Starts a music track, replacing the music or playlist playing.</summary>
    public static void PlayMusic(string name, float volume)
    {
        Requests.Add("PlayMusic:" + name);
        CurrentMusic = name;
        CurrentPlaylist = null;
    }

    /// <summary>Starts a music playlist, replacing the music playing.</summary>
    public static void PlayMusicPlaylist(string playlistName)
    {
        Requests.Add("PlayMusicPlaylist:" + playlistName);
        CurrentPlaylist = playlistName;
        CurrentMusic = null;
    }

    public static void Play(string name)
    {
        Requests.Add("Play:" + name);
    }

    public static void Play(string name, float volume, float delay, float startTime)
    {
        Requests.Add("Play:" + name);
    }

    public static void Stop(string name)
    {
        Requests.Add("Stop:" + name);
        if (name == CurrentMusic)
        {
            CurrentMusic = null;
        }
    }

    public static void StopCategory(string categoryName, float fadeOut)
    {
        Requests.Add("StopCategory:" + categoryName);
    }
}
