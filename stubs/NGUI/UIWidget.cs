// Stand-in for NGUI's UIWidget: the base of the drawn widgets; keeps its colour and alpha; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}
