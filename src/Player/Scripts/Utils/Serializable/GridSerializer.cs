using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

/// <summary>
/// This is a serializer that stores the grid data.
/// </summary>
[Serializable()]
public class GridSerializer : ISerializable
{
	/// <summary>
	/// The row and column counts are stored apart from the array and never checked against its
	/// dimensions.
	/// </summary>
	private GridCell[,] m_Cells;		
	private int m_nNumRows;				// the number of rows our grid has
	private int m_nNumCols;				// the number of columns our grid has
	
	public GridCell[,] Cells
	{
		get { return m_Cells; }
		set { m_Cells = value; }
	}
	
	public int NumRows
	{
		get { return m_nNumRows; }
		set{ m_nNumRows = value; }
	}
	
	public int NumCols
	{
		get { return m_nNumCols; }
		set{ m_nNumCols = value; }
	}
	
	public GridSerializer()
	{
	}
	
	/// <summary>
	/// The keys must match those in GetObjectData exactly, and renaming them makes old saves
	/// unreadable.
	/// </summary>
	public GridSerializer(SerializationInfo info, StreamingContext ctxt)
	{
		m_Cells = (GridCell[,])info.GetValue("Cells", typeof(GridCell[,]));
		m_nNumRows = (int)info.GetValue("NumRows", typeof(int));
		m_nNumCols = (int)info.GetValue("NumCols", typeof(int));
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("Cells", m_Cells);
		info.AddValue("NumRows", m_nNumRows);
		info.AddValue("NumCols", m_nNumCols);
	}
}
