/*
 * Points an on-screen arrow toward a world position, the portal, when that position is off camera.
 * Init stores the target and the two cameras. Each LateUpdate either hides the point and arrow
 * when the target is inside the viewport, if hiding is enabled, or computes a screen-space
 * direction to the target in the orthographic UI. It then rotates the arrow around the point by
 * the signed angle to that direction and moves both 100 units out from a fixed centre position
 * along it.
 */
using UnityEngine;

public class PortalLocator : MonoBehaviour 
{
	public AceMenuItemSprite m_Arrow;
	public float m_ArrowRotationSpeed = 50f;
	public float m_ArrowOffset;
	
	private AceMenuItemSprite m_Point;
	private Vector3			  m_LookAtPosition;
	private Vector3			  m_ProjectedGroundPosition;
	private bool 			  m_bHideWhenPortalOnScreen = true;
	
	private Camera m_Camera;
	private Camera m_Ortho;

	/// <summary>
	/// The fixed UI position that the point and arrow are placed around.
	/// </summary>
	private static Vector3 CenterPosition = new Vector3(0, 1000, 50); //center of screen, where the point and arrow live
	
	public AceMenuItemSprite Point
	{
		get { return m_Point; }
	}
	
	public AceMenuItemSprite Arrow
	{
		get { return m_Arrow; }	
	}
	
	public Vector3 PortalPosition
	{
		get { return m_LookAtPosition; }
	}
	
	public bool HideWhenPortalOnScreen
	{
		get {return m_bHideWhenPortalOnScreen;}
		set {m_bHideWhenPortalOnScreen = value;}
	}

	public void Hide()
	{
		if(m_Point.Sprite.gameObject.activeSelf)
		{
			m_Point.Hide();
			m_Arrow.Hide();
			gameObject.SetActive(true);
		}
	}
	
	public void Show()
	{
		// A show request is ignored when the point is already active or when the target is visible
		// and on-screen hiding is enabled.
		if(!m_Point.Sprite.gameObject.activeSelf)		//if point is off, show it
		{
			if(!m_bHideWhenPortalOnScreen || !IsLookAtPointOnScreen()) 
			{
				m_Point.Show();
				m_Arrow.Show();
			}
			
		}
	}
	
	public void Init (Vector3 lookAtPosition, Camera cam, Camera ortho, bool hideWhenShowingPortal)
	{
		m_LookAtPosition = lookAtPosition;
		
		m_Camera = cam;
		m_Ortho = ortho;
		m_bHideWhenPortalOnScreen = hideWhenShowingPortal;
		
		Hide();
	}
	
	
	
	void Awake()
	{
		// The point sprite comes from this GameObject, and m_Arrow is then replaced by a new
		// instance of the assigned arrow.
		m_Point = (AceMenuItemSprite)GetComponent(typeof(AceMenuItemSprite));
		
		if (m_Point == null)
		{
			Debug.LogError("There is no AceMenuItemSprite on PortalLocator");

		}
		
		if (m_Point != null)
		{
			m_Arrow = (AceMenuItemSprite)Instantiate(m_Arrow);
		}
		else
		{
			Debug.LogError("There is no m_Arrow on PortalLocator");
		}
	}
	
	public void SetPosition(Vector3 pos)            //point in 3d world
	{
		m_Point.SetPosition(pos);
		m_ProjectedGroundPosition = pos + m_Point.m_Transform.forward * pos.y;
		
		//This is the pivot point of the arrow roughly speaking
		m_Arrow.SetPosition(pos + m_Arrow.m_Transform.up*m_ArrowOffset); 			//position arrow away from the point 		
	}
	 
	void LateUpdate()     //orient the arrow every frame
	{
		if(m_bHideWhenPortalOnScreen && IsLookAtPointOnScreen())
		{
			Hide();
		}
		else																//else orient arrow to point towards the portal
		{
			Show();
			
			// A point along the camera's forward at a distance equal to the camera height, lifted
			// to the target's height. Both it and the target are converted to ortho positions, and
			// their normalized difference is the on-screen direction.
			m_ProjectedGroundPosition = m_Camera.transform.position + m_Camera.transform.forward * m_Camera.transform.position.y;
			m_ProjectedGroundPosition.y = m_LookAtPosition.y;
			
			Vector3 look = (Utils.ConvertWorldPositionToOrthoPosition(m_LookAtPosition, m_Camera, m_Ortho) - Utils.ConvertWorldPositionToOrthoPosition(m_ProjectedGroundPosition, m_Camera, m_Ortho));
			look.Normalize();
			float angle = Utils.AngleBetween(look, m_Arrow.m_Transform.up);
			
			//requirements to make it reference in the positive or negative direction
			Vector3 normal = m_Arrow.m_Transform.up;
			// The arrow's up rotated 90 degrees in the xy plane. A negative dot product means the
			// target lies on the other side, so the angle is negated to rotate the right way.
			normal.x = -m_Arrow.m_Transform.up.y;
			normal.y = m_Arrow.m_Transform.up.x;
			normal.z = 0;		
			if(Vector3.Dot(normal, look)<0) 
			{
				angle*=-1;
			}
			
			if(angle != 0)
			{
				m_Arrow.RotateAround(m_Point.GetPosition(), m_Arrow.m_Transform.forward, angle);
			}
			
			// Places the point 100 units from the centre position in the target's direction, and
			// SetPosition then offsets the arrow from it by m_ArrowOffset along the arrow's up.
			SetPosition(CenterPosition + look*100);
		}
	}
	
	bool IsLookAtPointOnScreen()
	{
		Vector3 pos = m_Camera.WorldToViewportPoint(m_LookAtPosition);
		// The viewport spans 0 to 1 inclusive on both axes, so (0.5, 1.2) counts as off screen.
		return pos.x >= 0 && pos.y >= 0 && pos.x <= 1 && pos.y <= 1; 
	}
	
}
