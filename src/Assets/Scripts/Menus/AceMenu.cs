using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every menu. A menu is shown by switching its object on and hidden by switching it off; its items
/// are kept in arrays that the subclasses index by their own enums. The buttons' handlers send their
/// requests to m_World (the level controller, or the level editor in the editor scene).
/// While the menu is enabled, the back key (Escape) closes it.
/// </summary>
public class AceMenu : MonoBehaviour
{
    public MenuItemButton[]     m_Buttons = new MenuItemButton[0];
    public AceMenuItemText[]    m_TextItems = new AceMenuItemText[0];
    public ToggleButton[]       m_Toggles = new ToggleButton[0];
    public List<AceMenuItem>    m_MenuItems = new List<AceMenuItem>();

    public GameObject           m_World;

    protected virtual void Awake()
    {
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseMenu();
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Hide(bool hide)
    {
        if (hide)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// The menu's back/close button.
    /// </summary>
    public virtual void CloseMenu()
    {
        Hide(true);
    }

    /// <summary>
    /// Leaves for the main menu scene.
    /// </summary>
    protected virtual void MainMenuPressed()
    {
        Time.timeScale = 1.0f;
        Utils.LoadLevel(Utils.LevelNames.MainMenu);
    }

    /// <summary>
    /// The object that the menu's requests are sent to.
    /// </summary>
    public void SetWorldObject(AceLevelController world)
    {
        m_World = world.gameObject;
    }

    protected void SetControlEnabled(AceMenuItem control, bool enabled)
    {
        if (control != null)
        {
            control.SetEnabled(enabled);
        }
    }
}
