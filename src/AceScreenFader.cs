using UnityEngine;
using System.Collections;

public class AceScreenFader : MonoBehaviour {
	
	public Texture fadeTexture;						// The texture that will overlay the screen. This can be a black image or use a material with alpha modulation to gradually transition between levels.
	private int drawDepth = -1000;					// the texture's order in the draw hierarchy, a low number means it renderes on top
	private float alpha = 1.0f;						// the texture's alpha value between 0 and 1
	private Rect m_Position;							// the position to draw the fader to
	private bool m_bIsFading;							// Are we currently fading?
	private Color m_Color = Color.white;				// The color to apply to the faders. BE sure it's instantiated to white (1, 1, 1, 1), otherwise it will flash the first image.
	private Coroutine m_Fading;						// The fade under way, if any
	
	void Start ()
	{
		alpha = 1.0f;
		m_Position = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	}
	
	/// <summary>
	/// Draws only while m_bIsFading. After a FadeOut the flag stays true, so the opaque texture
	/// keeps covering the screen.
	/// </summary>
	void OnGUI()
	{
		if (!m_bIsFading)
		{
			return;
		}
		
		alpha = Mathf.Clamp01(alpha);
		m_Color.a = alpha;
		GUI.color = m_Color;  
		GUI.depth = drawDepth;
		GUI.DrawTexture(m_Position, fadeTexture);
	}
	
	/// <summary>
	/// Each fade stops the one under way, so only one coroutine writes alpha at a time.
	/// </summary>
	public void FadeIn(float fadeTime)
	{
		if (m_Fading != null)
		{
			StopCoroutine(m_Fading);
		}
		m_bIsFading = true;
		m_Fading = StartCoroutine(StartFading(1.0f, 0, fadeTime));
	}
	
	public void FadeOut(float fadeTime)
	{
		if (m_Fading != null)
		{
			StopCoroutine(m_Fading);
		}
		m_bIsFading = true;
		m_Fading = StartCoroutine(StartFading(0, 1.0f, fadeTime));
	}
	
	IEnumerator StartFading(float initialAlpha, float endAlpha, float fTimeToTweenAlpha)
	{
		alpha = initialAlpha;
		
		float timePassed = 0.0f;
		while (timePassed < fTimeToTweenAlpha)
		{
			alpha = Utils.Interpolate(Utils.InterpolationStyle.Smooth_Step, initialAlpha, endAlpha, timePassed / fTimeToTweenAlpha);
			alpha = Mathf.Clamp01(alpha);
			timePassed += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		alpha = Mathf.Clamp01(endAlpha);
		
		// Only a fade that ends fully clear stops drawing.
		if (alpha <= 0.0f)
		{
			m_bIsFading = false;
		}
			
		GUI.color = Color.white;
	}
}
