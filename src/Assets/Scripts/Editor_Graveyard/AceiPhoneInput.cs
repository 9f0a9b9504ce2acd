using UnityEngine;

/// <summary>
/// Touch screen input. Without touches the mouse stands in for the first finger.
/// </summary>
public static class AceiPhoneInput
{
	public static bool TouchedScreen()
	{
		if( Input.touchCount > 0 )
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		
		return Input.GetMouseButtonDown(0);
	}
	
	public static bool IsTouchingScreen( int finger )
	{
		if( finger < Input.touchCount )
		{
			TouchPhase phase = Input.GetTouch(finger).phase;
			return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}
		
		return finger == 0 && Input.touchCount == 0 && Input.GetMouseButton(0);
	}
	
	public static bool StoppedTouching( int finger )
	{
		if( finger < Input.touchCount )
		{
			TouchPhase phase = Input.GetTouch(finger).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}
		
		return finger == 0 && Input.touchCount == 0 && Input.GetMouseButtonUp(0);
	}
	
	/// <summary>
	/// How far the first finger (or the held mouse) moved since the last frame.
	/// </summary>
	public static Vector2 GetAmountDragged()
	{
		if( Input.touchCount > 0 )
		{
			return Input.GetTouch(0).deltaPosition;
		}
		
		if( Input.GetMouseButton(0) )
		{
			return new Vector2( Input.GetAxis(AceInput.HorizontalAxis), Input.GetAxis(AceInput.VerticalAxis) );
		}
		
		return Vector2.zero;
	}
	
	public static Vector2 GetFirstTouchPosition()
	{
		if( Input.touchCount > 0 )
		{
			return Input.GetTouch(0).position;
		}
		
		return new Vector2( Input.mousePosition.x, Input.mousePosition.y );
	}
	
	public static Touch GetTouch( int finger )
	{
		return Input.GetTouch(finger);
	}
}
