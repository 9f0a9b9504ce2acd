/*
 * Keeps a pool of FloatingText popups under this object. Awake creates m_PoolSize of them up
 * front. ShowFloatingText takes the first inactive popup, or creates a new one when all are
 * active, so the pool only grows. A popup becomes reusable once it deactivates itself at the end
 * of its tweens.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{    
    public FloatingText m_Template;
    public int m_PoolSize = 10;
    private List<FloatingText> m_FloatingTexts;
    
    private void Awake()
    {
        m_FloatingTexts = new List<FloatingText>(m_PoolSize);
        
        for (int i = 0; i < m_PoolSize; i++)
        {
            m_FloatingTexts.Add(CreateFloatingText());
        }
    }
    
    private FloatingText CreateFloatingText()
    {
        FloatingText result = (FloatingText)Instantiate(m_Template);
        // The clone has no parent yet, so this localPosition is in world space. Assigning the
        // parent afterwards keeps that world position, leaving the clone at this manager's
        // position.
        result.transform.localPosition = transform.position;
        result.transform.parent = transform;
        
        return result;
    }    
    
    private FloatingText FindAvailable()
    {
        for (int i = 0; i < m_FloatingTexts.Count; i++)
        {
            if (!m_FloatingTexts[i].gameObject.activeSelf)
            {
                return m_FloatingTexts[i];
            }
        }
        
        // When every popup is active, the pool grows by one and the new popup is returned.
        m_FloatingTexts.Add(CreateFloatingText());
        return m_FloatingTexts[m_FloatingTexts.Count - 1];
    }
    
    public void ShowFloatingText(Vector3 position, string text)
    {
        ShowFloatingText(position, text, false);
    }
    
    public void ShowFloatingText(Vector3 position, string text, bool convertPosTo2d)
    {        
        FloatingText floatText = FindAvailable();
        
        if (floatText != null)
        {
            if (convertPosTo2d)
            {                
                // When asked, the position goes through Utils.Convert3DPosTo2D before it is
                // applied.
                position = Utils.Convert3DPosTo2D(position, true);
            }
            
            floatText.transform.position = position;       
            // Activated before DoFloat so the popup's tweens run on an active object.
            floatText.gameObject.SetActive(true);
            floatText.SetText(text);
            floatText.DoFloat();
        }
    }
}
