/*
 * One creep row in the level settings list. It formats health, speed and spawn delay into its text
 * fields and sets the portrait and portal sprites. It forwards its line-position buttons to
 * m_LevelSettingsMenu, passing its list item id.
 */
using UnityEngine;

public class CreepPortrait : MonoBehaviour
{ 
 
    public int ListItemId
    {
        get { return m_PortraitId.Id; }
    }

    public AceMenuItemText m_HealthText = null;
    public AceMenuItemText m_SpeedText = null;
    public AceMenuItemText m_SpawnDelayText = null;
    public ToggleButton m_Portrait = null;
    public UISlicedSprite m_PortraitBackground = null;
    public UISprite m_PortalIndicator = null;
    public ListItem m_PortraitId = null;
    public LevelSettingsMenu m_LevelSettingsMenu = null;

    public MenuItemButton m_MinusLinePosButton = null;
    public MenuItemButton m_PlusLinePosButton = null;
    
    public bool m_FindDraggablePanel = false;

    /// <summary>
    /// Walks up the parent chain and links this object's UIDragPanelContents to the nearest
    /// UIDraggablePanel, so dragging the row scrolls that panel. A UIDragPanelContents must be on
    /// this object once a panel is found.
    /// </summary>
    public void FindDraggablePanel()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UIDraggablePanel targetPanel = t.GetComponent<UIDraggablePanel>();
            
            if (targetPanel != null)
            {
                GetComponent<UIDragPanelContents>().draggablePanel = targetPanel;
                break;
            }
        }
    }
       
    public void SetHealthText(float health)
    {
        // Health shows no decimals, speed two and delay one. For example, 3.456 becomes "3",
        // "3.46" and "3.5" respectively.
        m_HealthText.Text = health.ToString("f0");
    }
    
    public void SetSpeedText(float speed)
    {
        m_SpeedText.Text = speed.ToString("f2");
    }
    
    public void SetSpawnDelayText(float delay)
    {
        m_SpawnDelayText.Text = delay.ToString("f1");
    }
        
    public void SetPortraitImage(string imageName)
    {
        m_PortraitBackground.spriteName = imageName;
    }
    
    private void OnLinePositionMinus()
    {
        // Both line-position handlers pass this row's list item id, so the settings menu can tell
        // which creep was adjusted.
        m_LevelSettingsMenu.OnLinePositionMinus(m_PortraitId.Id);
    }

    private void OnLinePositionPlus()
    {
        m_LevelSettingsMenu.OnLinePositionPlus(m_PortraitId.Id);
    }
    
    public void SetPortalIndicator(string spriteName)
    {
        m_PortalIndicator.spriteName = spriteName;
    } 
}
