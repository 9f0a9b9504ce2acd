/*
 * Edits one GridObject through a panel menu. ShowPanel shows the menu, labels it with the object's
 * display name, and stores the object. It then activates only the requested sub-panel.
 * ApplyButtonPressed copies the spawn color selection into the object's MetaData and mesh when the
 * spawn panel is the active one. Hide then forgets the stored object.
 */
using UnityEngine;
using System;

public class GridObjectOptionsMenu : AceMenu
{
    /// <summary>
    /// These values index m_ComboBoxes, and the Panels values index m_Panels, so the arrays must be
    /// ordered to match.
    /// </summary>
    private enum ComboBoxes
    {
        SpawnColor = 0,
    }

    public enum Panels
    {
        Spawn = 0,
    }


    public UIPanel m_MainPanel;
    public UIPanel[] m_Panels;

    public AceMenuItemComboBox[] m_ComboBoxes;

    public AceMenuItemText m_GridObjectNameLabel;
    private GridObject m_GridObjectToModify;


    public UIPanel MainPanel
    {
        get { return m_MainPanel; }
    }

    public UIPanel SpawnPanel
    {
        get { return m_Panels[(int)Panels.Spawn]; }
    }

    private AceMenuItemComboBox SpawnColorComboBox 
    {
        get { return m_ComboBoxes[(int)ComboBoxes.SpawnColor]; }
    }


    public void ShowPanel( Panels panelType , GridObject gridObject )
    {
        Show();

        m_GridObjectNameLabel.Text = gridObject.DisplayName;

        m_GridObjectToModify = gridObject;

        MainPanel.gameObject.SetActive( true );

        // Every panel is turned off first, so only the requested one ends up visible.
        Array.ForEach( m_Panels , p => p.gameObject.SetActive( false ) );
        m_Panels[ (int)panelType ].gameObject.SetActive( true );
    }


    private void ApplyButtonPressed()
    {
        // Apply acts only when the spawn panel is showing. With any other panel it just hides the
        // menu.
        if( SpawnPanel.gameObject.activeSelf )
        {
            m_GridObjectToModify.MetaData = SpawnColorComboBox.Selection;
            m_GridObjectToModify.ChangeMesh( SpawnColorComboBox.Selection );
        }

        Hide();
    }

    public override void Hide()
    {
        // The reference is dropped before the base Hide runs, so a later Apply needs a new
        // ShowPanel call.
        m_GridObjectToModify = null;
        base.Hide();
    }
}
