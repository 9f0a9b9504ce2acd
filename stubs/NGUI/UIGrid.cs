// Stand-in for NGUI's UIGrid: lays out its active children in cells of cellWidth x cellHeight, in rows
// of up to maxPerLine (0: one line), sorted by name if asked, by setting their localPosition (each keeps
// its z). Reposition does it now, repositionNow on the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;
    public bool repositionNow = false;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        Transform myTrans = transform;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform child = myTrans.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }

        if (sorted)
        {
            children.Sort(CompareByName);
        }

        int x = 0;
        int y = 0;
        for (int i = 0; i < children.Count; i++)
        {
            Transform t = children[i];
            float depth = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
    }

    static int CompareByName(Transform a, Transform b)
    {
        return string.CompareOrdinal(a.name, b.name);
    }
}
