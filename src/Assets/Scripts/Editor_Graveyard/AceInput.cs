/*
 * Presents touch input from AceiPhoneInput through a mouse-style API. The button queries ignore
 * which button is asked for and report touch state. Positions come from the first touch multiplied
 * by contentScaleFactor, which InitInput loads from player preferences with a default of 1.
 */
using UnityEngine;

public static class AceInput
{
	public const string HorizontalAxis = "Mouse X";
	public const string VerticalAxis = "Mouse Y";
	
	public static float contentScaleFactor = 1.0f;
	
	public static void InitInput()
	{
		contentScaleFactor = PlayerPrefs.GetFloat("PR_ScaleFactor", 1.0f);
	}
	
	public enum MouseButtons
	{
		Mouse_Left = 0,
		Mouse_Right = 1,
		Mouse_Middle = 2
	}
	
	public static bool GetMouseButtonDown( MouseButtons button )
	{
		return AceiPhoneInput.TouchedScreen();
	}
	
	public static bool GetMouseButtonPressed( MouseButtons button )
	{
		return AceiPhoneInput.IsTouchingScreen(0);
	}
	
	private static Vector3 m_MouseAxisDeltaStorage = new Vector3();
	public static Vector3 GetAmountDragged()
	{
		return (Vector3)AceiPhoneInput.GetAmountDragged();
	}
	
	public static Vector3 GetMousePosition( bool invertY )
	{
		Vector3 mousePos = (Vector3)AceiPhoneInput.GetFirstTouchPosition();
		
		if( invertY )
		{
			// The flip happens before scaling: with Screen.height 768, y 100 and a factor of 2,
			// the result is (768 - 100) * 2 = 1336.
			mousePos.y = Screen.height - mousePos.y;
		}
		
		return mousePos * contentScaleFactor;
	}
	
	public static Vector3 GetMousePosition()
	{
		Vector3 mousePos = (Vector3)AceiPhoneInput.GetFirstTouchPosition();

		return mousePos * contentScaleFactor;
	}
}
