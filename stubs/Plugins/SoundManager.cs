// Stand-in of the sound manager plug-in. There is no audio device here: sounds are sources that only
// keep their settings, capped sounds keep one source per cap id, and the music "connection" playing
// is remembered by name.
using System.Collections.Generic;
using UnityEngine;

public enum SoundDuckingSetting { DoNotDuck }

public static class SoundManager
{
	public delegate void SongCallBack();

	/// <summary>The sounds playing now, newest last.</summary>
	public static readonly List<AudioSource> playing = new List<AudioSource>();
	static readonly Dictionary<string, AudioSource> capped = new Dictionary<string, AudioSource>();
	public static string connection;

	public static AudioSource PlaySFX(AudioClip clip) { return PlaySFX(clip, false); }

	public static AudioSource PlaySFX(AudioClip clip, bool looping)
	{
		AudioSource source = new AudioSource { clip = clip, loop = looping };
		playing.Add(source);
		return source;
	}

	public static AudioSource PlaySFX(AudioClip clip, bool looping, float delay, float volume, float pitch, Vector3 location,
		SongCallBack runOnEnd, SoundDuckingSetting duckingSetting, float duckVolume, float duckPitch)
	{
		return PlaySFX(clip, looping);
	}

	/// <summary>One sound per cap id: a new one stops the one before.</summary>
	public static AudioSource PlayCappedSFX(AudioClip clip, string cappedId)
	{
		AudioSource before;
		if (capped.TryGetValue(cappedId, out before)) StopSFXObject(before);
		return capped[cappedId] = PlaySFX(clip);
	}

	public static AudioSource PlayCappedSFX(AudioClip clip, string cappedId, float volume, float pitch) { return PlayCappedSFX(clip, cappedId); }

	public static void StopSFX()
	{
		foreach (AudioSource s in playing) s.Stop();
		playing.Clear();
	}

	public static void StopSFXObject(AudioSource source)
	{
		source.Stop();
		playing.Remove(source);
	}

	public static void PlayConnection(string name, bool immediately = false, int startIndex = 0) { connection = name; }
}
