// Stand-in for NGUI's UIPanel: the holder that draws the widgets under it; the callers only switch its
// GameObject on and off, so it has no members of its own.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
