// Stand-in for NGUI's UISlider: keeps its value, from 0 to 1; draws nothing.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float m_fValue = 1f;

    public float sliderValue
    {
        get { return m_fValue; }
        set { m_fValue = Mathf.Clamp01(value); }
    }
}
