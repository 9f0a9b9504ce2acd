// Stand-in for NGUI's UIDragPanelContents: marks an item as content of a draggable panel and keeps which.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}
