using UnityEngine;

/// <summary>
/// An item that the player drags (NGUI's OnPress/OnDrag messages) and drops on a drop area: on release the
/// area under the item gets OnDrop(item's GameObject). An item that no area took (one that still may be
/// dragged) goes back to where it started. Areas send it ResetPosition and EnableDragging.
/// </summary>
public class DragDropItem : MonoBehaviour
{
    public float        m_DropRayLength = 1000.0f;

    private Transform   m_Transform;
    private Vector3     m_StartPosition;
    private bool        m_bDraggingEnabled = true;
    private bool        m_bIsDragging = false;

    private void Awake()
    {
        m_Transform = transform;
        m_StartPosition = m_Transform.localPosition;
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            m_bIsDragging = m_bDraggingEnabled;
        }
        else if (m_bIsDragging)
        {
            m_bIsDragging = false;
            Drop();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (m_bIsDragging)
        {
            m_Transform.localPosition += new Vector3(delta.x, delta.y, 0.0f);
        }
    }

    /// <summary>
    /// Drops the item on the area under it, if there is one.
    /// </summary>
    private void Drop()
    {
        GameObject area = FindDropArea();

        if (area != null)
        {
            area.SendMessage("OnDrop", gameObject, SendMessageOptions.DontRequireReceiver);
        }

        if (m_bDraggingEnabled)
        {
            ResetPosition();
        }
    }

    /// <summary>
    /// The nearest collider that a ray through the item (along its forward, from the camera's side) hits,
    /// leaving out the item's own.
    /// </summary>
    private GameObject FindDropArea()
    {
        Vector3 forward = m_Transform.forward;
        Ray ray = new Ray(m_Transform.position - forward * m_DropRayLength * 0.5f, forward);
        RaycastHit[] hits = Physics.RaycastAll(ray, m_DropRayLength, 1 << gameObject.layer);
        System.Array.Sort(hits, delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });

        for (int i = 0; i < hits.Length; i++)
        {
            Transform hitTransform = hits[i].collider.transform;

            if (!IsPartOfItem(hitTransform))
            {
                return hitTransform.gameObject;
            }
        }

        return null;
    }

    private bool IsPartOfItem(Transform other)
    {
        for (Transform t = other; t != null; t = t.parent)
        {
            if (t == m_Transform)
            {
                return true;
            }
        }

        return false;
    }

    private void ResetPosition()
    {
        m_Transform.localPosition = m_StartPosition;
    }

    private void EnableDragging(bool enable)
    {
        m_bDraggingEnabled = enable;
    }
}
