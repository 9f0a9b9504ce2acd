/*
 * Maps the bounds of a terrain collider onto a row-by-column array of GridCell objects, converts
 * between world positions and cells, and tracks which cells are buildable or walkable. Awake
 * builds the cells from the terrain bounds, and InitMapData may rebuild them and fill them from
 * imported level data. In build mode, Update calls DoRayTracing. That follows the pointer onto the
 * terrain, tests whether blocking the cell under it would cut a walking path, and moves the
 * highlight plane there. OnBuild checks a footprint with CanBuild, then marks its cells
 * unbuildable and unwalkable and leaves build mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AceGrid : MonoBehaviour
{
	/// <summary>
	/// Directions around a cell. The numeric values double as indexes into the array
	/// GetNeighborGridObjects fills, so Below is slot 0 and Right_Below is slot 7, and
	/// NUM_NEIGHBORS is the count of 8.
	/// </summary>
	public enum GridNeighbor
	{
		Below = 0,
		Left_Below,
		Left,
		Left_Above,
		Above,
		Right_Above,
		Right,
		Right_Below,
		NUM_NEIGHBORS,
	}

	public GameObject m_Terrain;
	/// <summary>
	/// Starts as the template assigned in the inspector. Awake replaces it with a private clone,
	/// and that clone is both the pointer highlight and the plane handed to each GridCell built by
	/// SetupGrid or in editing mode.
	/// </summary>
	public GameObject m_CellPlane;
	
	public Texture m_BuildableCellTex;
	public Texture m_NotBuildableCellTex;

	public TextAsset m_ImportData;
	/// <summary>
	/// Must be set before build mode is used, as DoRayTracing, CausesDeadEnd, Build and OnBuild
	/// call into it directly.
	/// </summary>
	public AceLevelController m_World;
	public bool m_EditorMode = false; // Used for level editor mode.
	
	private bool m_bPerformRayTracing = false;

	private bool m_bEditingTerrainData = false;

	/// <summary>
	/// Half a cell in x and z, matching the 1.0 cell width and height, so a cell's min corner plus
	/// this offset is its center.
	/// </summary>
	static public Vector3 CenterOffset = new Vector3( 0.5f, 0.0f, 0.5f );
	/// <summary>
	/// Reported to m_World by CausesDeadEnd when the pointer is over no cell.
	/// </summary>
	static public Vector3 NotBuildablePos = new Vector3(0.0f, 1000.0f, 0.0f );
	
	public bool PerformRayTracing
	{
		get { return m_bPerformRayTracing; }
		set
		{
			// Turning ray tracing on shows the highlight plane and turning it off hides it, so
			// OnSetBuildMode(false) also clears any highlight left by CausesDeadEnd.
			m_bPerformRayTracing = value;
			if( m_CellPlane != null )
				m_CellPlane.SetActive(m_bPerformRayTracing);
			else
				Debug.LogError("No Cell Plane was set for AceGrid");
		}
	}

	public bool EditingTerrainData
	{
		get { return m_bEditingTerrainData; }
		set { m_bEditingTerrainData = value;}
	}
	
	/// <summary>
	/// Holds GridCell entries; AddSelectedCell toggles membership and shows or hides each cell's
	/// own plane.
	/// </summary>
	private ArrayList m_SelectedCells = new ArrayList( );
	public ArrayList SelectedCells { get { return m_SelectedCells; } internal set { m_SelectedCells = value; } }

	private GridCell[,] m_Cells;
	public GridCell[,] Cells { get { return m_Cells; } set { m_Cells = value; } }

	private int m_nNumRows = 1;
	public int NumRows { get { return m_nNumRows; } }

	private int m_nNumCols = 1;
	public int NumCols { get { return m_nNumCols; } }
	
	private	float	m_fCellWidth = 1.0f;
	private	float	m_fCellHeight = 1.0f;
	
	/// <summary>
	/// Last cell DoRayTracing evaluated; the dead-end test reruns only when the pointer moves onto
	/// a different cell, including moving off the grid (null).
	/// </summary>
	private GridCell m_PrevHighlightedCell = null;

	/// <summary>
	/// Pointer position at the last DoRayTracing pass, so a still pointer costs no raycast.
	/// </summary>
	private Vector3 m_PrevMousePos = Vector3.zero;
	
	private Bounds  m_TerrainBounds;

	/// <summary>
	/// Text shown by OnBuild on failure; the limited-build methods swap it and
	/// DisableLimitedBuildMode restores it.
	/// </summary>
	private string m_BuildFailedMsg = "CANNOT HATCH THERE";
	/// <summary>
	/// Moves the shared highlight plane to pos and picks the buildable or not-buildable texture;
	/// pos is used as given, not snapped to a cell.
	/// </summary>
	public void ShowCellAt(Vector3 pos, bool buildable)
	{
		m_CellPlane.SetActive(true);

		m_CellPlane.renderer.material.mainTexture = buildable ? m_BuildableCellTex : m_NotBuildableCellTex ;
		m_CellPlane.transform.position = pos;
	}

	public void HideCell()
	{
		m_CellPlane.SetActive(true);
		// Moves the highlight plane 100 units below the origin rather than deactivating it.
		m_CellPlane.transform.position = Vector3.up * -100.0f;
	}
	
	private void Awake()
	{
		// Clone the Cell Plane GameObject here, so there's one per grid, instead of using one game object for all grids
		m_CellPlane = (GameObject)Instantiate( m_CellPlane );
		m_CellPlane.SetActive(false);
		// Setting the property rather than the field runs its setter, which deactivates the clone;
		// SetupGrid comes after the clone so the cells receive this grid's own plane.
		PerformRayTracing = false;
		SetupGrid();
	}
	
	private void SetupGrid( )
	{
		if( m_Terrain == null )
		{
			Debug.Log ("Terrain is null, can't init AceGrid");
			return;
		}
		m_nNumRows = 25;
		m_nNumCols = 25;
		// Cached copy read by TerrainSize and TerrainMinPos; the grid does not follow the terrain
		// if it later moves or scales unless SetupGrid or InitMapData runs again.
		m_TerrainBounds = m_Terrain.collider.bounds;
        
		Vector3 terrainSize = TerrainSize();
		// Columns follow x and rows follow z. The cast truncates, so a terrain 25.9 units wide
		// with cell width 1 gives 25 columns and the last 0.9 units belong to no cell.
		m_nNumCols = (int)(terrainSize.x / m_fCellWidth);
		m_nNumRows = (int)(terrainSize.z / m_fCellHeight);
		m_Cells = new GridCell[m_nNumRows,m_nNumCols];
		for( int row = 0; row < m_nNumRows; ++row )
		{
			for( int col = 0; col < m_nNumCols; ++col )
			{
				m_Cells[row,col] = new GridCell( row, col, TerrainMinPos(), m_CellPlane, transform );
			}
		}
	}
	
	public virtual void InitMapData()
	{
		if( m_Terrain == null )
		{
			Debug.Log ("Terrain is null, can't init AceGrid");
			return;
		}
		
		m_TerrainBounds = m_Terrain.collider.bounds;
		
        Vector3 terrainSize = TerrainSize();
		// Counts from the previous build. Cells are rebuilt and re-imported only if the new
		// terrain gives different counts or no cells exist, so when Awake already built cells for
		// the same terrain this method keeps them and skips ImportCellData.
		int origNumRows = m_nNumRows;
		int origNumCols = m_nNumCols;
		m_nNumCols = (int)(terrainSize.x / m_fCellWidth);
		m_nNumRows = (int)(terrainSize.z / m_fCellHeight);

		// Outside terrain editing the grid needs m_World for path tests and build callbacks; a
		// missing world is only logged and setup continues.
		if( EditingTerrainData == false && m_World == null )
		{
			Debug.LogError("AceGrid doesn't have a m_World");
		}
		
		// Resize if the terrain has changed size, this can happen if we have changed layouts
		if( (m_nNumRows != origNumRows || m_nNumCols != origNumCols) ||
			m_Cells == null )
		{
			Debug.Log("Terrain Grid Size: Rows: " + m_nNumRows + " Cols: " + m_nNumCols);
			
			m_Cells = new GridCell[m_nNumRows, m_nNumCols];
			for( int row = 0; row < m_nNumRows; ++row )
			{
				for( int col = 0; col < m_nNumCols; ++col )
				{
					// Only terrain editing gives each cell the grid's plane; runtime cells are
					// created from row and column alone.
					if( EditingTerrainData )
						m_Cells[row,col] = new GridCell( row, col, TerrainMinPos(), m_CellPlane, transform );
					else
						m_Cells[row,col] = new GridCell( row, col );
				}
			}
			
			// The level's cell data is looked up by the name of the terrain's parent, so a terrain
			// without a parent keeps the newly built cells unimported.
			if( m_Terrain.transform.parent != null )
			{
				ImportCellData(m_Terrain.transform.parent.name);
			}
		}
		
		// Trees for from renderQueue 2999, Alpha Test
		GameObject trees = GameObject.Find("trees");
		if( trees )
		{
			trees.renderer.material.renderQueue = 2999;
		}
		else
		{
			Debug.LogWarning("there are no trees on this level?");
		}
	}
	
	public void ShowCell( Vector3 pos )
	{
		// Shows the cell's own plane, not the shared highlight; positions off the grid do nothing.
		GridCell cell = GetCellDataFromPos(pos);
		if( cell != null )
		{
			cell.ShowCellPlane(true);
		}
	}
	
	public int ShowBuildableCells()
	{
		return ShowCellWithFlags(GridCell.CellFlags.Buildable, m_BuildableCellTex);
	}
	
	public int ShowWalkableCells()
	{
		return ShowCellWithFlags( GridCell.CellFlags.Walkable, m_BuildableCellTex);
	}
	
	/// <summary>
	/// Shows the plane of every cell for which Utils.IsFlagOn reports the flag and returns how many
	/// were shown; cells that do not match are left as they were, not hidden.
	/// </summary>
	private int ShowCellWithFlags( GridCell.CellFlags flags, Texture cellTexture)
	{
		int numCellsDrawn = 0;
		GridCell cell = null;
		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				cell = GetCellData(i,j);
				if( Utils.IsFlagOn(cell.Flags, (uint)flags) )
				{
					cell.ShowCellPlane(true);
					numCellsDrawn++;
				}
			}
		}
		
		return numCellsDrawn;
	}
	
	/// <summary>
	/// Same scan as ShowCellWithFlags, without touching any plane.
	/// </summary>
	public int GetNumCellsWithFlags( GridCell.CellFlags flags )
	{
		int numCells = 0;
		GridCell cell = null;
		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				cell = GetCellData(i,j);
				if( Utils.IsFlagOn(cell.Flags, (uint)flags) )
				{
					numCells++;
				}
			}
		}
		
		return numCells;
	}
	
	/// <summary>
	/// Returns the components rather than a count: each non-null entry in every cell's
	/// m_GridObjects that has a T adds that T, in row-major order.
	/// </summary>
	public List<T> GetNumCellsWithComponent<T>() where T : Component
	{
		List<T> retList = new List<T>();
		
		for( int i = 0; i < NumRows; ++i )
		{
			for( int j = 0; j < NumCols; ++j )
			{
				GridCell dataAtPoint = GetCellData( i, j );
				for( int k = 0; k < dataAtPoint.m_GridObjects.Length; ++k )
				{
					if( dataAtPoint.m_GridObjects[k] != null && dataAtPoint.m_GridObjects[k].GetComponent<T>() )
					{
						retList.Add( dataAtPoint.m_GridObjects[k].GetComponent<T>() );
					}
				}
			}
		}
		
		return retList;
	}
	
	/// <summary>
	/// Shows or hides every cell's own plane; the shared highlight is unaffected.
	/// </summary>
	public void ShowCellPlanes( bool show )
	{
		GridCell cell = null;
		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				cell = GetCellData(i,j);
				cell.ShowCellPlane(show);
			}
		}
	}

	/// <summary>
	/// Copies per-cell flags and waypoint IDs from serialized level data into the existing cells,
	/// so m_Cells must already hold the current row and column counts.
	/// </summary>
	private void ImportCellData(string levelName)
	{
		// Cut off Clone from name
		string cloneName = "(Clone)";
		// Instantiated objects carry a "(Clone)" suffix; removing it turns "Level1(Clone)" into
		// "Level1", whose file is Prefabs/Levels/Level1.txt.
		int cloneIndex = levelName.IndexOf(cloneName);
		
		if( cloneIndex > -1 )
		{
			levelName = levelName.Remove(cloneIndex, cloneName.Length);
		}

		string filePath = Utils.GetResourcePathTo("Prefabs/Levels/" + levelName + ".txt");
		// An empty path from Utils.GetResourcePathTo is treated as failure and only logged.
		if( filePath.Length > 0 )
		{
			// With touch input the existence check is skipped and loading goes ahead.
			if( Utils.UsingTouchInput == false && !File.Exists( filePath ) )
			{
				Debug.LogWarning("Failed to Import Cell Data File:" + filePath + " doesn't exist");
				return;
			}

			AceSerializer serializer = new AceSerializer();
			// What is deserialized is the assigned m_ImportData asset; filePath serves only the
			// existence check and the log lines.
			GridSerializer loadedLevel = serializer.DeserializeObject<GridSerializer>( m_ImportData );
			
			// The terrain has no assigned data, Set some defaults.
			if( loadedLevel == null )
			{
				for( int row = 0; row < m_nNumRows; ++row )
				{
					for( int col = 0; col < m_nNumCols; ++col )
					{
						m_Cells[row,col].IsBuildable = true;
						m_Cells[row,col].IsWalkable = true;
						m_Cells[row,col].IsOriginallyWalkable = true;
						m_Cells[row,col].IsFlyable = true;
					}
				}
				return;
			}
			else
			{
				// On a size mismatch nothing is copied, and cells keep the state their constructor
				// gave them.
				if( m_nNumRows != loadedLevel.NumRows || m_nNumCols != loadedLevel.NumCols )
				{
					Debug.LogWarning("The grid size you are importing doesn't match the size of the terrain that you have loaded."
						+ "Current level rows: " + m_nNumRows
						+ " cols: " + m_nNumCols
						+ " Saved level rows: " + loadedLevel.NumRows
						+ " cols: " + loadedLevel.NumCols );
					return;
				}
				
				for( int row = 0; row < loadedLevel.NumRows; ++row )
				{
					for( int col = 0; col < loadedLevel.NumCols; ++col )
					{
						m_Cells[row,col].IsBuildable = loadedLevel.Cells[row,col].IsBuildable;
						m_Cells[row,col].IsWalkable = loadedLevel.Cells[row,col].IsWalkable;
						// IsOriginallyWalkable keeps the imported value; Build later clears only
						// IsWalkable.
						m_Cells[row,col].IsOriginallyWalkable = m_Cells[row,col].IsWalkable;
						m_Cells[row,col].IsStartPoint = loadedLevel.Cells[row,col].IsStartPoint;
						m_Cells[row,col].IsEndPoint = loadedLevel.Cells[row,col].IsEndPoint;
						// ID pairs a start cell with its end cell for GetWayPoints.
						m_Cells[row,col].ID = loadedLevel.Cells[row,col].ID;
						m_Cells[row,col].IsFlyable = loadedLevel.Cells[row,col].IsFlyable;
					}
				}
			}
			
			Debug.Log("Imported Cell Data File: " + filePath);
		}
		else
		{
			Debug.LogError("Failed to Import Cell Data File:  " + filePath);
		}
	}
	
	private void ExportCellData(string levelName)
	{
		
	}

	private void Update()
	{
		// Only while in build mode, which OnSetBuildMode switches through PerformRayTracing.
		if( PerformRayTracing )
		{
			DoRayTracing();
		}
	}
	
	private Vector3 TerrainSize()
	{
		return m_TerrainBounds.size;
	}
	
	private Vector3 TerrainMinPos()
	{
		return m_TerrainBounds.min;
	}
	
	// Get the neighbor direction to what you provide
	public GridNeighbor GetOppositeNeighbor( GridNeighbor neighbor )
	{
		// NUM_NEIGHBORS logs an error and returns this default of Above; a value outside the enum
		// also returns Above, without a log.
		GridNeighbor opposite = GridNeighbor.Above;
		switch( neighbor )
		{
			case GridNeighbor.Above:
				opposite = GridNeighbor.Below;
				break;

			case GridNeighbor.Below:
				opposite = GridNeighbor.Above;
				break;

			case GridNeighbor.Left:
				opposite = GridNeighbor.Right;
				break;

			case GridNeighbor.Right:
				opposite = GridNeighbor.Left;
				break;

			case GridNeighbor.Left_Above:
				opposite = GridNeighbor.Right_Below;
				break;

			case GridNeighbor.Left_Below:
				opposite = GridNeighbor.Right_Above;
				break;

			case GridNeighbor.Right_Above:
				opposite = GridNeighbor.Left_Below;
				break;

			case GridNeighbor.Right_Below:
				opposite = GridNeighbor.Left_Above;
				break;
		
			case GridNeighbor.NUM_NEIGHBORS:
				Debug.LogError("GetOppositeNeighbor failed");
				break;		
		}	
		
		return opposite;
	}

	// Get the GridCell associated with the direction to neighbor of the cell passed in
	public GridCell GetNeighbor( GridCell cell, GridNeighbor neighbor )
	{
		GridCell retNeighbor = null;

		int row = cell.Row;
		int col = cell.Col;

		// Above and Below step along rows (z), and Left and Right along columns (x), so
		// Right_Above from (3,4) gives (4,5). NUM_NEIGHBORS matches no case, so the cell itself
		// comes back.
		switch( neighbor )
		{
			case GridNeighbor.Right:
				col += 1;
				break;
			case GridNeighbor.Left:
				col -= 1;
				break;				
			case GridNeighbor.Above:
				row += 1;
				break;
			case GridNeighbor.Below:
				row -= 1;
				break;			
			case GridNeighbor.Right_Above:
				col += 1;
				row += 1;
				break;			
			case GridNeighbor.Left_Above:
				col -= 1;
				row += 1;
				break;			
			case GridNeighbor.Right_Below:
				col += 1;
				row -= 1;
				break;			
			case GridNeighbor.Left_Below:
				col -= 1;
				row -= 1;
				break;
		}

		// Neighbors past the grid edge come back as null.
		if( IsValidRowCol( row, col ) )
		{
			retNeighbor = m_Cells[ row, col ];
		}
			
		return retNeighbor;
	}

	// Get the 4 axis aligned neighbors of the cell passed in.
	public List<GridCell> GetNeighbors( GridCell cell, List<GridCell> neighborHolder )
	{
		// Appends to neighborHolder without clearing it, in the order right, left, above, below,
		// skipping cells off the grid; a corner cell adds only two.
		if( IsValidRowCol( cell.Row, cell.Col + 1 ) )
		{
			neighborHolder.Add( m_Cells[ cell.Row, cell.Col + 1 ] );
		}
		
		if( IsValidRowCol( cell.Row, cell.Col - 1 ) )
		{
			neighborHolder.Add( m_Cells[ cell.Row, cell.Col - 1 ] );
		}
		
		if( IsValidRowCol( cell.Row + 1, cell.Col ) )
		{
			neighborHolder.Add( m_Cells[ cell.Row + 1, cell.Col ] );
		}
				
		if( IsValidRowCol( cell.Row - 1, cell.Col ) )
		{
			neighborHolder.Add( m_Cells[ cell.Row - 1, cell.Col ] );
		}
				
		return neighborHolder;
	}
	
	private bool IsValidRowCol( int row, int col )
	{
		bool rowColOk = false;
		if( row >= 0 && row < m_nNumRows
		&& col >= 0 && col < m_nNumCols )
		{
			rowColOk = true;
		}
		
		return rowColOk;
	}
	
	/// <summary>
	/// Same range test as IsValidRowCol.
	/// </summary>
	private bool IsCellValid( int nRow, int nCol )
	{
		bool cellOk = true;
		
		if( nRow < 0 || nRow >= m_nNumRows || 
			nCol < 0 || nCol >= m_nNumCols )
		{
			cellOk = false;
		}
		
		return cellOk;
	}
	
	public GridCell GetCellData(int row, int col)
	{
		if( !IsCellValid( row, col ) )
			return null;
		
		return m_Cells[row,col];
	}
	
	public GridCell GetCellDataFromPos(Vector3 pos)
	{
		// Works on the cached bounds. With min x -12.5 and width 1, x 3.7 gives (3.7 + 12.5) / 1 =
		// 16.2, truncated to column 16. The cast truncates toward zero, so a point up to one cell
		// outside the min edge still maps to index 0; farther out, or past the max edge,
		// GetCellData returns null.
		int nCol = (int)((pos.x - TerrainMinPos().x) / m_fCellWidth);
		int nRow = (int)((pos.z - TerrainMinPos().z) / m_fCellHeight);
		
		return GetCellData(nRow,nCol);
	}
	
	public bool IsSameCell(Vector3 pos1, Vector3 pos2)
	{
		// Two positions both off the grid give null and so also count as the same cell.
		return (GetCellDataFromPos(pos1) == GetCellDataFromPos(pos2));
	}
	
	/// <summary>
	/// Snaps to the cell center, so the column-16 example starts at 3.5 and snaps to 4.0; off the
	/// grid it returns Vector3.zero. The y comes from the terrain's minimum y.
	/// </summary>
	public Vector3 GetSnapPosition( Vector3 pos )
	{
		Vector3 retPos = Vector3.zero;
		GridCell cell = GetCellDataFromPos( pos );
		if( cell != null )
		{
			retPos = GetPosFromCellData(cell) + CenterOffset;
		}
		
		return retPos;
	}
	
	public GridCell GetCellDataFromMouseRay()
	{
		Ray mouseRay = Camera.main.ScreenPointToRay(AceInput.GetMousePosition(false));
        
		// Casts only against the Terrain layer, so objects on other layers never block the pick; a
		// miss returns null.
		int TerrainLayerFlag = Utils.NameToShiftedLayer("Terrain");
		RaycastHit hit;
		GridCell cell = null;
		if( Physics.Raycast( mouseRay, out hit, float.PositiveInfinity, TerrainLayerFlag ) )
		{
			cell = GetCellDataFromPos( hit.point );
		}
		
		return cell;
	}
	
	/// <summary>
	/// If the offset cell is off the grid, the unshifted cell under the pointer is returned
	/// instead.
	/// </summary>
	public GridCell GetCellDataFromMouseRay(int rowOffset, int colOffset)
	{
		GridCell cell = GetCellDataFromMouseRay();
		if( cell != null && IsCellValid(cell.Row + rowOffset, cell.Col + colOffset) )
		{
			cell = GetCellData(cell.Row + rowOffset, cell.Col + colOffset);
		}
		
		return cell;
	}
	
	/// <summary>
	/// No range check: the results can be negative or beyond the grid, so callers validate them, as
	/// CanBuild does with IsValidRowCol.
	/// </summary>
	public void GetRowColFromPos( Vector3 pos, ref int nRow, ref int nCol )
	{
		Vector3 terrainPos = pos - TerrainMinPos();
		nRow = (int)(terrainPos.z / m_fCellHeight);
		nCol  = (int)(terrainPos.x / m_fCellWidth);
	}

	/// <summary>
	/// nRow and nCol are written only on a hit; on a miss they keep the caller's values.
	/// </summary>
	private bool GetRowColFromMouseRay( ref int nRow, ref int nCol )
	{
		bool hitTerrain = false;
		
		Ray mouseRay = Camera.main.ScreenPointToRay(AceInput.GetMousePosition(false));
        
		int TerrainLayerFlag = Utils.NameToShiftedLayer("Terrain");
		RaycastHit hit;
		if( Physics.Raycast( mouseRay, out hit, float.PositiveInfinity, TerrainLayerFlag ) )
		{
			GetRowColFromPos( hit.point, ref nRow, ref nCol );
			hitTerrain = true;
		}
		
		return hitTerrain;
	}
	
	public Vector3 GetPosFromCellData( GridCell cell )
	{
		return GetPosFromRowCol( cell.Row, cell.Col );
	}
	
	/// <summary>
	/// Returns the cell's min corner, not its center; row 2, col 16 with min (-12.5, y, -12.5)
	/// gives (3.5, y, -10.5).
	/// </summary>
	private Vector3 GetPosFromRowCol( int nRow, int nCol )
	{
		Vector3 retPos = TerrainMinPos();
		
		retPos.x += nCol * m_fCellWidth;
		retPos.z += nRow * m_fCellHeight;
		
		return retPos;
	}

	public bool IsCellBuildable(int row, int col)
	{
		// Off-grid cells report false, which CanBuild relies on before indexing m_Cells.
		GridCell cell = GetCellData(row,col);
		bool isBuildable = false;
		if( cell != null )
		{
			isBuildable = cell.IsBuildable;
		}
		
		return isBuildable;
	}
	
	public void DoRayTracing()
	{
        // Does nothing while the pointer is still or when m_World is not placing an egg; the
        // stored position updates only after both checks pass.
        if (m_PrevMousePos == AceInput.GetMousePosition(false) || !m_World.IsPlacingEgg)
        {
			return;
		}

        m_PrevMousePos = AceInput.GetMousePosition(false);
		
        GridCell cell = GetCellDataFromMouseRay(0, 0);
		// The dead-end test runs FindPath once per walking path, so it is repeated only when the
		// pointer enters another cell.
		if (m_PrevHighlightedCell != cell)
		{
            m_PrevHighlightedCell = cell;
            // The result is ignored here; the call is made for its effects on the cell's cached
            // CausesDeadEnd flag, the highlight plane and m_World.OnMouseGridPosition.
            CausesDeadEnd(cell);
		}
    }
	
	public bool CausesDeadEnd(Vector3 pos)
	{
		return CausesDeadEnd(GetCellDataFromPos(pos));
	}
	
	/// <summary>
	/// Tests whether blocking cellData would leave some walking path with no route, caches the
	/// answer on the cell, and moves the highlight there.
	/// </summary>
	public bool CausesDeadEnd(GridCell cellData)
	{
		if (cellData == null)
		{
            // Off the grid the highlight is hidden and m_World is told NotBuildablePos.
            m_CellPlane.SetActive(false);
            m_World.OnMouseGridPosition( NotBuildablePos );
			return false;
		}
		
		// Reset on each call, so a cell that is already unwalkable always reads false, since it is
		// not tested.
		cellData.CausesDeadEnd = false;
		if (cellData.IsWalkable)
		{
			//we need to toggle this on and off to test pathfinding below
			cellData.IsWalkable = false;
			// Stops at the first path whose start and end FindPath can no longer join (an empty
			// result); null entries are skipped.
			for(int i = 0; i < m_World.WalkingPaths.Count && !cellData.CausesDeadEnd; i++)
			{
				if( m_World.WalkingPaths[i] != null )
				{
					cellData.CausesDeadEnd = (m_World.FindPath(m_World.WalkingPaths[i].StartPoint, m_World.WalkingPaths[i].EndPoint, false).Count == 0);
				}
			}
			// Restored to true, the value it had on entering this branch, so the test leaves
			// walkability unchanged.
			cellData.IsWalkable = true;
		}
        m_CellPlane.SetActive(true);
        // The buildable texture needs both a cell that allows building and no dead end.
        m_CellPlane.renderer.material.mainTexture = (cellData.IsBuildable && !cellData.CausesDeadEnd) ? m_BuildableCellTex : m_NotBuildableCellTex;
        // Snapped to the cell center, as in GetSnapPosition.
        m_CellPlane.transform.position = GetPosFromRowCol(cellData.Row, cellData.Col) + CenterOffset;
        m_World.OnMouseGridPosition(m_CellPlane.transform.position);

		return cellData.CausesDeadEnd;
    }

	private void SelectCell( )
	{
		GridCell selectedCell = GetCellDataFromMouseRay();
		if( selectedCell == null )
		{
			Debug.Log("Failed to SelectedCell");
		}
		else
		{
			Debug.Log ("Selected Cell!");
			SelectedCells.Add( selectedCell );
		}
	}
	
	/// <summary>
	/// Writes the anchor cell, taken from the object's position, into buildData's m_nRow and
	/// m_nCol. It then requires every cell of the m_nRowsOccupied by m_nColsOccupied footprint from
	/// there to be buildable and not flagged as a dead end. An anchor of (3,4) with a 2 by 2
	/// footprint checks (3,4), (3,5), (4,4) and (4,5).
	/// </summary>
	private bool CanBuild( Buildable.BuildableData buildData )
	{
		bool canBuild = false;
		GetRowColFromPos(buildData.m_Object.transform.position, ref buildData.m_nRow, ref buildData.m_nCol);
		// In limited mode only the anchor must be one of the allowed cells; the rest of the
		// footprint is checked below as usual.
		if( m_bLimitedBuildMode == true )
		{
			if( IsLimitedBuildCell( buildData ) == false )
			{
				return false;
			}
		}
		
		if( IsValidRowCol( buildData.m_nRow, buildData.m_nCol ) )
		{
			for( int row = buildData.m_nRow; row < (buildData.m_nRow + buildData.m_nRowsOccupied); ++row )
			{
				for( int col = buildData.m_nCol; col < (buildData.m_nCol + buildData.m_nColsOccupied); ++col )
				{
					// IsCellBuildable returns false off the grid and || stops there, so m_Cells is
					// never indexed past its edge when a footprint overhangs. CausesDeadEnd is the
					// value cached by the last CausesDeadEnd call for that cell, not a fresh test.
					if (!IsCellBuildable(row, col) || m_Cells[row,col].CausesDeadEnd)
					{
						return false;
					}
				}
			}
			
			canBuild = true;
		}
		
		return canBuild;
	}
	
	private void Build( Buildable.BuildableData buildData )
	{
		// Reads the anchor and footprint from buildData and indexes m_Cells without range checks,
		// so it expects cells that CanBuild has already checked.
		for( int row = buildData.m_nRow; row < (buildData.m_nRow + buildData.m_nRowsOccupied); ++row )
		{
			for( int col = buildData.m_nCol; col < (buildData.m_nCol + buildData.m_nColsOccupied); ++col )
			{
				// Mark the cell not buildable
				m_Cells[row,col].IsBuildable = false;
				
				// And not walkable, this blocks the monsters.
				m_Cells[row,col].IsWalkable = false;
			}
		}

		Vector3 builtPos = GetPosFromRowCol(buildData.m_nRow, buildData.m_nCol);
		Debug.Log("Built object at: " + builtPos
			+ " Row: " + buildData.m_nRow + " Col: " + buildData.m_nCol);
		
		// Leaving build mode stops ray tracing and hides the highlight before m_World hears of the
		// placement.
		OnSetBuildMode(false);
		m_World.OnPlacedEgg();
	}

	public void OnBuild( Buildable.BuildableData buildData )
	{
		if( CanBuild( buildData ) )
		{
			Build( buildData );
		}
		else
		{
            // On failure the build is cancelled, and the message is either the default or the
            // limited-mode text.
            m_World.OnCancelTowerBuilding(false);
            m_World.OnDisplayTextMessage(m_BuildFailedMsg);
		}
	}
	
	public void OnSetBuildMode( bool bInBuildMode )
	{
		PerformRayTracing = bInBuildMode;
	}
	
	public void OnSetCellBuildable( Vector3 position, bool isBuidlable )
	{
		// Off-grid positions are only logged; of the successful changes, only a change to
		// buildable is logged.
		GridCell cell = GetCellDataFromPos(position);
		if( cell != null )
		{
			if(isBuidlable)
			{
				Debug.Log("cell " + cell.Row + " " + cell.Col + " is now buildable!");
			}
			cell.IsBuildable = isBuidlable;
		}
		else
		{
			Debug.Log("couldn't find cell data from position: " + position);
		}
	}
	
	public void OnSetCellWalkable( Vector3 position, bool isWalkable )
	{
		GridCell cell = GetCellDataFromPos(position);
		if( cell != null )
		{
			cell.IsWalkable = isWalkable;
		}
		else
		{
			Debug.Log("couldn't find cell data from position: " + position);
		}
	}
    
	public void RecalculatePathing()
	{
		m_World.RecalculatePathing();
	}
	
	public void OnSetCellWalkableAndBuildable( Vector3 position, bool isWalkable, bool isBuildable )
	{
		// Walkable is set before buildable, and an off-grid position is logged by each step, so
		// twice.
		OnSetCellWalkable( position, isWalkable );
		OnSetCellBuildable( position, isBuildable );
	}
	
	/// <summary>
	/// Pairs each start cell whose ID is not -1 with the first end cell of the same ID, scanning
	/// rows then columns. Both positions are cell min corners, without CenterOffset. A start with
	/// no matching end is logged and skipped, and two starts sharing an ID both pair with the same
	/// end.
	/// </summary>
	public List<AceWayPointPair> GetWayPoints()
	{
		List<AceWayPointPair> pathPoints = new List<AceWayPointPair>(8);
		
		GridCell endPoint = null;
		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				if( m_Cells[i,j].ID != -1 && m_Cells[i,j].IsStartPoint == true )
				{
					endPoint = GetEndPointCell( m_Cells[i,j].ID );
					if( endPoint != null )
					{
						AceWayPointPair newPair = new AceWayPointPair( m_Cells[i,j].ID, GetPosFromRowCol(i,j), GetPosFromRowCol(endPoint.Row,endPoint.Col) );
						pathPoints.Add( newPair );
					}
					else
					{
						Debug.LogError("There is no end point for start point id: " + m_Cells[i,j].ID);
					}
				}
			}
		}
		
		return pathPoints;
	}
				
	private GridCell GetEndPointCell( int id )
	{
		
		// Returns the first match in row-major order, or null.
		for (int i = 0; i < m_nNumRows; ++i)
		{
			for (int j = 0; j < m_nNumCols; ++j)
			{
				if( m_Cells[i,j].ID == id && m_Cells[i,j].IsEndPoint == true )
				{
					return m_Cells[i,j];
				}
			}
		}

		return null;
	}
	
	public void AddSelectedCell( GridCell selectedCell )
	{
		// Toggles: a cell already selected is removed instead. Adding shows the cell's own plane
		// when it has one, and null is ignored.
		if( selectedCell != null )
		{
			if( m_SelectedCells.Contains( selectedCell ) )
			{
				RemoveSelectedCell( selectedCell );
				return;
			}
			
			m_SelectedCells.Add( selectedCell );
			if( selectedCell.CellPlane != null )
			{
				selectedCell.CellPlane.SetActive( true );
			}
		}
	}
	
	public void RemoveSelectedCell( GridCell selectedCell )
	{
		if( selectedCell != null )
		{
			m_SelectedCells.Remove( selectedCell );
			if( selectedCell.CellPlane != null )
			{
				selectedCell.CellPlane.SetActive( false );
			}
		}
	}

	public void UnSelectAllCells()
	{
		for( int i = 0; i < m_SelectedCells.Count; i++ )
		{
			// The post-decrement keeps i at 0, so each pass removes the current first entry, the
			// list shifts down, and the loop ends once the list is empty.
			RemoveSelectedCell((GridCell) m_SelectedCells[i--]);
		}
		
		m_SelectedCells.Clear();
	}

	// Set the Buildable Locations, marking them with cell planes
	public void AllowOnlyTheseAsBuilable( List<Vector3> buildablePositions )
	{
		// Replaces the allowed set. Positions off the grid are skipped, and limited mode turns on
		// even if none are valid, which then makes every build fail.
		m_LimitedBuildCells.Clear();
		for( int i = 0; i < buildablePositions.Count; i++ )
		{
			AllowBuildingHere( buildablePositions[i] );
		}

		m_bLimitedBuildMode = true;
		m_BuildFailedMsg = "HATCH ON THE MARKED SPOT";
	}

	public void AllowBuildingHere( Vector3 pos )
	{
		// Adds to the current set without clearing it or checking for duplicates.
		GridCell cell = GetCellDataFromPos( pos );
		if( cell != null )
		{
			m_LimitedBuildCells.Add( cell );
		}
		
		m_bLimitedBuildMode = true;
		m_BuildFailedMsg = "HATCH ON THE MARKED SPOT";
	}

	public void DisableLimitedBuildMode()
	{
		m_LimitedBuildCells.Clear();
		m_bLimitedBuildMode = false;
		m_BuildFailedMsg = "CANNOT HATCH THERE";
	}
	
	// Used to restrict building locations
	bool m_bLimitedBuildMode = false;
	List<GridCell> m_LimitedBuildCells = new List<GridCell>(1);
	/// <summary>
	/// Checks only the anchor cell against the allowed list, by reference, with a linear search.
	/// </summary>
	private bool IsLimitedBuildCell( Buildable.BuildableData buildData )
	{
		GridCell retCell = GetCellData( buildData.m_nRow, buildData.m_nCol );
		if( retCell == null )
		{
			return false;
		}
		
		for( int i = 0; i < m_LimitedBuildCells.Count; i++ )
		{
			if( retCell == m_LimitedBuildCells[i] )
			{
				return true;
			}
		}
		
		return false;
	}


	public void ClearCells()
	{
		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				m_Cells[i,j].RemoveTerrain(true);
			}
		}
	}
	
	/// <summary>
	/// Collects save data for terrain and prop objects only from cells marked as their source, each
	/// tagged with that cell's row and column, so one cell can add up to two entries.
	/// </summary>
	public List<GridObjectSaveData> GetCellData()
	{
		List<GridObjectSaveData> retData = new List<GridObjectSaveData>();

		for( int i = 0; i < m_nNumRows; ++i )
		{
			for( int j = 0; j < m_nNumCols; ++j )
			{
				GridCell cell = m_Cells[i,j];
				if( cell.HasTerrain && cell.TerrainIsSource )
				{
					retData.Add( m_Cells[i,j].CellTerrain.GetSaveData( i, j ) );
				}
				
				if( cell.HasProp && cell.PropIsSource )
				{
					retData.Add( m_Cells[i,j].CellProp.GetSaveData( i, j ) );
				}
			}
		}
		
		return retData;
	}
	
	private int GetOpenWaypointID()
	{
		return 0;
	}

	public void SetGridCell( GridCell targetCell, GridObject gridObj, bool isProp )
	{
		// Registers gridObj on every cell it covers from targetCell. Offsets 0 to Width-1 are
		// added to the row and 0 to Depth-1 to the column, and the true flag goes only to offset
		// (0,0), the target cell itself.
		gridObj.AdjustPosition(1.0f, 1.0f);

		GridCell cell = null;
		// Mark the cells that the gridObject occupies
		for( int row = 0; row < gridObj.Width; ++row )
		{
			for( int col = 0; col < gridObj.Depth; ++col )
			{
				cell = GetCellData( targetCell.Row + row, targetCell.Col + col );
				if( cell == null )
				{
					continue;	// past the grid's edge: no cell to mark
				}
				// Props, and any object above level 0, go in the prop slot; level-0 non-props go
				// in the terrain slot.
				if( isProp || gridObj.Level > 0 )
				{
					cell.SetProp( gridObj, (row==0 && col == 0) );
				}
				else
				{
					cell.SetTerrain( gridObj, (row==0 && col == 0) );
				}
			}
		}

		// Start and end point objects get ChangeMesh with their own MetaData after placement.
		if( gridObj.StartPoint || gridObj.EndPoint )
		{
			gridObj.ChangeMesh( gridObj.MetaData );
		}
	}
	
	public bool GetNeighborGridObjects( Vector3 cellPosition, int level, ref GridObject[] neighbors )
	{
		return GetNeighborGridObjects( GetCellDataFromPos(cellPosition), level, ref neighbors );
	}
	
	/// <summary>
	/// Fills neighbors with one object per direction, indexed by GridNeighbor, and leaves off-grid
	/// directions null. Level 0 reads the terrain; other levels read the prop and keep it only if
	/// its Level matches. Returns false only for a null cell.
	/// </summary>
	public bool GetNeighborGridObjects( GridCell cell, int level, ref GridObject[] neighbors )
	{
		if( cell == null )
		{
			Debug.LogError("GetNeighborGridObjects failed because cell is null");
			return false;
		}

		// Reallocated when null or the wrong length, which is why the array is passed by ref; a
		// reused array of 8 is overwritten in place.
		if( neighbors == null || neighbors.Length != (int)GridNeighbor.NUM_NEIGHBORS )
		{
			neighbors = new GridObject[(int)GridNeighbor.NUM_NEIGHBORS];
		}
		
		for( int i = 0; i < (int)GridNeighbor.NUM_NEIGHBORS; ++i )
		{
			neighbors[i] = null;
			GridNeighbor neighborIndex = (GridNeighbor)(i);
			GridCell neighborCell = GetNeighbor( cell, neighborIndex );
			if( neighborCell != null )
			{
				if( level == 0 )
				{
					neighbors[i] = neighborCell.CellTerrain;
				}
				else
				{
					neighbors[i] = neighborCell.CellProp;
					if( neighbors[i] != null && neighbors[i].Level != level )
					{
						neighbors[i] = null;
					}
				}
			}
		}
		
		return true;
	}
}
