using UnityEngine;

/// <summary>
/// Plain data. Nothing here checks that m_TotalNumFrames fits m_NumRows times m_NumCols.
/// </summary>
[System.Serializable()]
public class SpriteData
{	
	public float m_FramesPerSecond = 1.0f;			// how many frames we want to play per second while in this animation
	public int m_LoopCycles = 0;						// How many times the animation shall loop
	public bool m_bBillboarded = false;				// Is the sprite billboarded?
	public bool m_bAttachedToCamera = false;		// Is the sprite's position affected by the camera?
	public bool m_bFaceCamera = false;			// does the sprite face the camera?
	public Vector2 m_WidthHeight = new Vector2(1,1);			// how wide and tall is the sprite
	public Vector2 m_LowerLeftUV = Vector2.zero;				// the lower left uv of the sprite on the sprite sheet
	/// <summary>
	/// The quarter-size default is not tied to the row and column defaults of 1.
	/// </summary>
	public Vector2 m_UVDimensions = new Vector2(0.25f, 0.25f);			// The dimension's in UV space of the mesh
	public int m_NumRows = 1;							// the number of rows that the meshes in this sprite sheet has
	public int m_NumCols = 1;							// the number of cols that the meshes in this sprite sheet has
	public int m_TotalNumFrames = 1;						// total number of frames this sprite has
	
}
