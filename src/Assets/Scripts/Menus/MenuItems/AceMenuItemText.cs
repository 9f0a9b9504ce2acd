using UnityEngine;
using System.Collections;

/// <summary>
/// A menu item that shows a text on a label. The text can also be typed out a character at a time.
/// </summary>
public class AceMenuItemText : AceMenuItem
{
	public UILabel			m_Label;
	
	private bool			m_bTypeWriting = false;
	private int				m_nTypeWriteId = 0;		// a new id ends the typing under way
	
	public UILabel SpriteText
	{
		get { return m_Label; }
	}
	
	public string Text
	{
		get { return m_Label.text; }
		set { m_Label.text = value; }
	}
	
	public bool IsTypeWriting
	{
		get { return m_bTypeWriting; }
	}
	
	public override void Awake()
	{
		if (m_Label == null)
		{
			m_Label = GetComponentInChildren<UILabel>();
		}
		
		base.Awake();
	}
	
	/// <summary>
	/// Shows the text a character at a time, the whole of it after the given seconds (real time).
	/// </summary>
	public void TypeWriteText(string text, float totalSeconds)
	{
		StopTypeWriting();
		
		m_bTypeWriting = true;
		StartCoroutine(TypeWrite(text, totalSeconds, m_nTypeWriteId));
	}
	
	/// <summary>
	/// Stops typing; the text stays as far as it has been typed.
	/// </summary>
	public void StopTypeWriting()
	{
		m_nTypeWriteId++;
		m_bTypeWriting = false;
	}
	
	private IEnumerator TypeWrite(string text, float totalSeconds, int typeWriteId)
	{
		float startTime = Time.realtimeSinceStartup;
		int numShown = 0;
		
		Text = string.Empty;
		
		while (numShown < text.Length && typeWriteId == m_nTypeWriteId)
		{
			float timePassed = Time.realtimeSinceStartup - startTime;
			
			numShown = (totalSeconds > 0.0f) ? Mathf.Min(text.Length, (int)(text.Length * timePassed / totalSeconds)) : text.Length;
			Text = text.Substring(0, numShown);
			
			if (numShown < text.Length)
			{
				yield return null;
			}
		}
		
		if (typeWriteId == m_nTypeWriteId)
		{
			m_bTypeWriting = false;
		}
	}
	
	private void OnDisable()
	{
		// a switched off object's coroutines stop
		StopTypeWriting();
	}
}
