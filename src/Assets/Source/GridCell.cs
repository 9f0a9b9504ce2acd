/*
 * Holds the state of one grid cell: a terrain slot, a prop slot, a packed uint of CellFlags bits,
 * an ID, path-cost fields and an optional marker plane. Placing terrain or a prop destroys
 * whatever was in that slot and copies the new object's CellFlags and ID into the cell, so the
 * flags follow whichever object was set last. Removing a prop re-applies the terrain's flags. The
 * bool properties read and write single bits through Utils, and start and end point are kept
 * mutually exclusive. Serialization writes and reads back six flag and ID values only.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class GridCell : ISerializable
{
	/// <summary>
	/// Each value is a single bit, so several can be combined in m_CellFlags at once.
	/// </summary>
	public enum CellFlags
	{
		Buildable			= (1 << 0),				// 1
		OriginallyWalkable	= (1 << 1),				// 2
		Walkable			= (1 << 2),				// 4
		Flyable				= (1 << 3),				// 8
		CausesDeadEnd		= (1 << 4),				// 16
		OnClosedList		= (1 << 5),				// 32
		StartPoint			= (1 << 6),				// 64
		EndPoint			= (1 << 7),				// 128
		Open				= (1 << 8),				// 256
		Source				= (1 << 9)				// 512
	}
	
	private const float UnWalkableValue = 1.0f;
	private const string CellPrefabPath = "Prefabs/UI/Cell Selectable Prefab";
	public const int DefaultID = -1;
	
	/// <summary>
	/// Slot indices shared by m_GridObjects and m_SourcePiece: slot 0 holds terrain and slot 1
	/// holds the prop.
	/// </summary>
	private const int GridObjectIndex = 0;
	private const int PropIndex = 1;
	
	public Renderer Renderer;
	
	/// <summary>
	/// Stays -1 unless the row and column constructors set it; the parameterless and deserializing
	/// constructors leave both at -1.
	/// </summary>
	private int m_nRow = -1;
	private int m_nCol = -1;
	
	private int m_nID = DefaultID;
	
	private	uint m_CellFlags;
	
	private int m_nGCost;
	private int m_nHCost;
	
	private GridCell m_Parent;
	
	/// <summary>
	/// Writing this public array directly skips the flag and ID copying that SetTerrain and SetProp
	/// perform.
	/// </summary>
	public GridObject[] m_GridObjects = new GridObject[2];
	
	private GameObject m_CellPlane;
	
	/// <summary>
	/// Parallel to m_GridObjects: each entry records the isSource argument passed when that slot
	/// was filled.
	/// </summary>
	private bool[] m_SourcePiece = new bool[2];
	
	#region Properties
	public GridObject CellTerrain
	{
		get { return m_GridObjects[GridObjectIndex]; }
	}
	
	public GridObject CellProp
	{
		get { return m_GridObjects[PropIndex]; }
	}
	
	public bool HasTerrain		{ get { return (CellTerrain != null); } }
	public bool HasProp			{ get { return (CellProp != null); } }
	
	public uint Flags			{ get { return m_CellFlags; } }
	
	public bool TerrainIsSource
	{
		get
		{
			return m_SourcePiece[GridObjectIndex];
		}
	}
	
	public bool PropIsSource
	{
		get
		{
			return m_SourcePiece[PropIndex];
		}
	}
	
	public string TerrainName
	{
		get
		{
			string teName = string.Empty;
			if (CellTerrain != null)
			{
				teName = CellTerrain.name;
			}
			return teName;
		}
	}
	
	public string PropName
	{
		get
		{
			string pName = string.Empty;
			if (CellProp != null)
			{
				pName = CellProp.name;
			}
			return pName;
		}
	}
	
	public int Row
	{
		get
		{
			return m_nRow;
		}
	}
	
	public int Col
	{
		get
		{
			return m_nCol;
		}
	}
	
	public int ID
	{
		get
		{
			return m_nID;
		}
		set
		{
			m_nID = value;
		}
	}
	
	/// <summary>
	/// The sum of the two stored costs, for example GCost 14 plus HCost 30 gives 44.
	/// </summary>
	public int FCost
	{
		get
		{
			return ( m_nGCost + m_nHCost );
		}
	}
	
	public int GCost
	{
		get
		{
			return m_nGCost;
		}
		set
		{
			m_nGCost = value;
		}
	}
	
	public int HCost
	{
		get
		{
			return m_nHCost;
		}
		set
		{
			m_nHCost = value;
		}
	}
	
	public GridCell Parent
	{
		get
		{
			return m_Parent;
		}
		set
		{
			m_Parent = value;
		}
	}
	
	public GameObject CellPlane
	{
		get
		{
			return m_CellPlane;
		}
	}
	
	public bool IsOriginallyWalkable
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.OriginallyWalkable);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.OriginallyWalkable);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.OriginallyWalkable);
		}
	}
	
	public bool CausesDeadEnd
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.CausesDeadEnd);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.CausesDeadEnd);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.CausesDeadEnd);
		}
	}
	
	public bool IsOnClosedList
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.OnClosedList);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.OnClosedList);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.OnClosedList);
		}
	}
	
	public bool IsStartPoint
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.StartPoint);
		}
		
		// Setting true is refused with a logged error while EndPoint is on, leaving the flags
		// unchanged; clearing always succeeds.
		set
		{
			if (value == true)
			{
				if (Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.EndPoint))
				{
					Debug.LogError("You can't be both a start and end point");
					return;
				}
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.StartPoint);
			}
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.StartPoint);
		}
	}
	
	public bool IsEndPoint
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.EndPoint);
		}
		
		// Mirrors IsStartPoint: turning this on fails while StartPoint is set.
		set
		{
			if (value == true)
			{
				if (Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.StartPoint))
				{
					Debug.LogError("You can't be both a start and end point");
					return;
				}
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.EndPoint);
			}
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.EndPoint);
		}
	}
	
	public bool IsWalkable
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.Walkable);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.Walkable);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.Walkable);
		}
	}
	
	public bool IsFlyable
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.Flyable);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.Flyable);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.Flyable);
		}
	}

	public bool IsBuildable
	{
		get
		{
			return Utils.IsFlagOn(m_CellFlags, (uint)CellFlags.Buildable);
		}
		
		set
		{
			if (value == true)
				Utils.TurnFlagOn(ref m_CellFlags, (uint)CellFlags.Buildable);
			else
				Utils.TurnFlagOff(ref m_CellFlags, (uint)CellFlags.Buildable);
		}
	}
	#endregion
	
	public GridCell()
	{
		ResetFlags();
	}
	
	public GridCell(int nRow, int nCol)
	{
		m_nRow = nRow;
		m_nCol = nCol;
		ResetFlags();
	}
	
	/// <summary>
	/// The plane is centred on the cell with columns along x and rows along z. For example, row 2,
	/// column 3 and a zero offset give (3.5, 0.11, 2.5). It starts hidden until ShowCellPlane(true)
	/// is called.
	/// </summary>
	public GridCell(int nRow, int nCol, Vector3 cellPlanePosOffset, GameObject cellPlane, Transform planeParent)
	{
		ResetFlags();
		
		m_nRow = nRow;
		m_nCol = nCol;
		
		m_CellPlane = (GameObject) UnityEngine.Object.Instantiate(cellPlane, new Vector3(cellPlanePosOffset.x + (nCol * 1.0f) + 0.5f, cellPlanePosOffset.y + 0.11f, cellPlanePosOffset.z + (nRow * 1.0f) + 0.5f), Quaternion.identity);
		m_CellPlane.transform.parent = planeParent;
		
		m_CellPlane.SetActive(false);
		
		IsBuildable = false;
	}
	
	/// <summary>
	/// The values are read in a fixed order. StartPoint is applied before EndPoint, so if both were
	/// saved true the EndPoint setter logs an error and EndPoint stays off. OriginallyWalkable is
	/// not stored and is copied from Walkable instead.
	/// </summary>
	public GridCell(SerializationInfo info, StreamingContext ctxt)
	{
		IsBuildable = (bool)info.GetValue("Buildable", typeof(bool));
		IsWalkable = (bool)info.GetValue("Walkable", typeof(bool));
		IsStartPoint = (bool)info.GetValue("StartPoint", typeof(bool));
		IsEndPoint = (bool)info.GetValue("EndPoint", typeof(bool));
		ID = (int)info.GetValue("ID", typeof(int));
		IsFlyable = (bool)info.GetValue("Flyable", typeof(bool));
		IsOriginallyWalkable = IsWalkable;
	}
	
	private void ResetFlags()
	{
		m_CellFlags = 0;
		ID = DefaultID;
	}
	
	/// <summary>
	/// Replaces every bit of m_CellFlags, so bits set earlier, such as OnClosedList or StartPoint,
	/// are lost.
	/// </summary>
	private void SetGridCellProperties(GridObject gridObj)
	{
		m_CellFlags = (uint)gridObj.CellFlags;
		ID = gridObj.GetID();
	}
	
	/// <summary>
	/// Passing false means an existing prop survives, but the cell's flags and ID become the new
	/// terrain's.
	/// </summary>
	public void SetTerrain(GridObject gridObj, bool isSource)
	{
		RemoveTerrain(false);
		m_GridObjects[GridObjectIndex] = gridObj;
		m_SourcePiece[GridObjectIndex] = isSource;
		SetGridCellProperties(gridObj);
	}
	
	/// <summary>
	/// The prop's flags and ID override the terrain's for as long as the prop stays.
	/// </summary>
	public void SetProp(GridObject prop, bool isSource)
	{
		RemoveProp();
		m_GridObjects[PropIndex] = prop;
		m_SourcePiece[PropIndex] = isSource;
		SetGridCellProperties(prop);
	}
	
	/// <summary>
	/// Destroying the terrain clears all flags and the ID to DefaultID, even when a prop is kept.
	/// </summary>
	public void RemoveTerrain(bool removeProp)
	{
		if (removeProp && HasProp)
		{
			RemoveProp();
		}
		
		if (HasTerrain)
		{
			UnityEngine.Object.Destroy(CellTerrain.gameObject);
			m_GridObjects[GridObjectIndex] = null;
			ResetFlags();
		}
	}
	
	/// <summary>
	/// The prop takes precedence. If a prop exists but cannot rotate, nothing turns, even rotatable
	/// terrain. Each call turns the object by a further 90 degrees about the y axis.
	/// </summary>
	public void Rotate()
	{
		if (HasProp)
		{
			if (CellProp.Rotateable)
			{
				CellProp.transform.Rotate(0, 90.0f, 0);
			}
		}
		else if (HasTerrain)
		{
			if (CellTerrain.Rotateable)
			{
				CellTerrain.transform.Rotate(0, 90.0f, 0);
			}
		}
	}
	
	/// <summary>
	/// Only a prop contributes a level; a cell with terrain alone reports 0.
	/// </summary>
	public int GetCellLevel()
	{
		int cellLevel = 0;
		if (HasProp)
		{
			cellLevel = CellProp.Level;
		}
		return cellLevel;
	}
	
	/// <summary>
	/// After the prop is destroyed, the terrain's flags and ID are re-applied. With no terrain, the
	/// prop's flags remain in place.
	/// </summary>
	public void RemoveProp()
	{
		if (HasProp)
		{
			UnityEngine.Object.Destroy(CellProp.gameObject);
			m_GridObjects[PropIndex] = null;
			if (HasTerrain)
			{
				SetGridCellProperties(CellTerrain);
			}
		}
	}
	
	public void ShowCellPlane(bool show)
	{
		if (m_CellPlane != null)
		{
			m_CellPlane.SetActive(show);
		}
	}
	
	/// <summary>
	/// activeSelf reflects only the plane's own active setting, not whether its parent is active.
	/// </summary>
	public bool IsCellPlaneShowing()
	{
		bool bIsShowing = false;
		if (m_CellPlane != null)
		{
			bIsShowing = m_CellPlane.activeSelf;
		}
		return bIsShowing;
	}
	
	/// <summary>
	/// The keys must match those read by the deserializing constructor. Row, column, costs, parent
	/// and both object slots are not written.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("Buildable", IsBuildable);
		info.AddValue("Walkable", IsWalkable);
		info.AddValue("StartPoint", IsStartPoint);
		info.AddValue("EndPoint", IsEndPoint);
		info.AddValue("ID", ID);
		info.AddValue("Flyable", IsFlyable);
	}
}
