/*
 * Keeps track of a single selected entity. In Selection mode, each left mouse press in Update
 * casts a ray from the main camera against the selection layers. Hitting a different selectable
 * entity unselects the old one and selects the new one, hitting nothing clears the selection, and
 * a press over GUI layers leaves it alone. Special_Ability mode does nothing in Update.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {
	public LayerMask m_SelectionLayers;

	private enum InputMode {
		Selection,
		Special_Ability
	}

	public InGameUIMenu m_InGameUI = null;

	
	private AceSelectableEntity m_SelectedEntity;
	private InputMode m_CurrentMode = InputMode.Selection;


	public InGameUIMenu InGameUI { get { return m_InGameUI; } }
	public AceSelectableEntity SelectedEntity { get { return m_SelectedEntity; } }
	public GameObject SelectedEntityGameObject
	{
		get
		{
			if (m_SelectedEntity != null)
				return m_SelectedEntity.GetGameObject ();
			else
				return null;
		}
	}

	void Update()
	{
		switch(m_CurrentMode)
		{
		case InputMode.Selection:
			if( Input.GetMouseButtonDown (0) )
			{
				// The LayerMask's value is the bit mask passed on to the raycast.
				SelectGameEntity (m_SelectionLayers.value);
			}
			break;

		case InputMode.Special_Ability:
			break;
		}
	}

	
	public bool PressedUI()
	{
		// All the gui, including buttons etc requires a GUI layer...
		
			if (AceInput.GetMouseButtonDown (AceInput.MouseButtons.Mouse_Left)) 
			{
				Ray cachedRay = Camera.main.ScreenPointToRay (AceInput.GetMousePosition (false));
				// GUI and GUI3D are combined into one mask, so a hit on either counts as pressing
				// UI.
				int guiLayer = (Utils.NameToShiftedLayer ("GUI") | Utils.NameToShiftedLayer ("GUI3D"));
			
			if (Physics.Raycast (cachedRay, float.PositiveInfinity, guiLayer))
					return true;
			
			}
		
		return false;
	}
	
	public AceSelectableEntity SelectGameEntity (int nLayerMasks)
	{
		GameEntity entity = null;
		AceSelectableEntity selectable = null;
		
		// While the options are showing or the game is paused with a timeScale of 0, this returns
		// null and leaves the current selection untouched.
		if (InGameUI.IsShowingOptions || Time.timeScale == 0.0f)
			return null;
		
		// A press on UI returns the existing selection, so pressing buttons does not deselect the
		// entity.
		if (PressedUI ())
			return m_SelectedEntity;
		
		Ray cachedRay = Camera.main.ScreenPointToRay (AceInput.GetMousePosition (false));
		RaycastHit cachedHit;
		
		if (Physics.Raycast (cachedRay, out cachedHit, float.PositiveInfinity, nLayerMasks)) 
		{
				if (cachedHit.transform.gameObject != null) 
				{
					entity = (GameEntity)cachedHit.transform.gameObject.GetComponent (typeof(GameEntity));
					
					if (entity != null) 
					{
					// Hitting an entity that is not selectable changes nothing and returns null.
					if (entity is AceSelectableEntity) 
					{
						selectable = (AceSelectableEntity)entity;
						
						// Clicking the already selected entity again does not call Select a second
						// time.
						if (selectable != m_SelectedEntity) {
							if (m_SelectedEntity != null) 
							{
								m_SelectedEntity.UnSelect ();
							}
							
							m_SelectedEntity = selectable;
							m_SelectedEntity.Select (cachedRay, cachedHit);
						}
					}
					} 
					else 
					{
						Debug.Log ("Selected object isn't a game entity!");
					}
				}
		} 
		else 
		{
			// A miss unselects the current entity and clears the reference.
			if (m_SelectedEntity != null)
				m_SelectedEntity.UnSelect ();
			m_SelectedEntity = null;
		}
		
		return selectable;
	}
	
	/// <summary>
	/// Only the reference is cleared here; UnSelect is not called on the entity.
	/// </summary>
	public void UnSelectAll()
	{
		m_SelectedEntity = null;
	}
}
