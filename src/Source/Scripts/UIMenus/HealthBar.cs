/*
 * Shows or hides a colored portal indicator. SetPortalIndictor maps 0, 1 or 2 to one of three
 * sprite names and shows the sprite. Any other value hides it.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    private static string[] PortalIndicatorSpriteNames = { "icon_portal_indicator_purple" , "icon_portal_indicator_orange" ,
                                                           "icon_portal_indicator_green" } ;

    public UISprite m_PortalIndicatorSprite;

    /// <summary>
    /// A value of -1 means no indicator is shown. PortalIndicator reports the stored value.
    /// </summary>
    private int m_PortalIndicator = -1;
    public int PortalIndicator { get { return m_PortalIndicator; } }

	private void Start()
	{
	
	}

    public void SetPortalIndictor( int portalIndicator )
    {
        // For example, 3 or -2 both hide the sprite and store -1.
        if( portalIndicator < 0 || portalIndicator >= PortalIndicatorSpriteNames.Length )
        {
            m_PortalIndicator = -1;
            m_PortalIndicatorSprite.gameObject.SetActive( false );
        }
        else
        {
            m_PortalIndicator = portalIndicator;
            m_PortalIndicatorSprite.spriteName = PortalIndicatorSpriteNames[ m_PortalIndicator ];
            m_PortalIndicatorSprite.gameObject.SetActive( true );
        }
    }
}
