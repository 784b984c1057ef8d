/*
 * Controls music and sound effect volume through AudioController categories, and keeps the music
 * and sound on/off settings in ObscuredPrefs. Init captures the BGM and SFX category volumes as
 * defaults, reads the settings, starts the intro music and applies the settings. SetMusic and
 * SetSFX then switch each category between 0 and its default. Dock ducking lowers SFX and detaches
 * the UI category from it, ResetVolume undoes both, and MuteBGM and UnMuteBGM store the music
 * level and fade back to it. The toggles flip a setting, report it to analytics and apply it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Random = UnityEngine.Random;

public class AudioManager : Singleton<AudioManager>, ISaveable
{
    /// <summary>
    /// Category volumes read in Init. Both stay 0 until Init runs, so SetMusic or SetSFX called
    /// earlier would set the categories to 0.
    /// </summary>
    float defaultMusicVolume;
    float defaultSFXVolume;
    /// <summary>
    /// currentBGMVolume is the level MuteBGM saved. currentSFXVolume is the SFX level for the
    /// current setting, either 0 or the default, and is the target of SFX fades.
    /// </summary>
    float currentBGMVolume, currentSFXVolume;
    public bool isMusicOn = true;
    public bool isSFXOn = true;
    public void Init()
    {
        // Read before SetMusic and SetSFX change the category volumes, so these are the volumes
        // configured in AudioController.
        defaultMusicVolume = AudioController.GetCategory("BGM").Volume;
        defaultSFXVolume = AudioController.GetCategory("SFX").Volume;

        // Both settings default to true when nothing is saved.
        isMusicOn = ObscuredPrefs.GetBool("PlayMusic", true);
        isSFXOn = ObscuredPrefs.GetBool("PlaySfx", true);
        PlayBGM(AudioConstants.BGM_INTRO);
        SetMusic();
        SetSFX();
    }
    /// <summary>
    /// Writes only the two on/off settings; volumes are not stored, since they follow from the
    /// settings and the defaults.
    /// </summary>
    public void Save()
    {
        ObscuredPrefs.SetBool("PlayMusic", isMusicOn);
        ObscuredPrefs.SetBool("PlaySfx", isSFXOn);
    }
    /// <summary>
    /// Reapplies the settings already held in the fields; nothing is read from ObscuredPrefs.
    /// </summary>
    public void Load()
    {
        SetMusic();
        SetSFX();
    }
    void SetMusic()
    {
        if (!isMusicOn)
        {
            AudioController.GetCategory("BGM").Volume = 0;
        }
        else
        {
            AudioController.GetCategory("BGM").Volume = defaultMusicVolume;
        }
    }
    void SetSFX()
    {
        if (!isSFXOn)
        {
            AudioController.GetCategory("SFX").Volume = 0;
            currentSFXVolume = 0;
        }
        else
        {
            AudioController.GetCategory("SFX").Volume = defaultSFXVolume;
            currentSFXVolume = defaultSFXVolume;
        }
    }
    public void PlayBGM(string audioName)
    {
        // Skips when the item is already playing, so asking for the current track does not restart
        // it.
        if (!AudioController.IsPlaying(audioName))
        {
            AudioController.PlayMusic(audioName, 1);
        }
    }
    public void PlayPlaylist(string audioName)
    {
        // Checks whether any playlist is playing, not just this one, so a different playlist name
        // is ignored while one plays.
        if (!AudioController.IsPlaylistPlaying())
        {
            AudioController.PlayMusicPlaylist(audioName);
        }
    }
    public void PlaySFX(string audioName)
    {
        AudioController.Play(audioName);
    }
    public void PlaySFX(string audioName, float delay)
    {
        // Plays at the item's configured volume after the given delay.
        AudioController.Play(audioName, AudioController.GetAudioItem(audioName).Volume, delay, 0);
    }
    public void StopClip(string audioName)
    {
        AudioController.Stop(audioName);
    }
    /// <summary>
    /// fadeOutTime defaults to 0, which stops the category at once.
    /// </summary>
    public void StopCategory(string category, float fadeOutTime = 0)
    {
        AudioController.StopCategory(category, fadeOutTime);
    }
    /// <summary>
    /// Saves the BGM volume before zeroing it, so UnMuteBGM has a level to fade back to.
    /// </summary>
    public void MuteBGM()
    {
        currentBGMVolume = AudioController.GetCategory("BGM").Volume;
        AudioController.GetCategory("BGM").Volume = 0;
    }
    
    public void UnMuteBGM()
    {
        var startVolume = AudioController.GetCategory("BGM").Volume;
        // Fades back over 5 seconds from whatever the volume is now; music turned off meanwhile
        // stays silent.
        DOVirtual.Float(startVolume, currentBGMVolume, 5, f =>
        {
            AudioController.GetCategory("BGM").Volume = isMusicOn ? f : 0;
        });
    }
    public void SetToDockOpenVolume()
    {
        // Detaching UI from SFX keeps button sounds at full level while SFX ducks to 20%, e.g. 0.8
        // to 0.16 over 0.4 seconds.
        // The target comes from currentSFXVolume, the level SetSFX gives for the sound setting, not
        // from the volume now, which a restore fade still running has only partly raised.
        AudioController.GetCategory("UI").parentCategory = null;
        var startVolume = AudioController.GetCategory("SFX").Volume;
        DOVirtual.Float(startVolume, currentSFXVolume * 0.2f, 0.4f, f =>
        {
            AudioController.GetCategory("SFX").Volume = f;
        });
    }
    /// <summary>
    /// Fades SFX back to currentSFXVolume over 0.4 seconds. UI is reattached to SFX only when the
    /// fade completes, so until then UI sounds keep their detached level.
    /// </summary>
    public void ResetVolume()
    {
        var startVolume = AudioController.GetCategory("SFX").Volume;
        DOVirtual.Float(startVolume, currentSFXVolume, 0.4f, f =>
        {
            AudioController.GetCategory("SFX").Volume = f;
        }).OnComplete(() =>
       {
           AudioController.GetCategory("UI").parentCategory = AudioController.GetCategory("SFX");
       });
    }

    /// <summary>
    /// Clips are unloaded first, while GetCategory can still find the category.
    /// </summary>
    public void UnloadCategory(string category)
    {
        AudioController.GetCategory(category).UnloadAllAudioClips();
        AudioController.RemoveCategory(category);
    }

    /// <summary>
    /// Stops any playback of the item before its clip is unloaded and the item removed.
    /// </summary>
    public void UnloadAudio(string clipName)
    {
        AudioController.Stop(clipName);
        AudioController.GetAudioItem(clipName).UnloadAudioClip();
        AudioController.RemoveAudioItem(clipName);
    }

    /// <summary>
    /// Flips the setting, reports the new state as a UIEvent design event, then applies it. The
    /// change is stored only when Save runs.
    /// </summary>
    public void ToggleSFX()
    {
        isSFXOn = !isSFXOn;
        if (isSFXOn)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:SFXToggledOn", null);
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:SFXToggledOff", null);
        }
        SetSFX();
    }
    /// <summary>
    /// Same sequence as ToggleSFX for music. Turning music back on restores the BGM default volume
    /// at once, not by fade.
    /// </summary>
    public void ToggleMusic()
    {
        isMusicOn = !isMusicOn;
        if (isMusicOn)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:MusicToggledOn", null);
        }
        else
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("UIEvent:MusicToggledOff", null);
        }
        SetMusic();
    }
}
/// <summary>
/// Names of audio items and playlists passed as strings to AudioManager and AudioController. Each
/// lookup is by exact name, spaces included.
/// </summary>
public static class AudioConstants
{
    public static string BGM_INTRO = "INTRO_BGM";
    public static string BGM_MAIN = "Default_BGM";
    public static string BGM_MAIN_2 = "Default_BGM_2";
    public static string BGM_BOSS = "Boss_BGM";
    public static string SFX_PROJECTILE_PLAYER = "Projectile_Player";
    public static string SFX_PROJECTILE_PLAYER_DUAL = "Projectile_Player_Dual";
    public static string SFX_PROJECTILE_ARCANE = "Projectile_Arcane";
    public static string SFX_PROJECTILE_VOID = "Projectile_Void";
    public static string SFX_PROJECTILE_INFERNAL = "Projectile_Infernal";
    public static string SFX_PROJECTILE_ANTIMATTER = "Projectile_Antimatter";
    public static string SFX_IMPACT_PLAYER = "Impact_Player";
    public static string SFX_IMPACT_PLAYER_DUAL = "Impact_Player_Dual";
    public static string SFX_IMPACT_VOID = "Impact_Void";
    public static string SFX_IMPACT_INFERNAL = "Impact_Infernal";
    public static string SFX_IMPACT_ARCANE = "Impact_Arcane";
    public static string SFX_EXPLOSION = "Explosion";
    public static string SFX_WARPDRIVE = "Warp Drive";
    public static string SFX_ENEMY = "Enemy Entry";
    public static string SFX_MINIBOSS = "Mini Boss Entry";
    public static string SFX_MEGABOSS = "Mega Boss Entry";
    public static string SFX_MEGABOSS_SCAN = "Mega Boss Scan";
    public static string SFX_DAILYBOSS = "Daily Boss Entry";
    public static string SFX_BOSS_USED_ABILITY = "Boss Ability";
    public static string SFX_BOSS_FLED = "Boss Fled";
    public static string SFX_GOLD = "Gold Credit";
    public static string SFX_CRYSTALS = "Crystal Credit";
    public static string SFX_DATA = "Data Credit";
    public static string SFX_RESEARCH = "Research Cinematics";
    public static string SFX_SECTORCLEAR = "Sector Clear";
    public static string SFX_JEEVES_ENTRY = "Jeeves Entry";
    public static string SFX_PLAYER_SHIP_ENTRY = "Player Ship Entry";
    public static string SFX_FLEET_SHIP_ENTRY = "Fleet Ship Entry";
    public static string SFX_CINEMATIC_ENTRY = "Cinematic Entry";
    public static string SFX_CINEMATIC_EXIT = "Cinematic Exit";
    public static string SFX_BOSS_THRUSTERS = "Boss Thrusters";
    public static string SFX_QTE_TAP = "Comet Tap";
    public static string SFX_QTE_SPAWN = "QTE Spawn";
    public static string SFX_ABILITY_LAZER = "Ability_Lazer"; 
    public static string SFX_ABILITY_SALVO = "Ability_Salvo";
    public static string SFX_ABILITY_OVERDRIVE = "Ability_OverDrive";
    public static string SFX_ABILITY_DISRUPTOR = "Ability_Disruptor";
    public static string SFX_ABILITY_NOVA_1 = "Ability_Nova_1";
    public static string SFX_ABILITY_NOVA_2 = "Ability_Nova_2";
    public static string SFX_ABILITY_NOVA_3 = "Ability_Nova_3";
    public static string SFX_ABILITY_NOVA_EXPLOSION = "Ability_Nova_Explosion";
    public static string SFX_ABILITY_BOSS_EMP = "Ability Boss EMP";
    public static string SFX_PAYLOAD_AUTOTAPPER = "Payload_AutoTapper";
    public static string SFX_PAYLOAD_GOLD = "Payload_GoldShipment";
    public static string SFX_PAYLOAD_SKULL = "Payload_Skull";
    public static string SFX_PAYLOAD_BEAM = "Payload_Beam";
    public static string SFX_PAYLOAD_RESET = "Payload_Reset";
    public static string UI_BUTTON = "Button_Default";
    public static string UI_BUTTON_UNLOCK = "Button_Unlock";
    public static string UI_BUTTON_UPGRADE = "Button_Upgrade";
    public static string UI_UPGRADE = "Transformation";

    /// <summary>
    /// UI open and close sounds come in pairs named for the screen they belong to.
    /// </summary>
    public static string UI_SETTINGS_OPEN = "Open Settings";
    public static string UI_SETTINGS_CLOSE = "Close Settings";
    public static string UI_MENU_OPEN = "Open Menu";
    public static string UI_MENU_CLOSE = "Close Menu";
    public static string UI_HELP_OPEN = "Open Help";
    public static string UI_HELP_CLOSE = "Close Help";
    public static string UI_STATS_OPEN = "Open Stats";
    public static string UI_STATS_CLOSE = "Close Stats";
    public static string UI_ACH_OPEN = "Open Ach";
    public static string UI_ACH_CLOSE = "Close Ach";
    public static string UI_DOCK_OPEN = "Open Dock";
    public static string UI_DOCK_CLOSE = "Close Dock";
    public static string UI_TAB_SHIP = "Ship Tab";
    public static string UI_TAB_FLEET = "Fleet Tab";
    public static string UI_TAB_TECH = "Tech Tab";
    public static string UI_TAB_SHOP = "Shop Tab";
    public static string UI_TECH_OPEN = "Open Tech";
    public static string UI_TECH_CLOSE = "Close Tech";
    public static string UI_FLEET_OPEN = "Open Fleet";
    public static string UI_FLEET_CLOSE = "Close Fleet";
    public static string UI_MODULES_OPEN = "Open Modules";
    public static string UI_MODULES_CLOSE = "Close Modules";
    public static string UI_VOUCHER_OPEN = "Open Voucher";
    public static string UI_VOUCHER_CLOSE = "Close Voucher";
    public static string UI_RESEARCH_UNLOCKED = "Research Unlocked";
    public static string UI_RESEARCH_LVL_UP = "Research Level Up";
    public static string UI_SET_COMPLETE = "Set Complete";
    public static string UI_ABILITY_LVL_UP = "Ability Level Up";
    public static string UI_IDLEGOLD_COLLECT = "Idle Gold Collect";
    public static string UI_GOLDBOOST_CLOSE = "Close GoldBoost";
    public static string UI_GOLDBOOST_ACTIVATE = "Activate GoldBoost";
    /// <summary>
    /// Comic page sounds numbered 1 to 6, plus a tap sound.
    /// </summary>
    public static string COMIC_1 = "Comic_1";
    public static string COMIC_2 = "Comic_2";
    public static string COMIC_3 = "Comic_3";
    public static string COMIC_4 = "Comic_4";
    public static string COMIC_5 = "Comic_5";
    public static string COMIC_6 = "Comic_6";
    public static string COMIC_TAP = "Comic_Tap";
}
