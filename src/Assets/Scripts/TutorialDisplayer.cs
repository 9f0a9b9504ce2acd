/*
 * Shows each tutorial panel only while its bit is clear, keeping the seen panels as bits of one
 * int saved in PlayerPrefs under TutorialKey. DisplayTutorial marks a panel seen and shows it
 * through m_Menu. The menu's read callback chains to the next panel in its sequence, so a single
 * call starts a whole editor, game or battle-menu series.
 */
using UnityEngine;

public class TutorialDisplayer : MonoBehaviour {
	public const string TutorialKey = "Tutorials";
	/// <summary>
	/// Each value's position is its bit in the saved flags (Tutorial_Game_Egg is bit 0,
	/// Tutorial_BattleMenu_Drop is bit 13), so reordering or inserting values changes what saved
	/// data means, and an int holds at most 32 flags.
	/// </summary>
	public enum TutorialType {
		Tutorial_Game_Egg,
		Tutorial_Game_Abilities,
		Tutorial_Game_Recording,
		
		Tutorial_Editor_TerrainBrush,
		Tutorial_Editor_BrushSelection,
		Tutorial_Editor_Options,
		Tutorial_Editor_Recording,
		Tutorial_Editor_Overview,
		
		Tutorial_Game_Overview,
		Tutorial_Game_Stars,
		
		Tutorial_MainMenu_Community,
		
		Tutorial_BattleMenu_Overview,
		Tutorial_BattleMenu_Drag,
		Tutorial_BattleMenu_Drop
	}
	
	public TutorialMenu m_Menu;
	
	private int m_TutorialsSeenFlags = 0;
	
	
	public void LoadTutorialFlags() {
		// PlayerPrefs.GetInt gives 0 when the key is missing, so a new player starts with nothing
		// seen.
		m_TutorialsSeenFlags = PlayerPrefs.GetInt(TutorialKey);	
	}
	
	public void DisplayTutorial(TutorialType type) {
		if( !HasSeenTutorial(type)) {
			// The panel is marked seen before it is displayed, so a repeat call while the panel is
			// open is ignored.
			SetTutorialSeen(type);
			m_Menu.Display(type, OnTutorialRead);
		}
	}
	
	private bool HasSeenTutorial(TutorialType type) {
		// For Tutorial_Editor_Overview, value 7, the flag is 128, and the test is true only if
		// that bit is set.
		int flag = (1 << (int)type);
		return (flag & m_TutorialsSeenFlags) == flag;
	}
	
	private void SetTutorialSeen(TutorialType type) {
		int flag = (1 << (int)type);
		m_TutorialsSeenFlags |= flag;
		
		PlayerPrefs.SetInt(TutorialKey, m_TutorialsSeenFlags);
	}
	
	
	//CALLBACKS
	#region Callbacks
	
	private void OnLevelWasLoaded(int level) {
		LoadTutorialFlags();
		
		if(level == (int)Utils.LevelNames.LevelEditor) {
			DisplayTutorial(TutorialType.Tutorial_Editor_Overview);
		}
	}
	
	private void OnTutorialRead(TutorialType type) {
		AceVideoSharer videoSharer;
		
		switch(type) {
			case TutorialType.Tutorial_Editor_Overview:
				DisplayTutorial(TutorialType.Tutorial_Editor_TerrainBrush);
				break;
			case TutorialType.Tutorial_Editor_TerrainBrush:
				DisplayTutorial(TutorialType.Tutorial_Editor_BrushSelection);
				break;
			case TutorialType.Tutorial_Editor_BrushSelection:
				DisplayTutorial(TutorialType.Tutorial_Editor_Options);
				break;
			case TutorialType.Tutorial_Editor_Options:
				
				// The recording panel follows only when a video sharer exists and supports
				// recording; otherwise the editor series ends here.
				videoSharer = FindObjectOfType(typeof(AceVideoSharer)) as AceVideoSharer;
				if(videoSharer != null && videoSharer.IsRecordingSupported()) {
					DisplayTutorial(TutorialType.Tutorial_Editor_Recording);
				}
				break;
			case TutorialType.Tutorial_Editor_Recording:
				break;
			
			case TutorialType.Tutorial_Game_Overview:
				DisplayTutorial(TutorialType.Tutorial_Game_Stars);
				break;
			case TutorialType.Tutorial_Game_Stars:
				DisplayTutorial(TutorialType.Tutorial_Game_Egg);
				break;
			case TutorialType.Tutorial_Game_Egg:
				DisplayTutorial(TutorialType.Tutorial_Game_Abilities);
				break;
			case TutorialType.Tutorial_Game_Abilities:
				
				videoSharer = FindObjectOfType(typeof(AceVideoSharer)) as AceVideoSharer;
				if(videoSharer != null && videoSharer.IsRecordingSupported()) {
					DisplayTutorial(TutorialType.Tutorial_Game_Recording);
				}
				
				break;
			case TutorialType.Tutorial_Game_Recording:
				break;
		
			case TutorialType.Tutorial_BattleMenu_Overview:
				DisplayTutorial(TutorialType.Tutorial_BattleMenu_Drag);
				break;
			case TutorialType.Tutorial_BattleMenu_Drag:
				DisplayTutorial(TutorialType.Tutorial_BattleMenu_Drop);
				break;
			case TutorialType.Tutorial_BattleMenu_Drop:
				break;
		}
		
	}
	#endregion
}
