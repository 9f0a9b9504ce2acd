/*
 * Counts the stars collected in the level and pushes each new total to the in-game menu when one
 * is assigned.
 */
using UnityEngine;

public class CollectibleCache : MonoBehaviour {

    public InGameUIMenu m_InGameMenu;
    
    private int m_NumStarsEarned = 0;
    public int NumStarsEarned
    {
        get { return m_NumStarsEarned; }
    }
    
    void Start() 
	{
	}
	
	public void ObtainedCollectible(Interactable.InteractableType collectibleType)
	{
		// Other collectible types are ignored.
		if(collectibleType == Interactable.InteractableType.Star)
		{
			++m_NumStarsEarned;
			
			if (m_InGameMenu != null )
			{
				m_InGameMenu.SetNumStarsCollected(m_NumStarsEarned);
			}
		}
	}
}
