/*
 * Each sound name gets its own AudioSource, added to this object and given its clip from Resources
 * the first time it plays, then reused; one looping source, made on the first PlayMusic, carries
 * the music. Turning sound off stops every sound source and makes later plays do nothing, but
 * turning it on again restarts none. Turning music off stops the track and turning it on plays it
 * again; before any PlayMusic the switch only stores the flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays sounds from Resources "Audio/Sounds" and music from "Audio/Music" through AudioSources on
/// its own object; the settings silence them.
/// </summary>
public class AudioMgr : MonoBehaviour
{
	private Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
	private AudioSource music;
	private string musicName;
	private bool enableSound = true;
	private bool enableMusic = true;

	public bool EnableSound
	{
		get { return enableSound; }
		set
		{
			enableSound = value;
			if (!value)
			{
				foreach (AudioSource source in sounds.Values)
					source.Stop();
			}
		}
	}

	public bool EnableMusic
	{
		get { return enableMusic; }
		set
		{
			enableMusic = value;
			if (music == null)
				return;
			if (!value)
				music.Stop();
			else if (!music.isPlaying)
				music.Play();
		}
	}

	private AudioSource Source(string name)
	{
		AudioSource source;
		if (!sounds.TryGetValue(name, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			// A name with no clip under Resources still gets a source, with a null clip.
			source.clip = Resources.Load<AudioClip>("Audio/Sounds/" + name);
			sounds[name] = source;
		}
		return source;
	}

	public void PlaySound(string name)
	{
		Play(name, false);
	}

	public void PlaySoundLooped(string name)
	{
		Play(name, true);
	}

	private void Play(string name, bool loop)
	{
		if (!enableSound)
			return;
		AudioSource source = Source(name);
		source.loop = loop;
		source.Play();
	}

	public void StopSound(string name)
	{
		// A name never played has no source, so stopping it has no effect.
		if (sounds.ContainsKey(name))
			sounds[name].Stop();
	}

	public bool IsPlayingSound(string name)
	{
		return sounds.ContainsKey(name) && sounds[name].isPlaying;
	}

	public void PlayMusic(string name, float volume = 1)
	{
		if (music == null)
		{
			music = gameObject.AddComponent<AudioSource>();
			music.loop = true;
		}
		music.volume = volume;
		// Asking for the track already playing only changes its volume.
		if (musicName == name && music.isPlaying)
			return;
		musicName = name;
		music.clip = Resources.Load<AudioClip>("Audio/Music/" + name);
		if (enableMusic)
			music.Play();
	}
}
