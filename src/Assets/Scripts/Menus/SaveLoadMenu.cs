/*
 * Lists saved level files in a creation folder under the save/load path and lets the player open,
 * save or delete one. SetMenuState must be called before each showing: it creates the folder if
 * needed, fills the grid with one toggle per ".bytes" file and switches between open and save
 * modes. Loading and saving are not done here; the full path is sent to m_World as an OnLoadLevel
 * or OnSaveLevel message. Hiding first destroys the list items and waits a frame before the base
 * hide runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SaveLoadMenu : AceMenu
{
	public const string SaveFileExtension = ".bytes";

	/// <summary>
	/// The order of these members is the index into m_Buttons used by the properties below.
	/// </summary>
	enum Buttons
	{
		Cancel,
		Open,
		Save
	}

	public enum MenuState
	{
		Open,
		Save
	}

	public YesNoMenu		m_YesNoMenu;

	public string			m_CreationFolder = "Created";

	public UIInput			m_Input;

	public UIGrid			m_Grid;

	public UIDragPanelContents m_ListItemPrefab;

	public UIDraggablePanel	m_FileListPanel;

	MenuState				m_State;

	/// <summary>
	/// Holds the name, without folder or extension, of the last file opened or saved.
	/// </summary>
	string					m_CurrentFilename = string.Empty;

	MenuItemButton CancelButton { get { return m_Buttons[(int)Buttons.Cancel]; } }

	MenuItemButton OpenButton { get { return m_Buttons[(int)Buttons.Open]; } }

	MenuItemButton SaveButton { get { return m_Buttons[(int)Buttons.Save]; } }

	string CreationPath{ get { return Utils.GetSaveLoadPath() + "/" + m_CreationFolder; } }

	void Awake()
	{
		Debug.Log (Application.persistentDataPath);
	}

	public void SetMenuState(MenuState state)
	{
		// Creating the folder first keeps Directory.GetFiles in BuildFileList from throwing on a
		// missing directory.
		if (!Directory.Exists(CreationPath))
		{
			Directory.CreateDirectory(CreationPath);
		}
		// Items are added without clearing, so the grid must already be empty; it is cleared only
		// through Hide or Delete.
		BuildFileList();

		m_State = state;

		m_Input.text = string.Empty;

		switch (m_State)
		{
		case MenuState.Open:
			OpenButton.Show();
			// In open mode nothing is selected yet, so Open stays disabled until FileSelected
			// enables it.
			OpenButton.SetEnabled(false);
			SaveButton.Hide(); 
			m_Input.enabled = false;
			break;
		case MenuState.Save:
			OpenButton.Hide();
			SaveButton.Show();
			m_Input.enabled = true;
			break;
		}
	}

	void BuildFileList()
	{
		// For example, a file "castle.bytes" in the folder becomes a list item named and labelled
		// "castle".
		string[] allFiles = Directory.GetFiles(CreationPath, "*" + SaveFileExtension);

		foreach (string path in allFiles)
		{
			string listItemName = Path.GetFileNameWithoutExtension(path);

			GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_ListItemPrefab.gameObject);
			go.SetActive(true);
			go.name = listItemName;
			ToggleButton toggle = go.GetComponentInChildren<ToggleButton>();
			toggle.Text = listItemName;
			toggle.Background.color = Color.white;
		}
		m_Grid.repositionNow = true;
		m_Grid.Reposition();
		m_FileListPanel.ResetPosition();
	}

	string GetSelectedFile() {
		// Returns the label text of the first checked toggle found, or an empty string when none
		// is checked.
		UICheckbox[] allToggles = m_Grid.GetComponentsInChildren<UICheckbox>();
		foreach (var toggle in allToggles) {
			if (toggle.isChecked) {
				return toggle.GetComponentInChildren<UILabel>().text;
			}
		}
		return string.Empty;
	}

	void OnOpenPressed()
	{
		m_CurrentFilename = GetSelectedFile();
		// The path is rebuilt from the folder, the selected name and the extension, e.g.
		// CreationPath + "/castle.bytes".
		m_World.SendMessage("OnLoadLevel", string.Format("{0}/{1}{2}", CreationPath, m_CurrentFilename, SaveFileExtension));
		Hide (true);
	}

	void OnSavePressed()
	{
		// An empty name does nothing and leaves the menu open.
		if (!string.IsNullOrEmpty(m_Input.text))
		{
			Save (m_Input.text);
		
			Hide(true);	
		}
	}

	public void Save(string filename)
	{
		m_CurrentFilename = CheckFileName(filename);
		if (!string.IsNullOrEmpty(m_CurrentFilename))
		{
			m_World.SendMessage("OnSaveLevel", string.Format("{0}/{1}{2}", CreationPath, m_CurrentFilename, SaveFileExtension));
		}
	}

	void OnCancelPressed()
	{
		Hide(true);
	}

	public void Delete(string filename)
	{
		if (!string.IsNullOrEmpty(filename))
		{
			string path = string.Format("{0}/{1}{2}", CreationPath, filename, SaveFileExtension);
			if (File.Exists(path))
			{
				File.Delete(path);
				OpenButton.SetEnabled(false);	// nothing is selected in the list built again
				StartCoroutine(ClearFileList(true));
			}
		}
	}

	void OnDeletePressed()
	{
		// Deletion acts on the input field text, which FileSelected fills with the selected name,
		// and runs only after the player confirms.
		m_YesNoMenu.Display(AceTranslator.Translate("Editor_DeleteConfirmation", m_Input.text), DeleteVerificationCallback);
	}

	void DeleteVerificationCallback() {
		Delete(m_Input.text);
	}

	/// <summary>
	/// The tf argument is not used; the base hide runs only after the list has been cleared, at the
	/// end of ClearFileList.
	/// </summary>
	override public void Hide(bool tf)
	{
		StartCoroutine(ClearFileList(false));
	}

	IEnumerator ClearFileList(bool rebuildList)
	{
		// Destroy takes effect only at the end of the frame, so the coroutine waits a frame before
		// rebuilding so that the old items are gone before new ones are added.
		for (int i = 0; i < m_Grid.transform.childCount; i++)
		{
			Destroy(m_Grid.transform.GetChild(i).gameObject);
		}
		m_Grid.repositionNow = true;
		m_Grid.Reposition();
		m_FileListPanel.ResetPosition();

		yield return new WaitForEndOfFrame();

		if(rebuildList)
		{
			BuildFileList ();
		}
		else
		{
			base.Hide(true);
		}
	}

	/// <summary>
	/// Reached by a SendMessage from SelectedFileUI when a list item is chosen; filling the input
	/// makes Save and Delete act on that name.
	/// </summary>
	void FileSelected()
	{
		OpenButton.SetEnabled(true);
		SaveButton.SetEnabled(true);
		string filename = GetSelectedFile();
		m_Input.text = filename;
	}

	string CheckFileName(string filename)
	{
		if (string.IsNullOrEmpty(filename))
		{
			Debug.LogError("bad file name");
		}

		// With an empty extension, Path.ChangeExtension keeps a trailing dot, e.g. "castle.bytes"
		// gives "castle.", which the next line trims to "castle".
		filename = Path.ChangeExtension(filename, string.Empty);
		filename = filename.Remove(filename.Length - 1);		//Hack: dunno why it doesnt remove the "."
		return filename;
	}
}
