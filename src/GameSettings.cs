/*
 * Static front end for the audio settings stored in GameData: each setter writes the setting,
 * applies it to Master Audio (and NGUI for effects) and saves, while getters fall back to 0 or
 * false when game data or its settings are missing. Music volume and music mute are independent:
 * volume sets the playlist level and mute calls the playlist mute API. Effects volume and effects
 * mute interact, since mute zeroes the live levels while the stored volume is kept.
 */
using UnityEngine;

public class GameSettings
{
    public static void SetMusicVolume(float volume)
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return;
        }

        GameDataSettings gameSettings = gameData.GetSettings();
        gameSettings.MusicVolume = volume;
        // Applied even while music is muted; muting is handled separately on the playlist.
        MasterAudio.PlaylistMasterVolume = volume;
        gameData.SaveSettings();
    }

    public static float GetMusicVolume()
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return 0;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        if (gameSettings == null)
        {
            return 0;
        }

        return GameData.GetInstance().GetSettings().MusicVolume;
    }

    public static void SetMusicMuted(bool isMuted)
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        if (gameSettings != null)
        {
            gameSettings.IsMusicMuted = isMuted;

            if (isMuted)
            {
                MasterAudio.MutePlaylist();
            }
            else
            {
                MasterAudio.UnmutePlaylist();
            }
            
            gameData.SaveSettings();
        }
    }

    public static bool IsMusicMuted()
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return false;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        // Missing settings read as not muted.
        return gameSettings != null && gameSettings.IsMusicMuted;
    }

    public static void SetSfxVolume(float volume)
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return;
        }

        GameDataSettings gameSettings = gameData.GetSettings();
        gameSettings.SFXVolume = volume;
        // Effects volume drives both Master Audio and NGUI UI sounds, so the two must be set
        // together; while muted they stay at 0 until SetSfxMuted(false) applies the new level.
        if (!gameSettings.IsSfxMuted)
        {
            MasterAudio.MasterVolumeLevel = volume;
            NGUITools.soundVolume = volume;
        }
        gameData.SaveSettings();
    }

    public static float GetSfxVolume()
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return 0;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        if (gameSettings != null)
        {
            return gameSettings.SFXVolume;
        }

        return 0;
    }

    public static void SetSfxMuted(bool isMuted)
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        if (gameSettings == null)
        {
            return;    
        }

        gameSettings.IsSfxMuted = isMuted;
        // The flag is saved before the live levels change, e.g. muting at volume 0.8 drops both
        // systems to 0 while 0.8 stays stored for unmuting.
        gameData.SaveSettings();

        if (isMuted)
        {
            NGUITools.soundVolume = 0f;
            MasterAudio.MasterVolumeLevel = 0f;
        }
        else
        {
            NGUITools.soundVolume = gameSettings.SFXVolume;
            MasterAudio.MasterVolumeLevel = gameSettings.SFXVolume;
        }
    }

    public static bool IsSfxMuted()
    {
        GameData gameData = GameData.GetInstance();

        if (gameData == null)
        {
            return false;
        }

        GameDataSettings gameSettings = gameData.GetSettings();

        return gameSettings != null && GameData.GetInstance().GetSettings().IsSfxMuted;
    }
}
