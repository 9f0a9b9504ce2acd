using UnityEngine;

/// <summary>
/// A sprite menu item drawn by a sliced sprite (a frame that keeps its borders when stretched).
/// </summary>
public class AceMenuItemSlicedSprite : AceMenuItemSprite
{
	public override void Awake()
	{
		if (m_Sprite == null)
		{
			m_Sprite = GetComponentInChildren<UISlicedSprite>();
		}
		
		base.Awake();
	}
}
