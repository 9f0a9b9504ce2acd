/*
 * One row of the wave list in the level settings menu, showing a wave's number, health, speed,
 * gold and crystals. Its plus and minus handlers pass the row's ListItem Id to LevelSettingsMenu,
 * which changes the wave it identifies.
 */
using UnityEngine;

public class WaveStatsUI : MonoBehaviour 
{
	/// <summary>
	/// Speed is shown with three decimals, so 1.5 shows "1.500". Health is shown as a whole number.
	/// </summary>
	private const string FloatingPercision = "f3";

	public AceMenuItemText m_WaveHealthText;
	public AceMenuItemText m_WaveSpeedText;
	public AceMenuItemText m_WaveNumberText;
	public AceMenuItemText m_WaveGoldText;
	public AceMenuItemText m_WaveCrystalText;

	public UIGrid m_CreepPortraitGrid;
	public LevelSettingsMenu m_LevelSettingsMenu;

	public ListItem m_ItemId;

	public void SetWaveNumber( int num )
	{
		m_WaveNumberText.Text = "#" + num;
	}

	public void SetWaveHealth( float val )
	{
		m_WaveHealthText.Text = val.ToString("f0");
	}
	public void SetWaveSpeed( float val )
	{
		m_WaveSpeedText.Text = val.ToString(FloatingPercision);
	}
	public void SetWaveGold( int val )
	{
		m_WaveGoldText.Text = val.ToString();
	}
	public void SetWaveCrystal( int val )
	{
		m_WaveCrystalText.Text = val.ToString();
	}

	void OnTotalWaveHealthMinus()
	{
		m_LevelSettingsMenu.OnTotalWaveHealthMinus( m_ItemId.Id );
	}
	void OnTotalWaveHealthPlus()
	{
		m_LevelSettingsMenu.OnTotalWaveHealthPlus( m_ItemId.Id );
	}
	void OnTotalWaveSpeedMinus()
	{
		m_LevelSettingsMenu.OnTotalWaveSpeedMinus( m_ItemId.Id );
	}
	void OnTotalWaveSpeedPlus()
	{
		m_LevelSettingsMenu.OnTotalWaveSpeedPlus( m_ItemId.Id );
	}
	void OnWavePositionMinus()
	{
		m_LevelSettingsMenu.OnWavePositionMinus( m_ItemId.Id );
	}
	void OnWavePositionPlus()
	{
		m_LevelSettingsMenu.OnWavePositionPlus( m_ItemId.Id );
	}
}
