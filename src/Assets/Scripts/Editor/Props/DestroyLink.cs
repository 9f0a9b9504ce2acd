/*
 * When this object is destroyed, the level editor removes the prop found at the linked object's
 * grid position.
 */
using UnityEngine;

public class DestroyLink : MonoBehaviour
{
	public GameObject m_LinkToDestroy;

	public void SetLinkToDestroy(GameObject link)
	{
		m_LinkToDestroy = link;
	}

	void OnDestroy()
	{
		if (m_LinkToDestroy != null)
		{
			LevelEditor theEditor = (LevelEditor)FindObjectOfType(typeof(LevelEditor));
			AceGrid theGrid = (AceGrid)FindObjectOfType(typeof(AceGrid));
			// Both lookups search the scene; if either is missing, nothing is removed.
			if (theEditor != null && theGrid != null)
			{
				theEditor.RemoveProp(theGrid.GetCellDataFromPos(m_LinkToDestroy.transform.position));
			}
		}
	}
}
