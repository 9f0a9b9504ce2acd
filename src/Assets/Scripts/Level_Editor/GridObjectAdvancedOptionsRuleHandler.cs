/*
 * Runs the two-step flow for a placed piece's advanced options: ShowAdvancedOptionsMenu opens the
 * portal or switch menu and turns off the editor's own menu and object creation, then a menu
 * callback highlights legal cells through the grid mediator. If any exist the state becomes
 * Choosing_Location and Update polls input each frame until a highlighted cell is tapped;
 * otherwise a message is shown and the menu closes. A tap creates an end portal or a gate there,
 * links it to the selected piece and resets the state. Because m_CurrentOption and
 * m_SelectedGridObject are set in ShowAdvancedOptionsMenu, it must run first.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GridObjectAdvancedOptionsRuleHandler : MonoBehaviour 
{
    /// <summary>
    /// None ignores input; Choosing_Location makes Update call DoInput every frame.
    /// </summary>
    private enum State
    {
        None,
        Choosing_Location
    }

    public LevelEditor m_LevelEditor;
    public GridMediator m_GridMediator;
    public GridObjectAdvancedOptionsMenu m_AdvancedOptionsMenu;
    public YesNoMenu m_YesNoMenu;
    public GridObject m_EndPortal;
    public GridObject m_Gate;

    private GridObjectAdvancedOption m_CurrentOption = null;
    private GridObject m_SelectedGridObject = null;
    private State m_CurrentState = State.None;
    /// <summary>
    /// Colour picked in the spawn menu, held until a cell is tapped and then handed to
    /// CreateEndPortal.
    /// </summary>
    private SpawnLocationController.SpawnLocationColors m_PortalColor;

    private State CurrentState { get { return m_CurrentState; } set { m_CurrentState = value; } }

    /// <summary>
    /// The selected GridObject is taken from the option's own GameObject, so option and piece are
    /// one object. For portals the piece's GetID value is cast to a colour so the menu opens on the
    /// current one.
    /// </summary>
    public void ShowAdvancedOptionsMenu(GridObjectAdvancedOption option)
    {
        m_CurrentOption = option;
        m_SelectedGridObject = m_CurrentOption.GetComponent<GridObject>();

        switch (option.m_AdvancedType)
        {
            case GridObjectAdvancedOptionsMenu.AdvancedType.Portal:
                m_AdvancedOptionsMenu.ShowSpawnMenu((SpawnLocationController.SpawnLocationColors)m_SelectedGridObject.GetID(), option.transform.position);                
                break;
            case GridObjectAdvancedOptionsMenu.AdvancedType.Switch:
                m_AdvancedOptionsMenu.ShowSwitchMenu(option.transform.position);
                break;
        }

        m_LevelEditor.ShowLevelEditorMenu(false);
        m_LevelEditor.EnableGridObjectCreation(false);
    }

    /// <summary>
    /// With no legal cell the menu closes at once, so Choosing_Location is entered only when there
    /// is something to pick.
    /// </summary>
    public void OnShowLegalGateLocations()
    {
        int numLegalPositions = m_GridMediator.ShowLegalGateCells();
        if (numLegalPositions > 0)
        {
            SetState(State.Choosing_Location);
        }
        else
        {
            m_YesNoMenu.Display(AceTranslator.Translate("Editor_NoGatePositions"));
            OnCloseInteractableMenu();
        }
    }

    public void OnShowLegalEndPortalLocations(SpawnLocationController.SpawnLocationColors spawnLocation)
    {
        m_PortalColor = spawnLocation;
         
        int numLegalPositions = m_GridMediator.ShowLegalPortalCells();
        if (numLegalPositions > 0)
        {
            SetState(State.Choosing_Location);
        }
        else
        {
            m_YesNoMenu.Display(AceTranslator.Translate("Editor_NoPortalPositions"));
            OnCloseInteractableMenu();
        }
    }

    /// <summary>
    /// Destroy takes effect after the current frame, so OnCloseInteractableMenu can still read the
    /// selected piece's transform, which is on this same GameObject.
    /// </summary>
    public void OnDeleteInteractable()
    {
        GameObject.Destroy(m_CurrentOption.gameObject);
        OnCloseInteractableMenu();
    }

    /// <summary>
    /// Undoes ShowAdvancedOptionsMenu: hides the menu and cell highlights, restores object creation
    /// and the editor menu, then passes the selected piece's cell to RemoveProp.
    /// </summary>
    public void OnCloseInteractableMenu()
    {
        m_AdvancedOptionsMenu.Hide();
        m_GridMediator.ShowCellPlanes(false);
        m_LevelEditor.EnableGridObjectCreation(true);
        m_LevelEditor.ShowLevelEditorMenu(true);
        m_LevelEditor.RemoveProp(m_GridMediator.GetCellFromPosition(m_SelectedGridObject.transform.position));
    }

    private void SetState(State state)
    {
        CurrentState = state;
    }

    void Update()
    {
        switch (CurrentState)
        {
            case State.Choosing_Location:
                DoInput();
                break;
            case State.None:
                break;
        }
    }

    void DoInput()
    {
        // Needs mouse button 0 held and exactly one touch. Only a cell whose plane is showing,
        // i.e. one highlighted as legal, is accepted; any other tap keeps the handler waiting.
        if (Input.GetMouseButton(0) && Input.touchCount == 1)
        {
            GridCell targetCell = m_LevelEditor.SelectTerrain();
            if (targetCell != null && targetCell.IsCellPlaneShowing())
            {
                m_LevelEditor.EnableGridObjectCreation(true);
                m_LevelEditor.ShowLevelEditorMenu(true);

                switch (m_CurrentOption.m_AdvancedType)
                {
                    case GridObjectAdvancedOptionsMenu.AdvancedType.Portal:
                        GridObject destObject = CreateEndPortal(targetCell, m_PortalColor);
                        LinkDestruction(m_SelectedGridObject, destObject);
                        break;
                    case GridObjectAdvancedOptionsMenu.AdvancedType.Switch:
                        GridObject gateObject = CreateGate(targetCell);
                        LinkGridObjects(m_SelectedGridObject, gateObject, m_GridMediator.m_Grid);
                        break;
                }

                // Returning to None stops DoInput, so one tap places exactly one object.
                SetState(State.None);
                m_GridMediator.ShowCellPlanes(false);
                m_AdvancedOptionsMenu.Hide();
            }
        }
    }

    /// <summary>
    /// Sets the template's mesh and MetaData to the colour before its type, mask layer and level go
    /// to CreateGridObject; the template keeps this colour afterwards.
    /// </summary>
    GridObject CreateEndPortal(GridCell targetCell, SpawnLocationController.SpawnLocationColors color)
    {
        m_EndPortal.ChangeMesh(color.ToString());
        m_EndPortal.MetaData = color.ToString();
		
		GridObject endPortalObject = m_LevelEditor.CreateGridObject(targetCell, m_EndPortal.ObjectType, m_EndPortal.GetTransitionMaskLayer(), m_EndPortal.Level, false, true);
        return endPortalObject;
    }

    GridObject CreateGate(GridCell targetCell)
    {
        GridObject gateObject = m_LevelEditor.CreateGridObject(targetCell, m_Gate.ObjectType, m_Gate.GetTransitionMaskLayer(), m_Gate.Level, false, true);
        return gateObject;
    }

    /// <summary>
    /// Each object gets a reference to the other through its DestroyLink component, so both must
    /// carry one, since GetComponent returns null otherwise.
    /// </summary>
    public static void LinkDestruction(GridObject go1, GridObject go2)
    {
        go1.GetComponent<DestroyLink>().SetLinkToDestroy(go2.gameObject);
        go2.GetComponent<DestroyLink>().SetLinkToDestroy(go1.gameObject);
    }

    /// <summary>
    /// Each object's MetaData is overwritten with the other's cell: a switch at 2,4 and a gate at
    /// 6,1 store "6,1" and "2,4". Destruction is then linked both ways.
    /// </summary>
    public static void LinkGridObjects(GridObject go1, GridObject go2, AceGrid grid)
    {
        GridCell go1Cell = grid.GetCellDataFromPos(go1.transform.position);
        GridCell go2Cell = grid.GetCellDataFromPos(go2.transform.position);

        go1.SetConnectionRowCol(go2Cell.Row, go2Cell.Col);
        go2.SetConnectionRowCol(go1Cell.Row, go1Cell.Col);

        LinkDestruction(go1, go2);
    }    
}
