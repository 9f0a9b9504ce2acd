using UnityEngine;

/// <summary>
/// The level's sound effects and its music for each theme. Sits on the object tagged "Sound Bank";
/// its AudioSource plays the effects that have no source of their own.
/// </summary>
public class SoundBank : MonoBehaviour
{
	public enum Sounds
	{
		NO_SOUND = 0,
		Egg_Hatch,
		Reward_Sell,
		Reward_Upgrade,
		Punishment_Creep_Escaped,
		Warning_Wave,
		START_TOWER_ATTACK_IMPACT_SFX,
		AlienInvasion_Fortified_SFX01,
		AlienInvasion_Fortified_SFX02,
		AlienInvasion_Fortified_SFX03,
		NUM_SOUNDS
	}
	
	public static AudioSource Audio = null;
	
	public AudioClip[] m_Sounds = new AudioClip[(int)Sounds.NUM_SOUNDS];
	
	// music for each theme, in the order of EpicDragonsStoreProductStock.Themes
	public AudioClip[] m_Music = new AudioClip[(int)EpicDragonsStoreProductStock.Themes.NUM_THEMES];
	
	void Awake()
	{
		Audio = audio;
		if( Audio == null )
		{
			Audio = gameObject.AddComponent<AudioSource>();
		}
	}
	
	public AudioClip GetSound(Sounds sound)
	{
		int index = (int)sound;
		if( sound == Sounds.NO_SOUND || index < 0 || index >= m_Sounds.Length )
		{
			return null;
		}
		
		return m_Sounds[index];
	}
	
	public AudioClip GetMusic(string textureSetName)
	{
		int index = (int)Utils.GetTheme(textureSetName);
		if( index >= m_Music.Length )
		{
			return null;
		}
		
		return m_Music[index];
	}
}
