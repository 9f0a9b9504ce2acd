/*
 * Forwards a list item's selection to m_World as FileSelected and shows its delete button only
 * while active.
 */
using UnityEngine;

public class SelectedFileUI : MonoBehaviour
{
	public GameObject	m_World;
	public ToggleButton m_SelectionToggle;
	public MenuItemButton m_DeleteButton;

	void FileSelected()
	{
		m_World.SendMessage("FileSelected");
	}

	void OnActivate(bool active)
	{
		m_DeleteButton.Hide(!active);
	}
}
