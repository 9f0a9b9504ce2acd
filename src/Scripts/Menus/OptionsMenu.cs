using UnityEngine;

public class OptionsMenu : AceMenu 
{
    const int OffState = 0;
    const int OnState = 1;
	
	public AudioSource m_LevelMusic;
	
	public PauseMenu	m_PauseMenu;
    public bool m_InMainMenu;

	enum Button 
	{
		Back,
		Ok,
		NUM_BUTTONS,
		
	}
	
	enum Toggle
	{
		Music,
		Sfx,
	}
	
	private MenuItemButton OkButton 
	{
		get {return m_Buttons[(int)Button.Ok];}
	}

	private ToggleButton MusicToggle
	{
		get {return m_Toggles[(int)Toggle.Music];}
	}
	
	private ToggleButton SfxToggle
	{
		get {return m_Toggles[(int)Toggle.Sfx];}
	}
	

	void Start()
    {
        SetVolumeStates();
    }
	
	//Sets the state of the toggleButton images depending on the state of the volumes
	public void SetVolumeStates()
	{
        // A toggle shows on unless its volume is off. IsVolumeOff takes false for music and true
        // for sfx.
        MusicToggle.SetState(AceSound.IsVolumeOff(false)? OffState : OnState);
        SfxToggle.SetState(AceSound.IsVolumeOff(true)? OffState : OnState);
	}
	
	/// <summary>
	/// Settings apply only here. Cancel hides without applying, and Show re-reads the volumes, so
	/// unapplied toggle changes are dropped.
	/// </summary>
	void ApplyButtonPressed()
	{
		AceSound.SetMusicOn(MusicToggle.IsChecked, m_LevelMusic);
		AceSound.SetSfxOn(SfxToggle.IsChecked);
		
		//return to the pause menu
		Hide();
	}

	
	void CancelButtonPressed()
	{
		//Return to the pause menu
		Hide();
	}
	
	public override void Show ()
	{
		base.Show ();
		SetVolumeStates();
	}
	
	/// <summary>
	/// Outside the main menu, closing shows the pause menu first, which pauses the game again.
	/// </summary>
	public override void Hide ()
	{
		if (!m_InMainMenu) m_PauseMenu.Show();
		base.Hide ();
	}
}
