/*
 * Menu item that exposes a UIInput's text and logs an error at Start if none is assigned.
 */
using UnityEngine;

public class AceInputBox : AceMenuItem
{
	public UIInput m_Input;
	
	public string Text
	{
		get { return m_Input.text; }
		set { m_Input.text = value; }
	}
	
	public override void Start()
	{
		base.Start();
		if( m_Input == null )
		{
			Debug.LogError(string.Format("AceInputBox {0} doesn't have a UIInput", name));
		}
	}
}
