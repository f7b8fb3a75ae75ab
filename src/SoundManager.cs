using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the scene's sounds by clip name. The off flag is static, so muting carries across scenes.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance;
	private static bool _soundOff;

	public List<AudioSource> _sounds = new List<AudioSource>();

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Plays the source whose clip has that name, unless it is already playing or sound is off.
	/// </summary>
	public static void PlaySoundOnce(string name)
	{
		if (_instance == null || _soundOff || AudioListener.volume == 0f)
		{
			return;
		}

		foreach (AudioSource source in _instance._sounds)
		{
			if (source.clip != null && source.clip.name == name)
			{
				if (!source.isPlaying)
				{
					Debug.Log("SoundManager: playing " + name);
					source.Play();
				}
				return;
			}
		}
	}

	public static void TurnOffTheVolume()
	{
		Debug.Log("SoundManager: sound off");
		_soundOff = true;
	}

	public static void TurnOnTheVolume()
	{
		Debug.Log("SoundManager: sound on");
		_soundOff = false;
	}

	public static void StopAllSound()
	{
		if (_instance == null)
		{
			return;
		}

		foreach (AudioSource source in _instance._sounds)
		{
			source.Stop();
		}
	}
}
