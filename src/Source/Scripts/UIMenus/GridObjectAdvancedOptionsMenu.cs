/*
 * Builds a circle menu of actions for a placed grid object. ShowSpawnMenu and ShowSwitchMenu both
 * call SetupMenu first, which activates the menu, clears m_CircleButtons and sets the directions
 * text. Each then adds its own button, and CompleteMenu appends Cancel, shows every listed button
 * and builds the circle at the 3D position. Button handlers send a named message to m_World. They
 * then either swap the circle for the directions text or hide the menu. GridObjectAdvancedOption
 * tags a game object with an AdvancedType.
 */
using UnityEngine;

public class GridObjectAdvancedOption : MonoBehaviour
{
    public GridObjectAdvancedOptionsMenu.AdvancedType m_AdvancedType;
}

public class GridObjectAdvancedOptionsMenu : CircleMenu
{
    /// <summary>
    /// These values index m_Buttons, so their order must match the order of the button array
    /// assigned to the menu.
    /// </summary>
    private enum Buttons
    {
        Cancel = 0,
        Delete = 1,
        EndPortal_Purple = 2,
        EndPortal_Orange = 3,
        EndPortal_Green = 4,
        Gate = 5

    }
    
    private enum Text 
    {
        Directions = 0
    }

    public enum AdvancedType
    {
        Portal = 0,
        Switch = 1,
    }


    /// <summary>
    /// This array is indexed by the integer value of a SpawnLocationColors color, not by the
    /// Buttons enum.
    /// </summary>
    public MenuItemButton[] m_SpawnButtons;


    private MenuItemButton CancelButton
    {
        get { return m_Buttons[(int)Buttons.Cancel]; }
    }

    private MenuItemButton DeleteButton
    {
        get { return m_Buttons[(int)Buttons.Delete]; }
    }

    private MenuItemButton EndPortaPurpleButton
    {
        get { return m_Buttons[(int)Buttons.EndPortal_Purple]; }
    }

    private MenuItemButton EndPortaOrangeButton
    {
        get { return m_Buttons[(int)Buttons.EndPortal_Orange]; }
    }

    private MenuItemButton EndPortaGreenButton
    {
        get { return m_Buttons[(int)Buttons.EndPortal_Green]; }
    }

    private MenuItemButton GateButton
    {
        get { return m_Buttons[(int)Buttons.Gate]; }
    }


    private AceMenuItemText DirectionsText
    {
        get { return m_TextItems[(int)Text.Directions]; }
    }


    public void ShowSpawnMenu( SpawnLocationController.SpawnLocationColors startPointColor , Vector3 position3d )
    {
        SetupMenu( "Select the location for the exit portal" );

        // A color with value 1 adds m_SpawnButtons[1]. An out-of-range value logs an error and
        // leaves Cancel as the only button.
        int index = (int)startPointColor;

        if( ( index >= 0 ) && ( index < m_SpawnButtons.Length ) )
        {
            m_CircleButtons.Add( m_SpawnButtons[index] );
        }
        else
        {
            Debug.LogError( "Bad portal color index in ShowSpawnMenu" );
        }

        CompleteMenu( position3d );
    }


    public void ShowSwitchMenu( Vector3 position3d )
    {
        SetupMenu( "Select the location for the rune stone" );

        m_CircleButtons.Add( GateButton );

        CompleteMenu( position3d );
    }


    private void SetupMenu( string directions )
    {
        gameObject.SetActive( true );
        
        // Clearing drops the buttons from the previous opening, so the two menu kinds never mix.
        m_CircleButtons.Clear();

        DirectionsText.Text = directions;
    }

    private void CompleteMenu( Vector3 position3d )
    {
        // Cancel is always appended last, after the kind-specific button.
        m_CircleButtons.Add( CancelButton );

        for( int i = 0; i < m_CircleButtons.Count; ++i )
        {
            m_CircleButtons[ i ].Show();
        }

        // The circle group is built only after every listed button has been shown.
        CreateCircleGroup( position3d );
    }

    public override void Hide()
    {
        base.Hide();

        // Only the buttons from the most recent opening are hidden, because m_CircleButtons holds
        // just those.
        HideCircleButtons();
        DirectionsText.Hide();
    }

    private void HideCircleButtons()
    {
        for( int i = 0; i < m_CircleButtons.Count; ++i )
        {
            m_CircleButtons[ i ].Hide();
        }
    }

    private void ShowDirections()
    {
        // The menu stays active with only the directions visible, while m_World handles the
        // message sent just before.
        HideCircleButtons();
        DirectionsText.Show();
    }


    private void OnPressedGate()
    {
        // The message is delivered by method name to components on m_World's game object.
        m_World.SendMessage( "OnShowLegalGateLocations" );
        ShowDirections();
    }

    private void OnPressedEndPortalPurple()
    {
        m_World.SendMessage( "OnShowLegalEndPortalLocations" , SpawnLocationController.SpawnLocationColors.Purple );
        ShowDirections();
    }

    private void OnPressedEndPortalOrange()
    {
        m_World.SendMessage( "OnShowLegalEndPortalLocations" , SpawnLocationController.SpawnLocationColors.Orange );
        ShowDirections();
    }

    private void OnPressedEndPortalGreen()
    {
        m_World.SendMessage( "OnShowLegalEndPortalLocations" , SpawnLocationController.SpawnLocationColors.Green );
        ShowDirections();
    }

    private void OnPressedDelete()
    {
        // Delete and Cancel notify m_World first, then close the whole menu.
        m_World.SendMessage( "OnDeleteInteractable" );
        Hide();
    }

    private void OnPressedCancel()
    {
        m_World.SendMessage( "OnCloseInteractableMenu" );
        Hide();
    }
}
