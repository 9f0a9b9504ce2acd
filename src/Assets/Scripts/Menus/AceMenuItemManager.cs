using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the menus and the menu items of a scene: a menu is registered shown or hidden.
/// </summary>
public class AceMenuItemManager
{
    private List<AceMenu>       m_Menus = new List<AceMenu>();
    private List<AceMenuItem>   m_Items = new List<AceMenuItem>();

    public void AddMenu(AceMenu menu, bool show)
    {
        if (!m_Menus.Contains(menu))
        {
            m_Menus.Add(menu);
        }

        menu.Hide(!show);
    }

    public void Add(AceMenuItem item)
    {
        if (!m_Items.Contains(item))
        {
            m_Items.Add(item);
        }
    }
}
