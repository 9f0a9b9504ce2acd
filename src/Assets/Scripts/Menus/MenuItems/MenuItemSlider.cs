/*
 * A menu item that requires a UISlider on the same GameObject, caches it in Awake, and exposes a
 * setter that clamps values into 0..1.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class MenuItemSlider : AceMenuItem 
{
	private UISlider m_Slider;
	
	public UISlider Slider
	{
		get
		{
			return m_Slider;
		}
	}
	
	public override void Awake ()
	{
		base.Awake();
		
		m_Slider = GetComponent<UISlider>();
		
		if (m_Slider == null)
		{
			Debug.LogError(string.Format("MenuItemSlider {0} doesn't have a UISlider component", name));
		}
	}
	
	public void SetValue (float val)
	{
		// Out-of-range input is clamped, so 1.4 becomes 1 and -0.2 becomes 0.
		val = Mathf.Clamp01(val);
		
		Slider.sliderValue = val;
	}
}
