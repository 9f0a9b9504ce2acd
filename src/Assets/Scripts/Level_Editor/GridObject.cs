/*
 * Describes one placeable level-editor piece: a serializable data block holds its settings, and
 * the properties read and write that block or test bits of its flag fields. Instance methods place
 * the piece, swap its visible mesh child, set its material, and turn its state into save data or
 * an id. MetaData is one string used in two ways: a spawn colour name read by GetID, or a
 * "row,col" pair written by SetConnectionRowCol and read back by GetConnectionRowCol. The static
 * helpers treat a transition mask as a 3x3 grid of nine bits and merge a master cell's edge into a
 * slave cell's mask.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class GridObject : MonoBehaviour
{
    private const string MeshNamePrefix = "Mesh_";

    #region Nested Types
    /// <summary>
    /// Holds the settings behind the properties below, so replacing m_GridObjectData changes all of
    /// them at once.
    /// </summary>
    [System.Serializable]
    public class GridObjectData
    {
        public string m_DisplayName = string.Empty;
        public string m_MoreOptionsCallback = string.Empty;
        public string m_MetaData = string.Empty;
        public string m_SkinSetName = string.Empty;
        public GridObjectType m_ObjectType;
        public GridCell.CellFlags m_CellFlags;
        public GridObjectFlags m_GridObjectFlags;
        public TransitionMask m_TransitionMaskFlags;
        /// <summary>
        /// The Buildable, Walkable, Flyable, StartPoint and EndPoint properties do not read these
        /// bool fields; they test m_CellFlags instead.
        /// </summary>
        public bool m_Buildable = true;
        public bool m_Walkable = true;
        public bool m_Flyable = true;
        public bool m_StartPoint;
        public bool m_EndPoint;
        public bool m_Rotateable = true;
        /// <summary>
        /// Footprint in cells: Width by Depth gives Area and drives AdjustPosition, and both
        /// default to 1 while Height defaults to 0.
        /// </summary>
        public int m_Width = 1;
        public int m_Height;
        public int m_Depth = 1;
        public int m_Level;
        public int m_Limit;
    }

    #endregion;
    #region Enums

    public enum GridObjectType
    {
        Stone = 0,
        Cliff = 1,
        Prop = 2,
        Grass = 3,
        Eraser = 4,
        NUM_TYPES = 5
    };

    /// <summary>
    /// Nine single-bit positions of a 3x3 neighbourhood: bits 0 to 2 are the top row, 3 to 5 the
    /// middle row and 6 to 8 the bottom row, each left to right. The static mask helpers rely on
    /// this layout, e.g. 7 is the top row and 73 the left column.
    /// </summary>
    public enum TransitionMask
    {
        Top_Left =      1,
        Top_Center =    2,
        Top_Right =     4,
        Middle_Left =   8,
        Middle_Center = 16,
        Middle_Right =  32,
        Bottom_Left =   64,
        Bottom_Center = 128,
        Bottom_Right =  256
    };

    /// <summary>
    /// Bit flags combined in m_GridObjectFlags and tested one at a time by the Rotateable through
    /// IsLimitedAmount properties.
    /// </summary>
    public enum GridObjectFlags
    {
        Rotateable = 1 << 0,
        Immutable_Material = 1 << 1,
        AdvancedOptions = 1 << 2,
        Connector = 1 << 3,
        LimitedAmount = 1 << 4
    }    
    #endregion;    
    #region Member Variables

    /// <summary>
    /// Created here so the properties can be read and written before any other data block is
    /// assigned.
    /// </summary>
    public GridObjectData m_GridObjectData = new GridObjectData();

    #endregion;
    #region Properties

    public string DisplayName { get { return m_GridObjectData.m_DisplayName; } set { m_GridObjectData.m_DisplayName = value; } }
    public string MoreOptionsCallback { get { return m_GridObjectData.m_MoreOptionsCallback; } set { m_GridObjectData.m_MoreOptionsCallback = value; } }
    public string ThemeName { get { return m_GridObjectData.m_SkinSetName; } set { m_GridObjectData.m_SkinSetName = value; } }
    public GridObjectType ObjectType { get { return m_GridObjectData.m_ObjectType; } set { m_GridObjectData.m_ObjectType = value; } }
    public GridCell.CellFlags CellFlags { get { return m_GridObjectData.m_CellFlags; } set { m_GridObjectData.m_CellFlags = value; } }
    public GridObjectFlags GOFlags { get { return m_GridObjectData.m_GridObjectFlags; } set { m_GridObjectData.m_GridObjectFlags = value; } }
    public TransitionMask TransitionMaskFlags { get { return m_GridObjectData.m_TransitionMaskFlags; } set { m_GridObjectData.m_TransitionMaskFlags = value; } }
    public int Width { get { return m_GridObjectData.m_Width; } set { m_GridObjectData.m_Width = value; } }
    public int Height { get { return m_GridObjectData.m_Height; } set { m_GridObjectData.m_Height = value; } }
    public int Depth { get { return m_GridObjectData.m_Depth; } set { m_GridObjectData.m_Depth = value; } }
    public int Level { get { return m_GridObjectData.m_Level; } set { m_GridObjectData.m_Level = value; } }
    public int Limit { get { return m_GridObjectData.m_Limit; } set { m_GridObjectData.m_Limit = value; } }
    public string MetaData { get { return m_GridObjectData.m_MetaData; } set { m_GridObjectData.m_MetaData = value; } }

    /// <summary>
    /// Counts cells on the ground plane only, ignoring Height; a piece 2 wide and 3 deep gives 6.
    /// </summary>
    public int Area { get { return Width * Depth; } }
    /// <summary>
    /// Each flag property is true only when its own bit is set, whatever other bits hold.
    /// </summary>
    public bool Rotateable { get { return (GOFlags & GridObjectFlags.Rotateable) == GridObjectFlags.Rotateable; } }
    public bool ImmutableMaterial { get { return (GOFlags & GridObjectFlags.Immutable_Material) == GridObjectFlags.Immutable_Material; } }
    public bool HasAdvancedOptions { get { return (GOFlags & GridObjectFlags.AdvancedOptions) == GridObjectFlags.AdvancedOptions; } }
    public bool IsConnector { get { return (GOFlags & GridObjectFlags.Connector) == GridObjectFlags.Connector; } }
    public bool IsLimitedAmount { get { return (GOFlags & GridObjectFlags.LimitedAmount) == GridObjectFlags.LimitedAmount; } }
    public bool Buildable { get { return (CellFlags & GridCell.CellFlags.Buildable) == GridCell.CellFlags.Buildable; } }
    public bool Walkable { get { return (CellFlags & GridCell.CellFlags.Walkable) == GridCell.CellFlags.Walkable; } }
    public bool Flyable { get { return (CellFlags & GridCell.CellFlags.Flyable) == GridCell.CellFlags.Flyable; } }
    public bool StartPoint { get { return (CellFlags & GridCell.CellFlags.StartPoint) == GridCell.CellFlags.StartPoint; } }
    public bool EndPoint { get { return (CellFlags & GridCell.CellFlags.EndPoint) == GridCell.CellFlags.EndPoint; } }
    public bool IsCliff { get { return ObjectType == GridObjectType.Cliff; } }
    public bool IsProp { get { return ObjectType == GridObjectType.Prop; } }
    /// <summary>
    /// Stone and Grass both count as floor; Cliff, Prop and Eraser do not.
    /// </summary>
    public bool IsFloor { get { return ObjectType == GridObjectType.Stone || ObjectType == GridObjectType.Grass; } }

    #endregion;

    #region Functions

    /// <summary>
    /// Adds half the footprint on x and z, e.g. cellWidth 2 and Width 3 add 3 to x. The offset is
    /// added to the current local position, so each call moves the object again.
    /// </summary>
    public void AdjustPosition(float cellWidth, float cellHeight)
    {        
        transform.localPosition += new Vector3(cellWidth * Width / 2.0f, 0.0f, cellHeight * Depth / 2.0f);
    }

    /// <summary>
    /// Copies only the set bits among the nine TransitionMask positions (bits 0 to 8) into a fresh
    /// int, so higher bits in TransitionMaskFlags are dropped; flags 17 (Top_Left and
    /// Middle_Center) give 17.
    /// </summary>
    public int GetTransitionMaskLayer()
    {        
        int transitionMaskLayer = 0;
        // The bound is the number of TransitionMask members, nine, so adding a member widens the
        // range of bits kept.
        for (int ii = 0; ii < Enum.GetValues(typeof(TransitionMask)).Length; ii++)
        {
            int mask = 1 << ii;
            if (Utils.IsFlagOn((int)TransitionMaskFlags, mask))
            {
                Utils.TurnFlagOn(ref transitionMaskLayer, mask);
            }
        }

        return transitionMaskLayer;
    }

    /// <summary>
    /// Saves only name, cell, MetaData and yaw; the caller supplies row and col, and rotation about
    /// x and z is not stored.
    /// </summary>
    public GridObjectSaveData GetSaveData(int row, int col)
    {
        GridObjectSaveData gridObjectSaveData = new GridObjectSaveData()
        { 
            ObjectName = this.name, 
            Row = row, 
            Col = col, 
            MetaData = MetaData,
            Rotation = transform.rotation.eulerAngles.y
        };
        return gridObjectSaveData;
    }

    public void ChangeMesh(string meshName)
    {
        // Hides every direct child whose name contains Mesh_ anywhere, so no earlier variant stays
        // visible.
        for (int ii = 0; ii < transform.childCount; ++ii)
        {
            Transform childTransform = transform.GetChild (ii);
            if (childTransform.name.IndexOf(MeshNamePrefix) != -1)
            {
                childTransform.gameObject.SetActive (false);
            }
        }    

        // Only the child named exactly Mesh_ plus meshName is shown again; if none exists, every
        // mesh child stays hidden and an error is logged.
        Transform meshTransform = transform.FindChild (string.Format("{0}{1}", MeshNamePrefix, meshName));
        if (meshTransform != null)
        {
            meshTransform.gameObject.SetActive (true);
        }
        else
        {
            Debug.LogError(string.Format("GridObjet {0} doesn't have a child mesh named {1}{2}", name, MeshNamePrefix, meshName));
        }
    }

    /// <summary>
    /// Does nothing for Immutable_Material pieces. Only the first MeshRenderer returned by
    /// GetComponentInChildren is changed, and assigning sharedMaterial avoids making a per-renderer
    /// material copy.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        if (!ImmutableMaterial)
        {
            MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer> ();        
            if (meshRenderer != null)
            {
                meshRenderer.sharedMaterial = mat;
            }
        }
    }

    public void SetMetaData(string metaData)
    {
        MetaData = metaData;
    }

    /// <summary>
    /// Returns -1 for pieces that are neither start nor end point. For those that are, MetaData
    /// holds a SpawnLocationColors name, matched ignoring case, and that member's integer value is
    /// the id; empty MetaData leaves -1 and logs an error.
    /// </summary>
    public int GetID()
    {
        int id = -1;
        if (StartPoint || EndPoint)
        {
            if(!string.IsNullOrEmpty(MetaData))
            {
                id = (int)Enum.Parse(typeof(SpawnLocationController.SpawnLocationColors), MetaData, true);
            }

            if (id == -1)
            {
                Debug.LogError(string.Format("GridObject {0} is a start or end point and doesn't have an id", name));
            }
        }

        return id;
    }

    #region NewGrid

    #region Static Functions
    /// <summary>
    /// Keeps only the bits on the side named by direction: 7 top row, 448 bottom row, 73 left
    /// column, 292 right column, or one corner bit. An unlisted direction logs an error and yields
    /// 0.
    /// </summary>
    static int GetMaskByDirection(int mask, AceGrid.GridNeighbor direction)
    {
        int maskByDirection = 0;
        switch (direction)
        {
            case AceGrid.GridNeighbor.Above:
                maskByDirection = mask & 7;
                break;
            case AceGrid.GridNeighbor.Below:
                maskByDirection = mask & 448;
                break;
            case AceGrid.GridNeighbor.Left:
                maskByDirection = mask & 73;
                break;
            case AceGrid.GridNeighbor.Right:
                maskByDirection = mask & 292;
                break;
            case AceGrid.GridNeighbor.Left_Above:
                maskByDirection = mask & 1;
                break;
            case AceGrid.GridNeighbor.Left_Below:
                maskByDirection = mask & 64;
                break;
            case AceGrid.GridNeighbor.Right_Above:
                maskByDirection = mask & 4;
                break;
            case AceGrid.GridNeighbor.Right_Below:
                maskByDirection = mask & 256;
                break;
            default:
                Debug.LogError(string.Format("GetMaskByDirection failed on bad neighbor {0}", direction));
                break;
        }

        return maskByDirection;
    }

    /// <summary>
    /// Moves the edge picked by GetMaskByDirection to the opposite edge: a row shifts by 6 bits, a
    /// column by 2, a corner by 4 or 8 to the diagonally opposite corner. E.g. Left_Below keeps 64
    /// (Bottom_Left) and shifts it right by 4 to 4 (Top_Right).
    /// </summary>
    static int GetMasterMask(int mask, AceGrid.GridNeighbor direction)
    {
        int masterMask = GetMaskByDirection(mask, direction);
        switch (direction)
        {
            case AceGrid.GridNeighbor.Above:
                masterMask <<= 6;
                break;
            case AceGrid.GridNeighbor.Below:
                masterMask >>= 6;
                break;
            case AceGrid.GridNeighbor.Left:
                masterMask <<= 2;
                break;
            case AceGrid.GridNeighbor.Right:
                masterMask >>= 2;
                break;
            case AceGrid.GridNeighbor.Left_Above:
                masterMask <<= 8;
                break;
            case AceGrid.GridNeighbor.Left_Below:
                masterMask >>= 4;
                break;
            case AceGrid.GridNeighbor.Right_Above:
                masterMask <<= 4;
                break;
            case AceGrid.GridNeighbor.Right_Below:
                masterMask >>= 8;
                break;
        }

        return masterMask;
    }

    /// <summary>
    /// Clears from the slave's own mask exactly the positions that GetMasterMask fills for the same
    /// direction, so the master's edge replaces those bits instead of mixing with them. Unlisted
    /// directions leave the mask unchanged.
    /// </summary>
    static int GetSlaveMask(int mask, AceGrid.GridNeighbor slaveDirection)
    {
        int slaveMask = mask;
        switch (slaveDirection)
        {
            case AceGrid.GridNeighbor.Above:       // Turn off the bottom row
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Left);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Center);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Right);
                break;
            case AceGrid.GridNeighbor.Below:       // Turn off the top row
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Left);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Center);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Right);
                break;
            case AceGrid.GridNeighbor.Left:        // Turn off the right column
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Right);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Middle_Right);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Right);
                break;
            case AceGrid.GridNeighbor.Right:       // Turn off the left column
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Left);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Middle_Left);
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Left);

                break;
            case AceGrid.GridNeighbor.Left_Above:  // Remove Bottom_Right
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Right);
                break;
            case AceGrid.GridNeighbor.Left_Below:  // Remove Top_Right
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Right);
                break;
            case AceGrid.GridNeighbor.Right_Above:  // Remove Bottom_Left
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Bottom_Left);
                break;
            case AceGrid.GridNeighbor.Right_Below:  // Remove Top_Left
                Utils.TurnFlagOff(ref slaveMask, (int)TransitionMask.Top_Left);
                break;
            default:
                break;
        }

        return slaveMask;
    }

    /// <summary>
    /// Example: master 7 (top row), slave 17 (Top_Left and Middle_Center), slave Above: master part
    /// 7 shifted left 6 is 448, slave part stays 17 as its bottom row is empty, result 465.
    /// </summary>
    public static int CalculateTransitionMask(int master, int slave, AceGrid.GridNeighbor slaveDirection)
    {
        int finalMask = 0;
        finalMask |= GetMasterMask(master, slaveDirection);
        finalMask |= GetSlaveMask(slave, slaveDirection);

        return finalMask;
    }

    /// <summary>
    /// Sets 2 to the power 0 through 8 for the nine TransitionMask members, giving 511; Mathf.Pow
    /// returns a float, exact for these small powers, before the cast to int.
    /// </summary>
    public static int AllTransitionFlagsOnValue()
    {
        int flags = 0;
        for (int ii = 0; ii < Enum.GetValues(typeof(TransitionMask)).Length; ii++)
        {
            Utils.TurnFlagOn(ref flags, (int)Mathf.Pow(2.0f, ii));
        }

        return flags;
    }
    #endregion;

    /// <summary>
    /// Stores the linked cell as text such as "3,5", replacing any colour name held in MetaData.
    /// </summary>
    public void SetConnectionRowCol(int row, int col)
    {
        MetaData = row +"," + col;   
    }

    /// <summary>
    /// Reads the "row,col" form written by SetConnectionRowCol: "3,5" gives row 3, col 5 and true.
    /// Null MetaData returns false with both outputs 0, and a part that does not parse as an int
    /// logs an error and returns false.
    /// </summary>
    public bool GetConnectionRowCol(out int row, out int col)
    {
        row = 0;
        col = 0;

        if (MetaData == null)
        {
            return false;
        }
        
        if (MetaData != null)
        {
            string[] rowCol = MetaData.Split(',');
            if (int.TryParse(rowCol[0], out row) == false)
            {
                Debug.LogError("GetRowCol failed");
                return false;
            }

            if (int.TryParse(rowCol[1], out col) == false)
            {
                Debug.LogError("GetRowCol failed");
                return false;
            }            
        }

        return true;
    }
    #endregion;
    #endregion;
}
