// Stand-in for Dark Tonic's Master Audio: holds the volume and playlist state and records the sounds played and custom events fired; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
	private static MasterAudio s_instance;

	public static readonly List<string> SoundsPlayed = new List<string>();
	public static readonly List<string> CustomEventsFired = new List<string>();

	private static float s_masterVolumeLevel = 1.0f;
	private static float s_playlistMasterVolume = 1.0f;

	public static bool IsPlaylistMuted { get; private set; }
	public static bool IsPlaylistPlaying { get; private set; }
	public static string CurrentPlaylistName { get; private set; }

	static MasterAudio()
	{
		EngineHost.OnReset += delegate
		{
			SoundsPlayed.Clear();
			CustomEventsFired.Clear();
			s_masterVolumeLevel = 1.0f;
			s_playlistMasterVolume = 1.0f;
			IsPlaylistMuted = false;
			IsPlaylistPlaying = false;
			CurrentPlaylistName = null;
		};
	}

	/// <summary>The scene's Master Audio object, made on first use when no scene holds one.</summary>
	public static MasterAudio Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("MasterAudio");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<MasterAudio>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	public static float MasterVolumeLevel
	{
		get { return s_masterVolumeLevel; }
		set { SetState(ref s_masterVolumeLevel, Mathf.Clamp01(value), IsPlaylistMuted); }
	}

	public static float PlaylistMasterVolume
	{
		get { return s_playlistMasterVolume; }
		set { SetState(ref s_playlistMasterVolume, Mathf.Clamp01(value), IsPlaylistMuted); }
	}

	public static void PlaySound(string soundGroupName)
	{
		SoundsPlayed.Add(soundGroupName);
	}

	public static void FireCustomEvent(string customEventName, Vector3 originPoint)
	{
		// The origin point is ignored and no receiver hears the event; in Master Audio, firing a
		// custom event reaches the receivers that listen for it.
		CustomEventsFired.Add(customEventName);
	}

	public static void MutePlaylist()
	{
		SetState(ref s_playlistMasterVolume, s_playlistMasterVolume, true);
	}

	public static void UnmutePlaylist()
	{
		SetState(ref s_playlistMasterVolume, s_playlistMasterVolume, false);
	}

	// Prints the audio state when a change makes it differ.
	private static void SetState(ref float volume, float value, bool isPlaylistMuted)
	{
		if (volume == value && IsPlaylistMuted == isPlaylistMuted)
			return;
		volume = value;
		IsPlaylistMuted = isPlaylistMuted;
		System.Console.WriteLine("[MasterAudio] playlist volume " + s_playlistMasterVolume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)
			+ (IsPlaylistMuted ? " muted" : "") + ", master volume " + s_masterVolumeLevel.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
	}

	public static void StartPlaylist(string playlistName)
	{
		CurrentPlaylistName = playlistName;
		IsPlaylistPlaying = true;
	}

	public static void StopPlaylist()
	{
		IsPlaylistPlaying = false;
	}
}
