// Stand-in for NGUI's UIButton: a button is enabled while its collider is (a click can only reach an
// enabled collider); isEnabled switches it. The click itself arrives as an "OnClick" message to the
// button's GameObject, which the scripts there handle.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col != null ? col.enabled : enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
        }
    }
}
