/*
 * Keeps one persistent background music player across scene loads, alternating between two
 * AudioSources. PlaySong fades out the current track on one source and starts the new clip on a
 * free source. Music volume is the song's own volume times BGMVolume. Sound effects use the global
 * listener volume, which both music sources ignore.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour 
{
	private AudioSource previousSource;
	private AudioSource currentSource;
	private float bgmInitialVolume;

	public float BGMVolume;
	public float SFXVolume;
	public bool SFXMuted;
	public bool BGMMuted;
	public AudioSource AudioSource1;
	public AudioSource AudioSource2;

	void Awake ()
	{
		// A second instance destroys itself before touching any fields, leaving the first one as
		// the only player.
		if (FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad (transform.gameObject);

		currentSource = AudioSource1;
		previousSource = AudioSource2;

		AudioSource1.ignoreListenerVolume = true;
		AudioSource2.ignoreListenerVolume = true;
	}

	/// <summary>
	/// Copies clip, loop and base volume from the given source rather than playing it, so that
	/// source's object may be unloaded afterwards.
	/// </summary>
	public void PlaySong (AudioSource NewSong)
	{
		Stop ();

		if (!AudioSource1.isPlaying)
		{
			previousSource = currentSource;
			currentSource = AudioSource1;
		}
		else if (!AudioSource2.isPlaying)
		{
			previousSource = currentSource;
			currentSource = AudioSource2;
		}
		else
		{
			previousSource.Stop();

			StopCoroutine("FadeOut");
		}
		
		currentSource.clip = NewSong.clip;
		currentSource.loop = NewSong.loop;
		bgmInitialVolume = NewSong.volume;
		
		SetBGMVolume (BGMVolume);
		currentSource.Play ();
	}

	public void Stop ()
	{
		if (currentSource.isPlaying) 
		{
			StartCoroutine ("FadeOut", currentSource);
		}
		
	}
	
	IEnumerator FadeIn (AudioSource source)
	{
		source.volume = 0f;
		
		while(source.volume < BGMVolume)
		{
			source.volume += Time.deltaTime;
			
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	/// <summary>
	/// Lowers volume by the frame time each step, so fading from 1 to 0 takes about a second.
	/// </summary>
	IEnumerator FadeOut (AudioSource source)
	{
		while(source.volume > 0f)
		{
			source.volume -= Time.deltaTime;
			
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		source.Stop();
	}

	public void SetSFXVolume (float volume)
	{ 
		volume = Mathf.Clamp(volume, 0.0f, 1.0f);

		if (!SFXMuted)
		{
			AudioListener.volume = volume;
		}

		SFXVolume = volume;
	}

	public void SetBGMVolume (float volume)
	{
		volume = Mathf.Clamp(volume, 0.0f, 1.0f);

		if (!BGMMuted)
		{
			// For example, a song volume of 0.8 with a slider value of 0.5 plays at 0.4.
			currentSource.volume = bgmInitialVolume * volume;
		}

		BGMVolume = volume;
	}
}
