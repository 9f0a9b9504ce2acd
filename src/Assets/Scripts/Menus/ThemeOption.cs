/*
 * One theme entry with buy and use buttons: Use sends this option to m_Receiver as UseTheme and
 * checks its toggle, and SetIsOwned sets which buttons show.
 */
using UnityEngine;

public class ThemeOption : MonoBehaviour
{
	public GameObject m_Receiver;
	public MenuItemButton m_BuyButton;
	public MenuItemButton m_UseButton;
	public ToggleButton m_Toggle;

	public EpicDragonsStoreProductStock.Themes m_ThemeType;

    public string ThemeName {
        get
        {
            // The name is the enum value's text, e.g. Themes.snow gives "snow".
            return m_ThemeType.ToString();
        }
    }

	bool m_IsOwned = true;
    
	void Start () {
	
	}

	void Use()
	{
		m_Receiver.SendMessage("UseTheme", this);
		m_Toggle.IsChecked = true;
	}

	public void SetIsOwned(bool isOwned)
	{
		m_IsOwned = isOwned;
		if(m_IsOwned)
		{
			m_BuyButton.Hide(true);
			m_UseButton.Hide(false);
		}
		else
		{
			m_BuyButton.Hide(false);
		}
	}
}
