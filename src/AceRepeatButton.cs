/*
 * Sends OnClick to this object's components again every interval seconds while it is held, counted
 * in real time so timeScale has no effect.
 */
using UnityEngine;

public class AceRepeatButton : MonoBehaviour
{
	bool mIsPressed = false;
	float mNextClick = 0f;
	public float interval = 0.125f;
	
	void OnPress (bool isPressed)
	{
		mIsPressed = isPressed;
		mNextClick = Time.realtimeSinceStartup + interval;
	}
	
	void Update ()
	{
		if (mIsPressed && Time.realtimeSinceStartup >= mNextClick)
		{
			mNextClick = Time.realtimeSinceStartup + interval;
			SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
