using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A menu whose buttons open on a ring around a point of the world (a tower, the placed egg, a grid object).
/// The buttons (at their starting scale) move out from the point to their places on the ring; while the
/// menu is enabled the ring stays around the point. With an ortho (gui) camera set, the ring is laid in
/// that camera's view at the point's place on screen; without one, around the point itself, in the plane
/// of the menu.
/// </summary>
public class CircleMenu : AceMenu
{
    public float                    m_Radius = 1.5f;
    public float                    m_OpenTime = 0.2f;
    public Camera                   m_OrthoCamera;

    protected List<MenuItemButton>  m_CircleButtons = new List<MenuItemButton>();
    protected Vector2               m_StartingWidthHeight = new Vector2(1.0f, 1.0f);

    private Vector3                 m_WorldPosition;
    private bool                    m_bHasCircleGroup = false;

    public virtual void Init(AceSpriteManager spriteManager)
    {
        Hide();
    }

    public override void Update()
    {
        base.Update();

        if (!m_bHasCircleGroup)
        {
            return;
        }

        // keep the buttons that have reached the ring around the point as the camera moves
        Vector3 center = GetCenter();

        for (int i = 0; i < m_CircleButtons.Count; i++)
        {
            if (!m_CircleButtons[i].HasEffect(typeof(MenuItemEffect_Move)))
            {
                m_CircleButtons[i].SetPosition(center + GetRingOffset(i));
            }
        }
    }

    /// <summary>
    /// Opens the circle buttons on a ring around the world position.
    /// </summary>
    public void CreateCircleGroup(Vector3 position3d)
    {
        m_WorldPosition = position3d;
        m_bHasCircleGroup = true;

        Vector3 center = GetCenter();

        for (int i = 0; i < m_CircleButtons.Count; i++)
        {
            MenuItemButton button = m_CircleButtons[i];

            button.RemoveAllEffects();
            button.Show();
            button.transform.localScale = new Vector3(m_StartingWidthHeight.x, m_StartingWidthHeight.y, 1.0f);
            button.SetPosition(center);
            button.AddEffect(new MenuItemEffect_Move(button, m_OpenTime, center + GetRingOffset(i), false, null));
        }
    }

    private Vector3 GetCenter()
    {
        if (m_OrthoCamera != null && Camera.main != null)
        {
            Vector3 center = Utils.ConvertWorldPositionToOrthoPosition(m_WorldPosition, Camera.main, m_OrthoCamera);
            center.z = transform.position.z;
            return center;
        }

        return m_WorldPosition;
    }

    /// <summary>
    /// Where the button of that index sits from the ring's centre: the first at the top, the rest clockwise.
    /// </summary>
    private Vector3 GetRingOffset(int index)
    {
        float angle = Mathf.PI * 0.5f - (2.0f * Mathf.PI * index) / Mathf.Max(1, m_CircleButtons.Count);

        return (transform.right * Mathf.Cos(angle) + transform.up * Mathf.Sin(angle)) * m_Radius;
    }
}
