using UnityEngine;
using System.Collections;

/// <summary>
/// RTS camera. Scrolling pushes the rigidbody with forces, and zooming moves the transform along
/// its view direction. After each step the position is clamped to the level boundaries and to a
/// height range set in Start.
/// </summary>
public class AceRTSCamera : MonoBehaviour
{
	public float m_fIPhoneScrollSpeed = 5f;			// The speed that the camera scrolls with touch input
	//Scrolling Variables 
	public float m_fScrollSpeed = 10f;				// The speed that the camera scrolls
	
	//Zooming Variables 
	public float m_fZoom = 0.0f;					// The relative distance between the max and min zoom
	public float m_fZoomSpeed = 10.0f;				// The speed for zooming
	public float m_fScrollArea = 0.05f;				// How close to the screen boundaries the mouse must be in for the level to scroll.
	public float m_fMinZoomOffset = 3.0f;			// The offset for how close we can zoom in
	public float m_fMaxZoomOffset = 5.0f;			// The offset for how far away we can zoom out
	public float m_fZoomIncrement = 0.2f;			// The value between 0.0 to 1.0 that represent how much the camrea's position shall interplate towards the targer once it is zooming
	public bool m_bCanZoom = true;					// Can we zoom in or out?
	public bool m_bScrollingEnabled = true;			// Can we move the camera?
	
	//Level Boundary Variables 
	public Rect  m_LevelBoundariesOffset;			// Offset the camera's movement area by the specified amount.  			
	private Rect m_LevelBoundaries;					// The max and min x,y pos the camera is allowed to go.
	private Vector2 m_ZoomClamper;					// The max and min zoom level allowed.
	
	//General Variables 
	private Vector3 m_PosClamper = new Vector3();					// used to clamp the camera's position
	private Vector3 m_ForwardDirection, m_SideDirection;			// These variabes are calculations for where the camera is should be facing towards and where it should be looking towards.
	private Transform m_Transform;									// The camera's transform
	private Rigidbody m_RigidBody;									// The camera's rigidbody
	private Vector3 m_NetForce = new Vector3();						// The net force accrued from pressing all the scrolling keys.
	private Coroutine m_MoveRoutine;								// The move to a position under way, if any
	
	/// <summary>
	/// The flags combine bitwise, so one horizontal and one vertical direction can be set together.
	/// If both of a pair are set, OnScroll uses Left over Right and Up over Down.
	/// </summary>
	public enum ScrollDirectionFlags		// The directions that the camera can scroll
	{
		Not_Scrolling = 0,
		Left	   	  = 1 << 0,
		Right  		  = 1 << 1,
		Up		   	  = 1 << 2,
		Down      	  = 1 << 3
	};
	
	public bool ScrollingEnabled
	{
   		get
    	{
        	return m_bScrollingEnabled;
		}
		set
		{
			m_bScrollingEnabled = value;
		}
	}
	
	public Vector3 Position
	{
		get { return m_Transform.localPosition; }
	}
	
	/// <summary>
	/// Turns both scrolling and zooming on or off. Disabling also zeroes the velocity, so the
	/// camera stops instead of drifting on.
	/// </summary>
	public void AllowMovement(bool bAllow)
	{
		ScrollingEnabled = bAllow;
		m_bCanZoom = bAllow;
		
		if (!bAllow)
		{
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	void Start ()
	{
		m_Transform = transform;
		m_RigidBody = rigidbody;
		m_fZoomIncrement = Mathf.Clamp01(m_fZoomIncrement);
	
		// The zoom range comes from the starting height. For example, a start y of 10 with offsets
		// 3 and 5 gives 7 to 15.
		m_ZoomClamper.x = m_Transform.position.y - m_fMinZoomOffset;
		m_ZoomClamper.y = m_Transform.position.y + m_fMaxZoomOffset;
		
		// Forward and right are flattened onto the XZ plane and normalised, so scrolling never
		// changes height on a tilted camera. They are computed once, so later rotation of the
		// camera is not followed.
		m_ForwardDirection = m_Transform.forward;
		m_ForwardDirection.y = 0;
		m_ForwardDirection.Normalize();
	
		m_SideDirection = m_Transform.right;
		m_SideDirection.y = 0;
		m_SideDirection.Normalize();
		
		GameObject objTerrain = GameObject.FindGameObjectWithTag("Terrain");
		if(objTerrain)
		{
			//Level Boundaries
			Collider co = objTerrain.GetComponent(typeof(Collider)) as Collider;
			if (co)
			{
				float fBufferSpaceOffset = 0.0f;
				// World z is stored in the Rect's y fields.
				m_LevelBoundaries.xMin =  co.transform.localPosition.x;
				m_LevelBoundaries.xMax =  co.transform.localPosition.x + co.bounds.size.x;
				m_LevelBoundaries.yMin =  co.transform.localPosition.z - fBufferSpaceOffset;
				m_LevelBoundaries.yMax =  co.transform.localPosition.z + co.bounds.size.z + 5.0f;
				
				
				
				// Setting x or y on a Rect moves it and keeps its width, so the max edges shift
				// too. For example, x 0..20 with offset x 2 and width 3 becomes 2..25.
				m_LevelBoundaries.x += m_LevelBoundariesOffset.x;
				m_LevelBoundaries.y += m_LevelBoundariesOffset.y;
				m_LevelBoundaries.xMax += m_LevelBoundariesOffset.width;
				m_LevelBoundaries.yMax += m_LevelBoundariesOffset.height;
			}
			else
			{
				Debug.Log("The terrain doesn't have a collider component");	
			}
		}
		else
		{
			//Set it to arbitrary values
			m_LevelBoundaries.xMin =  0.0f;
			m_LevelBoundaries.yMin =  -10f;
			m_LevelBoundaries.xMax =  22f;
			m_LevelBoundaries.yMax =  22f;
		}
		
		
	}
	
	/// <summary>
	/// Scrolling is skipped with two or more touches, so a pinch only zooms.
	/// </summary>
	void FixedUpdate ()
	{
		bool bUsingKeysToScroll = false;

		//Tell the camera to scroll in every direction it needs to
		if (ScrollingEnabled && Input.touchCount < 2)
		{
			//Get the scrolling direction flags
			uint uiFlags = GetScrollDirection(ref bUsingKeysToScroll);
			OnScroll(uiFlags, CalculateScrollAmount(uiFlags, bUsingKeysToScroll));
		}
			
		//Tell the game that we want to zoom 
		if (m_bCanZoom)
		{
			if (!Utils.UsingTouchInput)
			{	
				// Only the wheel's sign matters. Each frame moves by the same m_fZoomSpeed step
				// however far the wheel turned.
				if (Input.GetAxis("Mouse ScrollWheel") < 0.0f) //negative
				{
					OnScrollZoom(-m_fZoomSpeed);
				}
				else if (Input.GetAxis("Mouse ScrollWheel") > 0.0f) //positive 
				{
					OnScrollZoom(m_fZoomSpeed);
				}
			}
			else
			{
				if (AceiPhoneInput.IsTouchingScreen(0) && 
					AceiPhoneInput.IsTouchingScreen(1))
				{
					OnTouchZoom();
				}
			}
		}
	}
	
	void  AddForce(Vector3 force)
	{
		m_NetForce += force;
	}	
	
	void KeepMouseInGameWindow ()
	{
		Vector3 v = Input.mousePosition;
		v.x = Mathf.Clamp(0, Screen.width,v.x);
		v.y = Mathf.Clamp(0, Screen.height,v.y);
	}
	
	/// <summary>
	/// Called after every scroll and zoom. It clamps x and z to the boundaries and y to the zoom
	/// range.
	/// </summary>
	void CheckCameraBounds ()
	{
		m_PosClamper.x = Mathf.Clamp(m_Transform.position.x, m_LevelBoundaries.xMin, m_LevelBoundaries.xMax);
		m_PosClamper.y = Mathf.Clamp(m_Transform.position.y, m_ZoomClamper.x, m_ZoomClamper.y);
		m_PosClamper.z = Mathf.Clamp(m_Transform.position.z, m_LevelBoundaries.yMin, m_LevelBoundaries.yMax);
		m_Transform.position = m_PosClamper;
	}
	
	static private Vector2 HorizontalVec = new Vector2(1,0);
	uint GetScrollDirection (ref bool bUsingKeysToScroll)
	{
        Vector3 pos = Input.mousePosition;
        uint scrollDirection = 0;
        bUsingKeysToScroll = false;
		
        // Only a single touch scrolls. Setting bUsingKeysToScroll makes CalculateScrollAmount use
        // the drag amount instead of the edge distance.
        if (Utils.UsingTouchInput)
        {
            if ((Input.touchCount > 1) ||
                (Input.touchCount < 1))
            {
                return 0;
            }
			
            bUsingKeysToScroll = true;
            Vector2 touchPos = AceiPhoneInput.GetAmountDragged();
			
            Vector2 dir = touchPos;
            dir.x = Mathf.Abs(dir.x);
            dir.y = Mathf.Abs(dir.y);
            // Taking absolute values folds the drag into one quadrant, so the dot below is the
            // cosine of its angle from horizontal. At 0.866 or more (within 30°) it scrolls
            // sideways only, at 0.5 or less (past 60°) vertically only, and in between both.
            dir = Vector3.Normalize(dir);
			
            float dotProduct = Vector2.Dot(dir, HorizontalVec);
            if (dotProduct >= 0.866f)
            {
                // A drag to the right scrolls the camera left, so the ground follows the finger.
                scrollDirection |= (uint) ((touchPos.x > 0) ? ScrollDirectionFlags.Left : ScrollDirectionFlags.Right);
            }
            else if (dotProduct <= 0.5f)
            {
                scrollDirection |= (uint) ((touchPos.y > 0) ? ScrollDirectionFlags.Down : ScrollDirectionFlags.Up);
            }
            else
            {
                scrollDirection |= (uint) ((touchPos.x > 0) ? ScrollDirectionFlags.Left : ScrollDirectionFlags.Right); 
                scrollDirection |= (uint) ((touchPos.y > 0) ? ScrollDirectionFlags.Down : ScrollDirectionFlags.Up);
            }
        }
        else
        {
            //Check X values
            if ((pos.x <= Screen.width * m_fScrollArea)
                || IsScrollingKeyDown(ScrollDirectionFlags.Left))
            {
                // Left is tested before Right. A mouse at the left edge therefore wins over a held
                // Right key.
                Utils.TurnFlagOn(ref scrollDirection, (uint)ScrollDirectionFlags.Left);
				
                if (IsScrollingKeyDown(ScrollDirectionFlags.Left))
                {
                    // One held key puts both axes on the fixed key speed, including an axis set by
                    // the mouse edge.
                    bUsingKeysToScroll = true;
                }
            }
            else if ((pos.x >= Screen.width * (1f - m_fScrollArea))
                     || IsScrollingKeyDown(ScrollDirectionFlags.Right))
            {
                Utils.TurnFlagOn(ref scrollDirection, (uint)ScrollDirectionFlags.Right);
				
                if (IsScrollingKeyDown(ScrollDirectionFlags.Right))
                {
                    bUsingKeysToScroll = true;
                }		
            }
			
            //Check Y values
            if ((pos.y >= Screen.height * (1f - m_fScrollArea))
                || IsScrollingKeyDown(ScrollDirectionFlags.Up))
            {
                Utils.TurnFlagOn(ref scrollDirection, (uint)ScrollDirectionFlags.Up);
				
                if (IsScrollingKeyDown(ScrollDirectionFlags.Up))
                {
                    bUsingKeysToScroll = true;
                }
            }
            else if ((pos.y <= Screen.height * m_fScrollArea)
                     || IsScrollingKeyDown(ScrollDirectionFlags.Down))
            {
                Utils.TurnFlagOn(ref scrollDirection, (uint)ScrollDirectionFlags.Down);
				
                if (IsScrollingKeyDown(ScrollDirectionFlags.Down))
                {
                    bUsingKeysToScroll = true;
                }
            }
        }
		
        return scrollDirection;
	}
	
	/// <summary>
	/// Always treated as key scrolling, which means full speed. With touch input on, the current
	/// drag amount is used instead.
	/// </summary>
	public void Scroll(ScrollDirectionFlags direction)
    {
        OnScroll((uint)direction, CalculateScrollAmount((uint)direction, true));
    }
	
	/// <summary>
	/// The flags give the sign and fScrollAmount gives each axis's size: x goes sideways and z goes
	/// forward.
	/// </summary>
	void OnScroll (uint scrollFlags, Vector3 fScrollAmount)
	{
		//Left
		if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Left))
		{
			m_RigidBody.AddForce(-m_SideDirection * fScrollAmount.x);
		}
		//Right
		else if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Right))
		{
			m_RigidBody.AddForce(m_SideDirection* fScrollAmount.x);
		}
		//Up
		if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Up))
		{
			m_RigidBody.AddForce(m_ForwardDirection * fScrollAmount.z);
		}
		//Down
		else if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Down))
		{
			m_RigidBody.AddForce(-m_ForwardDirection * fScrollAmount.z);	
		}
		
		CheckCameraBounds();
	}
	
	/// <summary>
	/// Returns a non-negative amount per axis, scaled by the frame time. OnScroll applies the
	/// direction.
	/// </summary>
	Vector3 CalculateScrollAmount(uint scrollFlags, bool bScrollingWithKeys)
	{
		Vector3 scrollAmount = Vector3.zero;
		
		if (bScrollingWithKeys)
		{
			if (Utils.UsingTouchInput)
			{
				Vector2 touchPos = AceiPhoneInput.GetAmountDragged() * m_fIPhoneScrollSpeed;
				scrollAmount.x = Mathf.Abs(touchPos.x);
				scrollAmount.z = Mathf.Abs(touchPos.y);
			}
			else
			{
				scrollAmount.x = 1.0f;
				scrollAmount.z = 1.0f;
			}
		
			scrollAmount *= m_fScrollSpeed;
		}
		else
		{
			// Clamping to the screen keeps the edge factor below at no more than 1 when the mouse
			// is outside the window.
			Vector3 pos = new Vector3(Mathf.Clamp(Input.mousePosition.x,0, Screen.width),Mathf.Clamp(Input.mousePosition.y, 0, Screen.height), 0);
			
			if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Left))
			{
				// Speed falls off linearly across the edge band. For example, with width 1000 and
				// area 0.05 the band is 50 px, so x = 10 gives 10 * (1 - 10/50) = 8.
				scrollAmount.x = m_fScrollSpeed * (1f - (pos.x / (m_fScrollArea * Screen.width)));
			}
			else if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Right))
			{
				scrollAmount.x = m_fScrollSpeed * (1f - ((Screen.width - pos.x) / (m_fScrollArea * Screen.width)));
			}
			
			if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Up))
			{
				scrollAmount.z = m_fScrollSpeed * (1f - ((Screen.height - pos.y) / (m_fScrollArea * Screen.height)));
			}
			else if (Utils.IsFlagOn(scrollFlags, (uint)ScrollDirectionFlags.Down))
			{
				scrollAmount.z = m_fScrollSpeed * (1f - (pos.y / (m_fScrollArea * Screen.height)));
			}
		}
		
		// Called from FixedUpdate, where Time.deltaTime is the fixed step.
		scrollAmount *= Time.deltaTime;
		return scrollAmount;
	}

	/// <summary>
	/// Arrows or WASD. Not_Scrolling or a combined value returns false.
	/// </summary>
	bool IsScrollingKeyDown(ScrollDirectionFlags direction)
	{
		bool bIsDown = false;
		
		switch (direction)
		{
			case ScrollDirectionFlags.Left:
				bIsDown = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
				break;
			
			case ScrollDirectionFlags.Right:
				bIsDown = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
				break;
			
			case ScrollDirectionFlags.Up:
				bIsDown = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
				break;
			
			case ScrollDirectionFlags.Down:
				bIsDown = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
				break;
		}
		
		return bIsDown;
	}
	
	/// <summary>
	/// A positive speed moves along the view direction, so x and z change too and the clamp bounds
	/// all three. The guard stops zooming in once at the minimum height and out once at the
	/// maximum.
	/// </summary>
	void OnScrollZoom (float fZoomSpeed)
	{
		//We can't continue to move up because we're at the max height or
		//We can't continue to move down because we're at the minimum height
		if (((fZoomSpeed > 0) && (m_Transform.position.y <= m_ZoomClamper.x)) ||
			((fZoomSpeed < 0) && (m_Transform.position.y >= m_ZoomClamper.y)))
		{
			return;
		}
		
		m_Transform.Translate(0, 0, Time.deltaTime * fZoomSpeed);
		CheckCameraBounds();
	}
	
	void OnTouchZoom ()
	{
		Touch t1 = AceiPhoneInput.GetTouch(0);
		Touch t2 = AceiPhoneInput.GetTouch(1);
		
		Vector2 dist1 = t1.position - t2.position;
		Vector2 dist2 = (t1.position - t1.deltaPosition) - (t2.position - t2.deltaPosition);
		
		// Positive when the fingers spread compared with the previous frame, which zooms in.
		float fDeltaMagDiff = dist1.magnitude - dist2.magnitude;
		
		//We can't continue to move up because we're at the max height or
		//We can't continue to move down because we're at the minimum height
		if (((fDeltaMagDiff > 0) && (m_Transform.position.y <= m_ZoomClamper.x)) ||
			((fDeltaMagDiff < 0) && (m_Transform.position.y >= m_ZoomClamper.y)))
		{
			return;
		}
		
		m_Transform.Translate(0, 0, fDeltaMagDiff * Time.deltaTime * 3.0f);
		CheckCameraBounds();
	}
	
	public void CenterPointOnScreen(Vector3 worldPosition)
	{
		worldPosition.z -- ;
		
		// Steps back from the point along the view direction by the current height, then keeps
		// that height.
		Vector3 destination = worldPosition + (-transform.forward * transform.position.y);
		destination.y = transform.position.y;
		
		MoveToPos(destination, 0.5f, true);
	}

	/// <summary>
	/// Only one move runs at a time, and starting a new one stops the previous one.
	/// </summary>
	public void MoveToPos(Vector3 targetPos, float timeToGetThere, bool disableMovement)
	{
		if (m_MoveRoutine != null)
		{
			StopCoroutine(m_MoveRoutine);
		}
		m_MoveRoutine = StartCoroutine(MoveToPosition(targetPos, timeToGetThere, disableMovement));
	}
	
	IEnumerator MoveToPosition(Vector3 targetPos, float timeToGetThere, bool disableMovement)
	{
		// The target is bounded like manual movement.
		targetPos.x = Mathf.Clamp(targetPos.x, m_LevelBoundaries.xMin, m_LevelBoundaries.xMax);
		targetPos.y = Mathf.Clamp(targetPos.y, m_ZoomClamper.x, m_ZoomClamper.y);
		targetPos.z = Mathf.Clamp(targetPos.z, m_LevelBoundaries.yMin, m_LevelBoundaries.yMax);
		
		if (disableMovement)
		{
			AllowMovement(false);
		}
		
		Vector3 startingPos = m_Transform.position;
		
		float timePassed = 0.0f;
		while (timePassed <= timeToGetThere)
		{
			timePassed += Time.deltaTime;
			// Sets the transform directly, once per frame, rather than through the rigidbody.
			transform.position = Utils.Interpolate(Utils.InterpolationStyle.Smooth_Step, startingPos, targetPos, (timePassed / timeToGetThere));
			
			yield return new WaitForEndOfFrame();
		}
		
		if (disableMovement)
		{
			AllowMovement(true);
		}
	}
}
