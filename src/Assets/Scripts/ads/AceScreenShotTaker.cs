using System.Collections;
using UnityEngine;

/// <summary>
/// Takes a picture of the screen after a short delay (so that menus have closed). Nothing is drawn
/// here, so the picture is a blank one of the screen's size.
/// </summary>
public class AceScreenShotTaker : MonoBehaviour
{
	public float m_Delay = 0.5f;

	private Texture2D m_Screenshot = null;

	public Texture2D Screenshot
	{
		get { return m_Screenshot; }
	}

	public IEnumerator TakeScreenShotDelayed()
	{
		yield return new WaitForSeconds(m_Delay);
		yield return new WaitForEndOfFrame();

		m_Screenshot = new Texture2D(Screen.width, Screen.height);
	}
}
