using UnityEngine;

public class PlayTestMenu : AceMenu 
{
	public LevelSettingsMenu m_LevelSettingsMenu;
	public SaveLoadMenu m_SaveLoadMenu;
	
	private void SetCreepWaveButtonPressed()
	{
	}
	
	/// <summary>
	/// Hides after sending the message, so the battle menu is requested first.
	/// </summary>
	private void SelectDragons()
	{
		//Sending a generic message (so we don't have to reference full InGameMenu as component)
		m_World.SendMessage("ShowBattleMenu");
		
		this.Hide();
	}
	
	private void EditCreeps()
	{
		m_LevelSettingsMenu.Show();
		this.Hide();
	}
	
	private void Save()
	{
		m_SaveLoadMenu.Save(PersistentData.Get().LevelToLoadFilenameNoExt);
	}
	
	public override void CloseMenu()
	{
		base.CloseMenu();
	}
	
	/// <summary>
	/// Saves under PersistentData's current level filename before the editor scene loads.
	/// </summary>
	void ReturnToLevelEditor()
	{
		Save();
		Utils.LoadLevel(Utils.LevelNames.LevelEditor);
	}
}
