using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A menu item shown by a sprite. Effects (move, scale, fade...) added to it run over the next frames.
/// </summary>
public class AceMenuItemSprite : AceMenuItem
{
	public UISprite					m_Sprite;
	
	private List<AceMenuItemEffect>	m_Effects = new List<AceMenuItemEffect>();
	
	public UISprite Sprite
	{
		get { return m_Sprite; }
	}
	
	public float Width
	{
		get { return SpriteTransform.localScale.x; }
	}
	
	public float Height
	{
		get { return SpriteTransform.localScale.y; }
	}
	
	public float Alpha
	{
		get { return m_Sprite != null ? m_Sprite.color.a : 1.0f; }
		set
		{
			if (m_Sprite != null)
			{
				Color color = m_Sprite.color;
				color.a = value;
				m_Sprite.color = color;
			}
		}
	}
	
	private Transform SpriteTransform
	{
		get { return m_Sprite != null ? m_Sprite.transform : transform; }
	}
	
	public override void Awake()
	{
		if (m_Sprite == null)
		{
			m_Sprite = GetComponentInChildren<UISprite>();
		}
		
		base.Awake();
	}
	
	public override void Update()
	{
		base.Update();
		
		UpdateEffects();
	}
	
	public virtual void SetSpriteImage(string imageName)
	{
		m_Sprite.spriteName = imageName;
	}
	
	public override void SetWidthHeight(float width, float height)
	{
		Vector3 scale = SpriteTransform.localScale;
		scale.x = width;
		scale.y = height;
		SpriteTransform.localScale = scale;
	}
	
	public void RotateAround(Vector3 point, Vector3 axis, float angle)
	{
		transform.RotateAround(point, axis, angle);
	}
	
	#region Effects
	
	public void AddEffect(AceMenuItemEffect effect)
	{
		m_Effects.Add(effect);
	}
	
	public bool HasEffect(Type effectType)
	{
		for (int i = 0; i < m_Effects.Count; i++)
		{
			if (effectType.IsInstanceOfType(m_Effects[i]))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void RemoveAllEffects()
	{
		m_Effects.Clear();
	}
	
	private void UpdateEffects()
	{
		if (m_Effects.Count == 0)
		{
			return;
		}
		
		// an effect's finished callback may add or remove effects
		AceMenuItemEffect[] effects = m_Effects.ToArray();
		
		for (int i = 0; i < effects.Length; i++)
		{
			if (!m_Effects.Contains(effects[i]))
			{
				continue;
			}
			
			if (effects[i].UpdateEffect(Time.deltaTime))
			{
				m_Effects.Remove(effects[i]);
				effects[i].Finish();
			}
		}
	}
	
	#endregion
}
