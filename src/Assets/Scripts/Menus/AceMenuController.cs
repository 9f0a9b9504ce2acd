using UnityEngine;

/// <summary>
/// Base of a scene's menu controller: subclasses register their menus with m_MenuManager when they start.
/// </summary>
public class AceMenuController : MonoBehaviour
{
    protected AceMenuItemManager m_MenuManager;

    protected virtual void Start()
    {
        m_MenuManager = new AceMenuItemManager();
    }
}
