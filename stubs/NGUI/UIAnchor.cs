// Stand-in for NGUI's UIAnchor: pins its object to a side of the screen; the callers only switch its
// GameObject on and off, so it has no members of its own.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
