/*
 * Runs a grid level editor. Each frame while the RTS camera is active, a held press places the
 * selected terrain, cliff or prop in the cell under the cursor. CreateGridObject hands each
 * request to a prop, floor or cliff handler. Those handlers share SetupGridObject, which enforces
 * limits, assigns spawn colours and materials, applies rules and registers the object in the grid.
 * PlaceGridObject then calls CreateGridObject back on the eight neighbours to rebuild their
 * transition masks and generate cliffs. A cache of limited-quantity objects follows creations,
 * prop removals, loads and resets, and menu callbacks handle themes, saving, loading, play-testing
 * and upload.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour
{
    public AceGrid m_Grid 					= null;
	public AceRTSCamera m_RTSCamera 		= null;
	public Level_IO m_LevelIO 				= null;
	public Camera m_Camera 					= null;
	public Camera m_OrthCamera 				= null;
	public GameObject m_HighlightedCell 	= null;
	public LevelEditorMenu m_LevelEditorMenu = null;
	public SaveLoadMenu m_SaveLoadMenu = null;
	public GridObjectOptionsMenu m_GridObjectOptionsMenu = null;	
	public LevelConstructionData m_ConstructionData = null;
	public LevelSettingsManager m_LevelSettingsManager = null;
	public Water m_Water = null;
	public YesNoMenu m_YesNoMenu = null;
	public InputBoxMenu m_LevelNameMenu = null;
	public SpawnLocationController m_SpawnController = null;
	public GridObjectAdvancedOptionsRuleHandler m_AdvancedOptionsRuleHandler = null;
	public VariableModifierMenu m_VarModMenu = null;
	public GridMediator m_GridMediator = null;
	public LevelDispatcher m_LevelDispatcher = null;
	public LevelUploader m_LevelUploader = null;
	public LevelRules m_LevelRules = null;
	
	
    /// <summary>
    /// Index resolved from the display name by OnGridObjectSelectionChange; it falls back to 0 when
    /// the name is not found.
    /// </summary>
    int m_SelectedGridObject = 0;
	int m_SelectedTextureSet = 0;
	/// <summary>
	/// Cleared by SelectTerrain when the cursor ray hits a GUI layer, and set again by DoInput on
	/// the next left-button release, so a press that starts on the GUI never paints terrain.
	/// </summary>
	bool m_Allow3dInput = true;
	/// <summary>
	/// Cleared for half a second by the InputBlocker coroutine after a combo box choice, so the
	/// click that closes the box doesn't also place an object.
	/// </summary>
	bool m_Allow3dInput2 = true;
	/// <summary>
	/// Remembers the cell painted during the current drag so holding the button over one cell
	/// doesn't rebuild it every frame; it is cleared on button release.
	/// </summary>
	GridCell m_LastCellClicked = null;
	string m_CurrentLevelPath = string.Empty;
	string m_CurrentLevelFileName = string.Empty;
	/// <summary>
	/// Scratch arrays of the eight neighbours, indexed by (int)AceGrid.GridNeighbor and filled by
	/// Grid.GetNeighborGridObjects. Keeping them separate per task and per level means, for
	/// example, that the cliff lookup inside PlaceGridObject's loop does not overwrite the array
	/// being looped over.
	/// </summary>
	GridObject[] m_GridObjectNeighbors = new GridObject[8];
	GridObject[] m_GridObjectNeighborsLevel1 = new GridObject[8];
	GridObject[] m_DeletionNeighbors = new GridObject[8];
	GridObject[] m_DeletionNeighborsLevel1 = new GridObject[8];
	GridObject[] m_CliffNeighbors = new GridObject[8];
	GridObject[] m_CliffNeighborsLevel1 = new GridObject[8];
	/// <summary>
	/// Same-type neighbours collected by PlaceGridObject and rebuilt only after the placed object's
	/// own final mask is known.
	/// </summary>
	List<DeferredNeighbors> m_DeferredNeighbors = new List<DeferredNeighbors>();
	/// <summary>
	/// Counts limited objects by display name and also supplies the start points used to work out
	/// free spawn colours.
	/// </summary>
	GridObjectCache m_LimitedQuanityObjects = new GridObjectCache();
	bool m_GridObjectCreationEnabled = true;
	
	public AceGrid Grid { get { return m_Grid; } }	
	
	/// <summary>
	/// Resolved from the menu's current display name on every read, so it always reflects the live
	/// menu selection.
	/// </summary>
	GridObject SelectedGridObject { get {return m_ConstructionData.GetGridObjectByDisplayName(m_LevelEditorMenu.SelectedGridObjectDisplayName); } }	
	LevelConstructionData.LevelEditorSkinData SelectedTheme { get {return m_ConstructionData.GetTextureSetByIndex(m_SelectedTextureSet); } }	
	string SelectedThemeName { get {return m_ConstructionData.GetTextureSetByIndex(m_SelectedTextureSet).m_DisplayName; } }
	
	// Flag used to kill all grid object creation, regardless of the desired object's
	// transparency setting.
	private bool GridObjectCreationEnabled {
		get { return m_GridObjectCreationEnabled; }
		set { m_GridObjectCreationEnabled = value; }
	}
	
	public string CurrentLevelPath {
		get { return m_CurrentLevelPath; }
	}
	
	/// <summary>
	/// The load callback is registered before any level is loaded, so objects created by the load
	/// are counted in the limited-quantity cache.
	/// </summary>
	void Start()
	{
		EnableCameraPanning( false );
		m_LevelEditorMenu.SetEndLocationPropEnabled( false );	// an end portal is placed through its start's advanced options
		m_LevelIO.SetOnGridObjectCreatedCallback( GridObjectLoaded );
		
		if( !String.IsNullOrEmpty( PersistentData.Get().LevelToLoadPath ) )
		{
			OnLoadLevel( PersistentData.Get().LevelToLoadPath );
		}
	}
	
	/// <summary>
	/// Casts through the orthographic camera first so GUI elements take precedence. A GUI hit
	/// blocks 3D input until the button is released and returns null. Null is also returned while
	/// input is blocked; otherwise the result is the grid cell under the mouse.
	/// </summary>
	public GridCell SelectTerrain()
	{
		Ray mine = m_OrthCamera.ScreenPointToRay( Input.mousePosition );
		RaycastHit hit;
		
		if( Physics.Raycast( mine,
							 out hit,
							 Mathf.Infinity,
						     Utils.NameToShiftedLayer( "GUI" ) | Utils.NameToShiftedLayer( "GUI3D" )) )
		{
			BlockInput();
			return null;
		}
		
		if( !m_Allow3dInput )
			return null;
		
		return m_Grid.GetCellDataFromMouseRay();
	}
	
	void BlockInput()
	{
		m_Allow3dInput = false;
	}
	
	void UnblockInput()
	{
		m_Allow3dInput = true;
	}
	
	IEnumerator InputBlocker(float seconds)
	{
		m_Allow3dInput2 = false;
		yield return new WaitForSeconds(seconds);
		
		m_Allow3dInput2 = true;
	}
		
	void Update()
	{
		// Enable3dCamera toggles this object, which stops or resumes all editing input.
		if(m_RTSCamera.gameObject.activeSelf)
		{
			DoInput();
		}
	}
	
	void DoInput()
	{
		// GUI Input has priority over 3d Input.
		// When GUI Input begins, block 3d Input until mouse button is let go.
		if( !m_Allow3dInput )
		{
			if( Input.GetMouseButtonUp(0) )
			{
				UnblockInput();
			}
			
			return;
		}
		
		// Just finished doing a combo click so we need to inhibit this cycle from doing any input
		if( !m_Allow3dInput2 )
			return;
		
		// Placement needs the left button held and exactly one active touch; the same cell is not
		// placed twice within one drag.
		if( Input.GetMouseButton(0) && Input.touchCount == 1 )
		{
			GridCell clickedCell = SelectTerrain();
			
			if( clickedCell != null && clickedCell != m_LastCellClicked && !IsCellInMargin(clickedCell) )
			{
				m_LastCellClicked = clickedCell;
				
				CreateGridObject( clickedCell, 
								  SelectedGridObject.ObjectType, 
								  SelectedGridObject.GetTransitionMaskLayer(),
								  SelectedGridObject.Level,
								  true,
								  true );
			}
		}
		
		if( Input.GetMouseButtonUp(0) )
		{
			m_LastCellClicked = null;
		}
	}
	
	/// <summary>
	/// Level-1 objects need a two-cell border and level-0 objects a one-cell border. For example,
	/// on a 20-row grid, level 0 rejects rows 0 and 19, and level 1 rejects rows 0, 1, 18 and 19.
	/// </summary>
	private bool IsCellInMargin( GridCell cell )
	{
		// Prevent user from creating terrain in the margin
		return IsCellInMargin( cell, SelectedGridObject.Level == 1 ? 2 : 1 );
	}
	
	private bool IsCellInMargin( GridCell cell, int margin )
	{
		return (cell.Row < margin ||
			    cell.Col < margin ||
			    cell.Row >= Grid.NumRows - margin ||
			    cell.Col >= Grid.NumCols - margin);
	}
	
	/// <summary>
	/// Editor-only grid overlay with one line per cell at z = 0..NumRows-1 along x and at x =
	/// 0..NumCols-1 along z.
	/// </summary>
	void OnDrawGizmos()
	{
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		
		for(int row = 0; row < m_Grid.NumRows; row++)
		{
			start.Set(0,0,row);
			end.Set(m_Grid.NumCols, 0, row);
			
			Gizmos.DrawLine(start, end);
		}
		
		for(int col = 0; col < m_Grid.NumCols; col++)
		{
			start.Set(col,0,0);
			end.Set(col, 0, m_Grid.NumRows);
			
			Gizmos.DrawLine(start, end);
		}
	}
	
	// targetCell - the intended location to place this object
	// objectType - type of GridObject to create
	// mask - the transition configuration for this object
	// level - this object's base level
	// doTerrainMasking - flag whether this function should propogate to handle other terrains
	// removeProp - flag whether we should clear any props we are in the process of creating terrain
	//				on top of.  We push this flag on top of other calling functions because 
	//				sometimes, when we are creating terrain on top of prop, we know if it was a level1 
	//				prop or not so we know already whether to remove it or not.  In cases where
	//				we don't, it's not a biggie, because this function will check, but in the future
	//				we should try to know so that we don't have to do another GetNeighborGridObjects call
	//				every time.
	//				As well, we load in level1 props here without any props below it and we check for that
	//				down below.  We also want to prevent that case from deleting the prop.  There is no prop
	//				under it to delete.  If there were I think we would be deleting it.
	public GridObject CreateGridObject( GridCell targetCell,
										GridObject.GridObjectType objectType, 
								  		int mask,
										int level,
										bool doTerrainMasking,
									  	bool removeProp )
	{
		// Returns null when creation is switched off, for the eraser, and for unhandled types. Any
		// non-null result marks the level as no longer perfected because its layout changed.
		if( !GridObjectCreationEnabled )
			return null;
		
		
		GridObject gridObj = null;
		switch( objectType )
		{
		case GridObject.GridObjectType.Prop: 
			{
				gridObj = HandlePropCreation(  targetCell, mask );
				break;
			}
		case GridObject.GridObjectType.Eraser:		
			{
				// Handle either terrain or props, which ever is there.
				ClearGridCell( targetCell );
				break;
			}
		case GridObject.GridObjectType.Stone: 	// fall through
		case GridObject.GridObjectType.Grass: 
			{
				gridObj = HandleFloorCreation( targetCell, objectType, mask, level, doTerrainMasking, removeProp );
				break;
			}
		case GridObject.GridObjectType.Cliff: 
			{
				gridObj = HandleCliffCreation( targetCell, mask, level, doTerrainMasking );
				break;
			}
		default: 
			{
				Debug.LogError( string.Format("CreateGridObject failed because of un-hanlded GridObjectType {0}", objectType));
				break;
			}
		}
		
		if( gridObj != null )
		{
			m_LevelSettingsManager.HasBeenPerfected = false;
		}
		
		return gridObj;
	}
	
	// Propogate the created terrain or floor to other objects which are affected.
	void PlaceGridObject( GridCell targetCell, GridObject gridObj, bool createNeighbors )
	{
		// Each pass covers one neighbourhood: the neighbours at the placed object's level are
		// read, the placed object and its neighbours are recreated with merged masks, and the
		// calls made from here pass doTerrainMasking false, so the floor and cliff handlers don't
		// start a further pass from them. Nothing happens when the neighbour lookup fails.
		GridObject[] gridObjNeighbors = (gridObj.Level == 0) ? m_GridObjectNeighbors : m_GridObjectNeighborsLevel1;
		if( !Grid.GetNeighborGridObjects( gridObj.transform.position, gridObj.Level, ref gridObjNeighbors ) )
			return;
		
		// Handle deferred until end.  Our neighbors could be spawned (probably are) because of us.
		m_DeferredNeighbors.Clear();

		int newMask = 0;
		for(int i = 0; i < gridObjNeighbors.Length; i++)
		{			
			AceGrid.GridNeighbor dir = (AceGrid.GridNeighbor)i;
			GridObject neighbor = gridObjNeighbors[i];
			GridCell neighborCell = Grid.GetNeighbor( targetCell, dir );
			if( neighborCell == null )
				continue;	// ignore dynamically generated corners.  They only exist when we center on them
							// and compute their neighbors on the fly for dynamic generation of cliffs
			
			if( (neighbor == null && createNeighbors) || (neighbor != null && neighbor.ObjectType == GridObject.GridObjectType.Cliff) )
			{
				// Force a neighbor to be created so our terrain can see it and determine if it needs to modify itself
				GridObject[] cliffNeighbors = (gridObj.Level == 0) ? m_CliffNeighbors : m_CliffNeighborsLevel1;
				Grid.GetNeighborGridObjects( neighborCell, gridObj.Level, ref cliffNeighbors);
				neighbor = HandleCliffCreation( neighborCell,
											    GetCliffMask( cliffNeighbors ),
											    gridObj.Level,
												false );
			}
			
			if( neighbor == null )
				continue;
			
			// Empty neighbors don't need transition masks.
			if( gridObj.GetTransitionMaskLayer() == 0 && neighbor.GetTransitionMaskLayer() == 0 )
				continue;
			
			// Completely full neighbors don't either.
			if( gridObj.GetTransitionMaskLayer() == GridObject.AllTransitionFlagsOnValue() && 
				neighbor.GetTransitionMaskLayer() == GridObject.AllTransitionFlagsOnValue() )
				continue;
			
			// Handle props higher than this gridObject
			// Props aren't connected to each other and don't propogate masks.
			if( (int)gridObj.ObjectType > (int)neighbor.ObjectType )
			{
				CreateGridObject( neighborCell, 
								  neighbor.ObjectType, 
								  GridObject.CalculateTransitionMask( gridObj.GetTransitionMaskLayer(),
										  							  neighbor.GetTransitionMaskLayer(),
										  							  dir ),
								  neighbor.Level,
								  false,
								  false );
				continue;
			}
			
			// Defer same types until later
			if( gridObj.ObjectType == neighbor.ObjectType && (int)gridObj.ObjectType == 0 )
			{
				m_DeferredNeighbors.Add( new DeferredNeighbors( neighbor, dir ) );
				continue;
			}
				
			// Propogate this transition to prop layers
			// Props aren't connected to each other and don't propogate masks.						   
			newMask |= GridObject.CalculateTransitionMask( neighbor.GetTransitionMaskLayer(), 
						   						  		   gridObj.GetTransitionMaskLayer(),
						   						  		   Grid.GetOppositeNeighbor( dir ) );
		}
		
		// Only update this terrain if it has new bits to mask
		if( newMask != 0 )
		{
			CreateGridObject( targetCell, 
							  gridObj.ObjectType, 
							  newMask,
							  gridObj.Level,
							  false,
							  false );
		}
		
		// Handle deferred
		for( int i = 0; i < m_DeferredNeighbors.Count; i++ )
		{
			CreateGridObject( Grid.GetNeighbor( targetCell, m_DeferredNeighbors[i].direction ), 
							  m_DeferredNeighbors[i].neighbor.ObjectType, 
							  GridObject.CalculateTransitionMask( newMask,
									  							  m_DeferredNeighbors[i].neighbor.GetTransitionMaskLayer(),
									  							  m_DeferredNeighbors[i].direction ),
							  m_DeferredNeighbors[i].neighbor.Level,
							  false,
							  false );	
		}
	}
	
	/// <summary>
	/// Gives the bits of one corner flag in the object's mask, or 0 when there is no object.
	/// </summary>
	int GetCornerValue( GridObject gridObject, GridObject.TransitionMask corner )
	{
		return ( gridObject == null ) ? 0 : gridObject.GetTransitionMaskLayer() & (int)corner;
	}
	
	GridObject GetByDirection( GridObject[] neighbors, AceGrid.GridNeighbor dir )
	{
		return neighbors[(int)dir];
	}
	
	/// <summary>
	/// Cells that are empty or hold a cliff, either as terrain or as prop, are left untouched.
	/// Otherwise the prop is removed if there is one, and the terrain if not. Level-1 removals and
	/// all terrain removals then rework the neighbourhood at the same level.
	/// </summary>
	void ClearGridCell( GridCell targetCell )
	{
		if( !targetCell.HasTerrain || targetCell.CellTerrain.ObjectType == GridObject.GridObjectType.Cliff )
			return;
		
		if( targetCell.HasProp && targetCell.CellProp.ObjectType == GridObject.GridObjectType.Cliff )
			return;
			
		int level = 0;
		if( targetCell.HasProp )
		{
			level = targetCell.CellProp.Level;
			RemoveProp( targetCell );
			
			// A deleted level0 prop doesn't affect its neighbors.
			// Only a deleted level1 prop needs its Level1 neighbors cleaned up.
			if( level == 0 )
			{
				return;
			}
		}
		else
		{
			level = targetCell.CellTerrain.Level;
			RemoveTerrain( targetCell, true );
		}
		
		// Adjacent cliffs only existed to border the removed object. Level-0 cliffs live in the
		// terrain slot and level-1 cliffs in the prop slot, which decides whether RemoveTerrain or
		// RemoveProp deletes them.
		GridObject[] neighbors = (level == 0) ? m_DeletionNeighbors : m_DeletionNeighborsLevel1;
		if( !Grid.GetNeighborGridObjects( targetCell, level, ref neighbors) )
			return;
		
		bool needsTransition = false;
		for( int i = 0; i < neighbors.Length; i++)
		{
			AceGrid.GridNeighbor dir = (AceGrid.GridNeighbor)i;
			
			GridObject neighbor = neighbors[i];
			if( neighbor == null )
				continue;
			
			GridCell neighborCell = Grid.GetNeighbor( targetCell, dir );
			if( neighbor.ObjectType == GridObject.GridObjectType.Cliff )
			{
				// Delete this cliff
				if( level == 0 )
				{
					RemoveTerrain( neighborCell, true );
				}
				else
				{
					RemoveProp( neighborCell );
				}
			}
			else
			{
				needsTransition = true;
			}
		}
		
		// Any remaining solid neighbour needs a border, so the cleared cell itself becomes a cliff
		// with full masking. The neighbour array is read again first so it reflects the deletions.
		if( needsTransition )
		{
			// Fill in chunk with cliffs
			neighbors = (level == 0) ? m_DeletionNeighbors : m_DeletionNeighborsLevel1;
			Grid.GetNeighborGridObjects( targetCell, level, ref neighbors);
			GridObject chunk = HandleCliffCreation( targetCell,
								  					GetCliffMask( neighbors ),
												  	level,
													true );
		}
		
		// Neighbours that are empty or cliffs in the array as last filled may now border solid
		// ground differently. Each one is recomputed from its own neighbours and rebuilt as a
		// cliff only when the mask is nonzero.
		for( int i = 0; i < neighbors.Length; i++)
		{
			// Was it empty or a cliff before this function?  If so ... 
			// Maybe it can change states now.
			if( ( neighbors[i] != null ) && 
				( neighbors[i].ObjectType != GridObject.GridObjectType.Cliff ) )
				continue;						
					
			AceGrid.GridNeighbor dir = (AceGrid.GridNeighbor)i;
			GridCell neighborCell = Grid.GetNeighbor( targetCell, dir );
			
			GridObject[] gridObjNeighbors = (level == 0) ? m_GridObjectNeighbors : m_GridObjectNeighborsLevel1;
			Grid.GetNeighborGridObjects( neighborCell, level, ref gridObjNeighbors);
			
			int mask = GetCliffMask( gridObjNeighbors );
			
			if( mask == 0 )
				continue;
		
			HandleCliffCreation( neighborCell,
								 mask,
								 level,
								 false );			
		}
	}
	
	/// <summary>
	/// Builds a cliff mask from the eight neighbours. A solid neighbour, meaning one that is
	/// neither a cliff nor an eraser, switches on the three flags along the edge listed per
	/// direction, or a single corner flag for a diagonal. For example, solid ground to the Left
	/// sets top-right, middle-right and bottom-right. A cliff neighbour adds its own mask
	/// translated through the opposite direction. An all-empty neighbourhood gives 0.
	/// </summary>
	int GetCliffMask( GridObject[] cliffNeighbors )
	{
		int mask = 0;
		
		for(int i = 0; i < cliffNeighbors.Length; i++)
		{
			AceGrid.GridNeighbor dir = (AceGrid.GridNeighbor)i;
			GridObject go = GetByDirection( cliffNeighbors, dir );
			
			if( go == null )
				continue;		
			
			if( go.ObjectType != GridObject.GridObjectType.Cliff &&
				go.ObjectType != GridObject.GridObjectType.Eraser )
			{
				switch( dir )
				{				
				case AceGrid.GridNeighbor.Above:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Bottom_Left | (int)GridObject.TransitionMask.Bottom_Center | (int)GridObject.TransitionMask.Bottom_Right );//bl,bc,br
					break;
				case AceGrid.GridNeighbor.Below:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Top_Left | (int)GridObject.TransitionMask.Top_Center | (int)GridObject.TransitionMask.Top_Right );//tl,tc,tr
					break;
				case AceGrid.GridNeighbor.Left:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Top_Right | (int)GridObject.TransitionMask.Middle_Right | (int)GridObject.TransitionMask.Bottom_Right );//tr,cr,br
					break;
				case AceGrid.GridNeighbor.Right:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Top_Left | (int)GridObject.TransitionMask.Middle_Left | (int)GridObject.TransitionMask.Bottom_Left );//tl,cl,bl
					break;
				case AceGrid.GridNeighbor.Left_Above:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Bottom_Right );//br
					break;
				case AceGrid.GridNeighbor.Left_Below:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Top_Right );//tr
					break;
				case AceGrid.GridNeighbor.Right_Above:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Bottom_Left );//bl
					break;
				case AceGrid.GridNeighbor.Right_Below:
					Utils.TurnFlagOn( ref mask, (int)GridObject.TransitionMask.Top_Left );//tl
					break;
				}
			}
			else
			{
				mask |= GridObject.CalculateTransitionMask( go.GetTransitionMaskLayer(), 0, Grid.GetOppositeNeighbor(dir));
			}
		}
		
		return mask;
	}
	
	/// <summary>
	/// An existing level-1 prop blocks a new level-0 prop and the call returns null, while an
	/// existing level-0 prop is replaced. The prop is built from the selected theme, so its look
	/// follows the current theme.
	/// </summary>
	GridObject HandlePropCreation( GridCell targetCell, int mask )
	{
		// Prop, not transitioned, immediately delete terrains below it.
		if( targetCell.HasProp )
		{
			// There is already a level1 object in this location, so don't create this level0 object.
			if( targetCell.CellProp.Level > 0 )
			{
				return null;
			}
			
			// Delete the level0 prop here
			RemoveProp(targetCell);
		}
		
		Vector3 pos = m_Grid.GetPosFromCellData( targetCell );
        GridObject propGo = m_ConstructionData.CreateThemeProp( SelectedThemeName, mask, pos, m_ConstructionData.transform );
		if( propGo != null )
		{
			SetupGridObject( targetCell, propGo );
		}
		
		return propGo;
	}
	
	GridObject HandleCliffCreation( GridCell targetCell, int mask, int level, bool doTerrainMasking )
	{
		// The cliff is built before the slot is emptied. Level 0 clears the terrain but keeps any
		// prop, and level 1 clears the prop slot. The slot is emptied even when construction
		// returns null.
		Vector3 pos = m_Grid.GetPosFromCellData( targetCell );
		GridObject cliffGo = m_ConstructionData.CreateGridObject( GridObject.GridObjectType.Cliff, mask, level, pos, m_ConstructionData.transform );
		
		if( level == 0 )
		{
			RemoveTerrain( targetCell, false );
		}
		else
		{
			RemoveProp( targetCell );
		}
		
		if( cliffGo != null )
		{
			SetupGridObject( targetCell, cliffGo );
			
			if( doTerrainMasking )
			{
				PlaceGridObject( targetCell, cliffGo, false );
			}
		}
		
		return cliffGo;
	}
	
	/// <summary>
	/// Only Stone and Grass are accepted. At level 0, a level-1 Stone prop on the cell is fully
	/// cleared through ClearGridCell and any other level-1 prop is left in place. Without a level-1
	/// prop, the old terrain is removed, together with its prop only when removeProp is set. Level
	/// 1 clears only the prop slot. Masking here passes createNeighbors true, so empty neighbours
	/// receive cliffs.
	/// </summary>
	GridObject HandleFloorCreation( GridCell targetCell, GridObject.GridObjectType type, int mask, int level, bool doTerrainMasking, bool removeProp )
	{	
		if( type != GridObject.GridObjectType.Stone && type != GridObject.GridObjectType.Grass )
			return null;
		
		Vector3 pos = m_Grid.GetPosFromCellData( targetCell );
		
		if( level == 0 )
		{
			if( targetCell.HasProp && targetCell.CellProp.Level > 0 )
			{
				if( targetCell.CellProp.ObjectType == GridObject.GridObjectType.Stone )
				{
					ClearGridCell( targetCell );
				}
			}
			else
			{
				RemoveTerrain( targetCell, removeProp );
			}
					
		}		
		else
		{
			RemoveProp( targetCell );
		}
		
		GridObject go = m_ConstructionData.CreateGridObject( type, mask, level, pos, m_ConstructionData.transform );
		if( go != null )
		{
			SetupGridObject( targetCell, go );
				
			if( doTerrainMasking )
			{
				PlaceGridObject( targetCell, go, true );
			}
		}
		
		return go;
	}
	
	void SetupGridObject( GridCell targetCell, GridObject gridObj )
	{		
		if( gridObj == null )
			return;
		
		// Free colours are read before this object joins the limited cache, so the new start point
		// does not count as taking a colour.
		List<SpawnLocationController.SpawnLocationColors> availableColors = null;
		if( gridObj.StartPoint )
		{
			availableColors = GetAvailableSpawnColors();
		}
		
		if( gridObj.IsLimitedAmount )
		{
			// The count already held is compared against Limit. For example, with Limit 1 and one
			// existing object, 1 >= 1 rejects the new one. It is destroyed before it reaches the
			// grid.
			if( IsOverLimit( targetCell, gridObj ) )
			{
				m_YesNoMenu.Display( string.Format( "Only {0} {1}'s are allowed per level",
												    gridObj.Limit,
												    gridObj.DisplayName ) );
				
				Destroy(gridObj.gameObject);
				return;
			}
			
			m_LimitedQuanityObjects.Add( gridObj );
		}
		
		if( gridObj.StartPoint )
		{
			// The lowest free colour becomes both the mesh variant and the saved metadata.
			if( availableColors.Count > 0 )
			{
				string metadata = availableColors[0].ToString();					
				gridObj.ChangeMesh( metadata );
				gridObj.SetMetaData( metadata );
			}
			else
			{
				Destroy( gridObj.gameObject );
			}
		}
		
		// Non-props and level-1 props use the theme's terrain material, and only level-0 props use
		// the prop material.
		gridObj.SetMaterial( gridObj.IsProp ? ((gridObj.Level > 0) ? SelectedTheme.m_TerrainMat : SelectedTheme.m_PropMat) : SelectedTheme.m_TerrainMat );
		
		if( gridObj.Rotateable )
		{
			// Random.Range on ints excludes the upper bound, giving 0, 90, 180 or 270 degrees.
			gridObj.transform.Rotate( 0, UnityEngine.Random.Range(0, 4)*90, 0 );	// Rotate a random amount
		}
		
		GridObjectRule[] rules = gridObj.GetComponents<GridObjectRule>();

		for(int i = 0; i < rules.Length; i++)
		{
			rules[i].ApplyRule(targetCell, this);
		}
		
		// Level-1 objects of any kind occupy the cell's prop slot, which is why level-1 removal
		// elsewhere goes through RemoveProp.
		bool isProp = gridObj.IsProp || gridObj.Level > 0;
		m_Grid.SetGridCell( targetCell, gridObj, isProp );
		
		if( gridObj.HasAdvancedOptions )
		{
			ShowAdvancedOptionsMenu( gridObj );
		}
	}
	
	void ShowSpawnPointMenu( GridObject gridObject )
	{		
		m_GridObjectOptionsMenu.ShowPanel( GridObjectOptionsMenu.Panels.Spawn, gridObject );		
	}
	
	// Find out if a grid has enough space to make a multispace tower
	bool CanGridObjectFit( GridCell targetCell, GridObject template )
	{
		GridCell cellData = null;
        for (int i = 0; i < template.Width; i++)
        {
            for (int j = 0; j < template.Depth; j++)
            {
                cellData = m_Grid.GetCellData(targetCell.Row + i, targetCell.Col + j);
				
                if (cellData == null)
                {
					return false;
                }
            }
        }
		
		return true;
	}
	
	bool IsOverLimit( GridCell targetCell, GridObject gridObj )
	{
		return m_LimitedQuanityObjects.GetNumGridObjects( gridObj.DisplayName ) >= gridObj.Limit;
	}
	
	// Getters for grid objects LimitedQuantityCache
	public List<GridObject> GetStartPoints()
	{
		return m_LimitedQuanityObjects.GetStartPoints();
	}
	
	public int GetNumStars()
	{
		// The counts are keyed by display name, so these strings must match the objects'
		// DisplayName values.
		return m_LimitedQuanityObjects.GetNumGridObjects( "Star" );
	}
	
	public int GetNumStartPoints()
	{
		return m_LimitedQuanityObjects.GetNumGridObjects( "Start Point" );
	}
	
	List<SpawnLocationController.SpawnLocationColors> GetAvailableSpawnColors()
	{
		// Starts from every colour 0..MAX_SPAWN_LOCATIONS-1 in ascending order and removes each
		// colour whose value equals a start point's ID. List.Remove ignores IDs that are not
		// present. The first entry left is the lowest free colour.
		List<SpawnLocationController.SpawnLocationColors> availableColors = new List<SpawnLocationController.SpawnLocationColors>((int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS);
		for( int i = 0; i < (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS; i++ )
		{
			availableColors.Add((SpawnLocationController.SpawnLocationColors)i);
		}
		
		List<GridObject> startPoints = GetStartPoints();
		for(int i = 0; i < startPoints.Count; i++)
		{
			availableColors.Remove( (SpawnLocationController.SpawnLocationColors)startPoints[i].GetID() );
		}
			
		return availableColors;
	}
	
	void ShowAdvancedOptionsMenu( GridObject gridObj )
	{
		// A GridObjectAdvancedOption component takes precedence. Sinker and Taunter objects
		// instead get a numeric slider from 0 to their maximum, starting at the game default. The
		// chosen value returns through OnVariableModifierMenuClosed.
		GridObjectAdvancedOption advOptions = gridObj.GetComponent<GridObjectAdvancedOption>();
		if( advOptions != null )
		{
			m_RTSCamera.CenterPointOnScreen( gridObj.transform.position );
			m_AdvancedOptionsRuleHandler.ShowAdvancedOptionsMenu( advOptions );
		}
		else if( gridObj.GetComponent<Sinker>() )
		{
			m_VarModMenu.Display( AceTranslator.Translate("Sink_Time"), 
								  GameDefines.StartingSinkingSpikeTime,
								  0.0f,
								  GameDefines.MaxSinkingSpikeTime,
								  gridObj.gameObject,
								  new VariableModifierMenu.OnMenuClosed(OnVariableModifierMenuClosed) );
		}
		else if( gridObj.GetComponent<Taunter>() )
		{
			m_VarModMenu.Display( AceTranslator.Translate("Health"), 
								  GameDefines.StartingCreepCrowHealth,
								  0.0f,
								  GameDefines.MaxCreepCrowHealth,
								  gridObj.gameObject,
								  new VariableModifierMenu.OnMenuClosed(OnVariableModifierMenuClosed) );
		}
		else
		{
			Debug.LogError( "Trying to show advanced options menu on gridObj " + gridObj.name + 
							" and it doesn't have a GridObjectAdvancedOption component" );
		}
	}
	
	void OnVariableModifierMenuClosed( GameObject go, float resultingVal )
	{
		GridObject gridObj = go.GetComponent<GridObject>();
		if( gridObj != null )
		{
			// The chosen value is stored as text in the object's metadata.
			gridObj.MetaData = resultingVal.ToString();
		}
		else
		{
			Debug.LogError( "OnVariableModifierMenuClosed failed" );
		}
	}
	
	class DeferredNeighbors
	{
		public GridObject neighbor;
		public AceGrid.GridNeighbor direction;
		public DeferredNeighbors( GridObject _neighbor, AceGrid.GridNeighbor _direction )
		{
			neighbor = _neighbor;
			direction = _direction;
		}			
	}
	
	void OnDoubleClick()
	{		
		
	}
	
	void Reset()
	{
		// Clearing the path and file name makes the next save open the save dialog. Clearing the
		// cache lets limits and spawn colours start over.
		m_CurrentLevelPath = string.Empty;
		m_CurrentLevelFileName = string.Empty;
		m_LevelSettingsManager.Reset();
		m_Grid.ClearCells();
		
		m_LimitedQuanityObjects.Clear();
	}
	
	public void ShowLevelEditorMenu( bool show )
	{
		m_LevelEditorMenu.Hide(!show);
	}
	
	public void EnableCameraPanning( bool enable )
	{
		m_RTSCamera.ScrollingEnabled = enable;
	}
	
	public void EnableGridObjectCreation( bool enable )
	{
		GridObjectCreationEnabled = enable;
	}
	
	public void Enable3dCamera( bool enable )
	{
		m_RTSCamera.gameObject.SetActive( enable );
	}
	
	public void RemoveProp( GridCell cell )
	{
		// The cache entry is dropped while CellProp can still be read, before the cell discards
		// the prop.
		if( cell.HasProp && cell.CellProp.IsLimitedAmount )
		{
			m_LimitedQuanityObjects.Remove( cell.CellProp );
		}
		
		cell.RemoveProp();
	}
	
	void RemoveTerrain( GridCell cell, bool removeProp )
	{		
		// The same flag also tells the cell whether to discard its prop along with the terrain.
		if( removeProp )
		{
			RemoveProp( cell );
		}
		
		cell.RemoveTerrain( removeProp );
	}
	
	void OnShowWaveEditor( bool show )
	{		
		if( show )
		{		
			m_LevelSettingsManager.SetNumSpawnLocations( GetAvailableSpawnColors() );
		}
	}
	
	void ComboBoxOptionSelected()
	{
		// Coroutines started by name can be stopped by name, so each new selection restarts the
		// half-second block instead of stacking blocks.
		StopCoroutine( "InputBlocker" );
		StartCoroutine( "InputBlocker", 0.5f );
	}
	
	void OnGridObjectSelectionChange( string selection )
	{
		ComboBoxOptionSelected();
		
		m_SelectedGridObject = m_ConstructionData.GetGridObjectIndexByDisplayName( selection );
		if( m_SelectedGridObject == -1 )
		{
			Debug.LogError( string.Format("Failed to select index for gridObject {0}", selection ) );
			m_SelectedGridObject = 0;
		}
	}	
	
	void SetTheme( string selection )
	{
		// Reselecting the current theme does nothing, which avoids rebuilding every prop. A name
		// that is not found falls back to index 0 and leaves the settings and materials unchanged.
		if( string.Compare( SelectedThemeName, selection ) == 0 )
			return;
		
		ComboBoxOptionSelected();
		
		m_SelectedTextureSet = m_ConstructionData.GetTextureSetIndexByName( selection );		
		if( m_SelectedTextureSet == -1 )
		{
			Debug.LogError( string.Format("Failed to select index for texture set {0}", selection ) );
			m_SelectedTextureSet = 0;
		}
		else
		{
			m_LevelSettingsManager.LevelSettings.TextureSetName = m_ConstructionData.GetTextureSetByIndex( m_SelectedTextureSet ).m_DisplayName;
			SetGridObjectMaterials( SelectedTheme.m_TerrainMat, SelectedTheme.m_PropMat );
			m_LevelIO.HandleLevelSettings( m_LevelSettingsManager.LevelSettings );
		}
	}
	
	/// <summary>
	/// Terrain and level-1 props only swap material. Level-0 props without an immutable material
	/// are rebuilt through HandlePropCreation with their current mask, so they take the newly
	/// selected theme's mesh.
	/// </summary>
	void SetGridObjectMaterials( Material terrainMat, Material propMat )
	{
		for( int row = 0; row < Grid.NumRows; row++ )
		{
			for( int col = 0; col < Grid.NumCols; col++ )
			{
				GridCell cell = Grid.GetCellData( row, col );
				
				if( cell.HasTerrain )
				{
					cell.CellTerrain.SetMaterial( terrainMat );
				}
				
				if( cell.HasProp )
				{
					if( cell.CellProp.Level > 0 )
					{
						cell.CellProp.SetMaterial( terrainMat );
					}
					else
					{
						if( !cell.CellProp.ImmutableMaterial )
						{
							HandlePropCreation( cell, cell.CellProp.GetTransitionMaskLayer() );
						}
					}
				}
			}
		}
	}
	
	void ConfirmReset()
	{
		// For an untitled level, Yes only opens the save dialog and the grid is not reset. For a
		// named level, Yes saves then resets. No resets without saving.
		if( string.IsNullOrEmpty( m_CurrentLevelFileName ) )
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_SaveConfirmUntitled"),
								 new YesNoMenu.OnButtonPressed( OnSave ),
								 new YesNoMenu.OnButtonPressed( Reset ));
		}
		else
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_SaveConfirmLevelName", m_CurrentLevelFileName),
								 new YesNoMenu.OnButtonPressed( SaveThenReset ),
								 new YesNoMenu.OnButtonPressed( Reset ));
		}
	}
	
	void SaveThenReset()
	{
		OnSave();
		Reset();
	}
	
	void OnOpen()
	{
		m_SaveLoadMenu.gameObject.SetActive(true);
		m_SaveLoadMenu.SetMenuState( SaveLoadMenu.MenuState.Open );
	}
	
	public void OnSave()
	{
		Debug.Log( "m_CurrentLevelFileName: " + m_CurrentLevelFileName );
		if( !string.IsNullOrEmpty( m_CurrentLevelFileName ) )
		{
			m_SaveLoadMenu.Save( m_CurrentLevelFileName );
		}
		else
		{
			m_SaveLoadMenu.gameObject.SetActive(true);
			m_SaveLoadMenu.SetMenuState( SaveLoadMenu.MenuState.Save );
		}
	}
	
	void OnSaveAs()
	{
		// Forgetting the file name forces OnSave to open the save dialog.
		m_CurrentLevelFileName = string.Empty;
		OnSave();
	}

	void OnSaveLevel( string filePathAndName )
	{
		// The stored path and name let later saves skip the dialog and unlock play-testing and
		// upload.
		m_CurrentLevelPath = filePathAndName;
		m_CurrentLevelFileName = Path.GetFileNameWithoutExtension( filePathAndName );
		
		m_LevelIO.SaveLevel( filePathAndName, m_LevelSettingsManager.LevelSettings, m_Grid.GetCellData() );		
	}
	
	void OnLoadLevel( string filePathAndName )
	{
		// Reset empties the limited cache before loading, and the GridObjectLoaded callback
		// refills it as objects are created.
		Reset();
		m_CurrentLevelPath = filePathAndName;
		m_CurrentLevelFileName = Path.GetFileNameWithoutExtension( filePathAndName );
		
		LevelSaveData loadData = m_LevelIO.LoadLevel( filePathAndName, false );
		
		// Keep this level settings variable here.  We've already saved the level settings
		// a couple lines up.  By the time we're here the level settings has already been reset by
		// more low level methods
		bool levelSettingsPerfected = loadData.LevelSettings.HasBeenPerfected;
		
		// Now do the low level reset here.  Then infer from that event what our new level flags 
		// should be.
		m_LevelIO.HandleLoadData( loadData );
		
		// Runs after HandleLoadData so the loaded start points are excluded from the free spawn
		// colours.
		m_LevelSettingsManager.SetLevelSettings( loadData.LevelSettings, GetAvailableSpawnColors() );
		
		m_LevelEditorMenu.SetThemeSelection( loadData.LevelSettings.TextureSetName );
        // If the loaded theme matches the current selection, SetTheme returns early and materials
        // are not reapplied.
        SetTheme( loadData.LevelSettings.TextureSetName );
		
		Debug.Log( "Has Level Been Perfected: " + levelSettingsPerfected );
		m_LevelSettingsManager.HasBeenPerfected = levelSettingsPerfected;
	}
	
	void GridObjectLoaded( GridCell creationLocation, GridObject gridObj )
	{
		// Loaded limited objects are counted so limits and spawn colours include them.
		if( gridObj.IsLimitedAmount )
		{
			m_LimitedQuanityObjects.Add( gridObj );
		}
	}
	
	void ConfirmPlayTestLevel()
	{
		// Play-testing loads the level from its file, so a level that has never been saved is sent
		// to the save flow instead.
		if( string.IsNullOrEmpty( m_CurrentLevelPath ) )
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_SaveBeforePlaytest"),
								 new YesNoMenu.OnButtonPressed( OnSave ));	
		}
		else
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_PlaytestConfirm"), 
								 new YesNoMenu.OnButtonPressed( PlayTestLevel),
								 null );
		}
	}
	
	void PlayTestLevel()
	{
		string errorMessage;
		if( m_LevelRules.IsPlayTestRequirementsMet( m_LevelSettingsManager.LevelSettings, out errorMessage ) )
		{
			Debug.Log( "m_CurrentLevelPath: " + m_CurrentLevelPath );
			// The path is handed over through PersistentData. Start reloads any non-empty
			// LevelToLoadPath when the editor scene begins again.
			PersistentData.Get().SetLevelToLoadPath( m_CurrentLevelPath, true, false );
			Utils.LoadLevel( Utils.LevelNames.Main ); 	
		}
		else
		{
			Debug.Log( "errorMessage: " + errorMessage );
			m_YesNoMenu.Display( errorMessage );
		}
	}
	
	void ConfirmReturnToMainMenu()
	{
		m_YesNoMenu.Display( AceTranslator.Translate("Editor_ReturnMainMenuConfirm"), 
							 new YesNoMenu.OnButtonPressed( ReturnToMainMenu ),
							 null );
	}
	
	void ReturnToMainMenu()
	{
		Utils.LoadLevel( Utils.LevelNames.MainMenu ); 	
	}
	
	void ConfirmUploadLevel()
	{
		if( string.IsNullOrEmpty( m_CurrentLevelPath ) )
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_SaveBeforeUpload"),
								 new YesNoMenu.OnButtonPressed( OnSave ));	
		}
		else
		{
			m_YesNoMenu.Display( AceTranslator.Translate("Editor_ReadyToShareConfirm"), 
								 new YesNoMenu.OnButtonPressed( ShowLevelNameMenu),
								 null );
		}
	}
	
	void ShowLevelNameMenu()
	{
		// The name already stored in the level settings is offered first, and the file name is the
		// fallback.
		string filePathName = m_LevelSettingsManager.LevelSettings.LevelName;
		
		if(string.IsNullOrEmpty(filePathName))
		{
			filePathName = Path.GetFileNameWithoutExtension(m_CurrentLevelPath);
		}
		
		m_LevelNameMenu.Display( AceTranslator.Translate("Editor_NameYourLevel"), 
								 filePathName,
								 new InputBoxMenu.OnSubmittedInput( UploadLevel ));
	}
	
	void UploadLevel( string levelName )
	{
		// The name is written into the settings before the upload so the uploaded settings carry
		// it.
		m_LevelSettingsManager.LevelSettings.LevelName = levelName;
		m_LevelUploader.UploadLevel( this, levelName, SelectedThemeName, LevelEditorFeature.GetFeatureFlags( Grid ) );
	}
}
