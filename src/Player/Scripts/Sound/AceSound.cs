/*
 * Keeps music and sound-effect volumes as static values stored in PlayerPrefs under two keys.
 * InitVolumes loads them, and the Set and Toggle methods write the stored value and the static
 * field together, storing only 0 or 1. Play and PlayOneShot return without sound when the chosen
 * volume is exactly zero. SetMusicOn and ToggleMusic also start or pause the music source they are
 * given, so it matches the new setting.
 */
using UnityEngine;

public static class AceSound
{
	public const string MusicKey = "MusicVolume";
	public const string SfxKey = "SfxVolume";
	
	private static float m_SfxVolume = 1.0f;
	private static float m_MusicVolume = 1.0f;
	public static float SfxVolume
	{
		get { return m_SfxVolume; }
		set { m_SfxVolume = value; }
	}
	
	public static float MusicVolume 
	{ 
		get { return m_MusicVolume; } 
		set { m_MusicVolume = value; }
	}
	
	public static void InitVolumes() 
	{ 
		// A missing key reads as 1, so on a first run both music and effects start on.
		MusicVolume = PlayerPrefs.GetFloat(MusicKey, 1.0f);
		Debug.Log("MusicVolume: " + MusicVolume);
		SfxVolume = PlayerPrefs.GetFloat(SfxKey, 1.0f);
	}
	public static void SetMusicOn(bool on, AudioSource musicSource) 
	{ 
		PlayerPrefs.SetFloat(MusicKey, on ? 1 : 0);
		m_MusicVolume = on ? 1 : 0;
		Debug.Log("m_MusicVolume: " + m_MusicVolume);
		
		if (on )
		{
			musicSource.Play();
		}
		else
		{
			musicSource.Pause();
		}
	}
	public static void SetSfxOn(bool on) 
	{ 
		PlayerPrefs.SetFloat(SfxKey, on ? 1 : 0);
		m_SfxVolume = on ? 1 : 0;
	}
	
	
	private static float GetProperVolume(bool bIsSfx)
	{
		return (bIsSfx) ? m_SfxVolume : m_MusicVolume;
	}
	
	public static bool IsVolumeOff(bool bIsSfx)
	{
		if (bIsSfx)
		{
			// Only exactly 0 counts as off, so any other value assigned through the property, such
			// as 0.3, still plays.
			return (m_SfxVolume == 0);
		}
		else
		{
			return (m_MusicVolume == 0);
		}
	}
	
	public static void Play(AudioSource source, AudioClip clip, bool bIsSfx)
	{
		if (IsVolumeOff(bIsSfx))
		{
			return;
		}
		if (source != null && clip != null)
		{
			source.clip = clip;
			source.volume = GetProperVolume(bIsSfx);
			source.Play();
		}
	}
	
	public static void Pause(AudioSource source)
	{
		if (source != null)
		{
			source.Pause();
		}
	}
	
	public static void PlayOneShot(AudioSource source, AudioClip clip, bool bIsSfx)
	{
		if (IsVolumeOff(bIsSfx))
		{
			return;
		}
		
		if(source != null && clip != null)
		{
			// The clip plays at the volume already set on the source, not at SfxVolume or
			// MusicVolume.
			source.PlayOneShot(clip, source.volume);
		}
	}
	
	public static void ToggleMusic (AudioSource musicSource)
	{
		// Any stored value other than exactly 1 flips to 1: a stored 0 gives 1, and a stored 0.5
		// also gives 1.
		float fCurrent = PlayerPrefs.GetFloat(MusicKey, 1.0f) == 1.0f ? 0.0f : 1.0f;
		PlayerPrefs.SetFloat(MusicKey, fCurrent);
		MusicVolume = fCurrent;
		
		
		if (fCurrent == 0.0f)
		{		
			musicSource.Pause();
		}
		else
		{
			musicSource.Play();
		}
	}

	public static void ToggleSfx()
	{
		float fCurrent = PlayerPrefs.GetFloat(SfxKey, 1.0f) == 1.0f ? 0.0f : 1.0f;
		PlayerPrefs.SetFloat(SfxKey, fCurrent);
		SfxVolume = fCurrent;
	}
}
