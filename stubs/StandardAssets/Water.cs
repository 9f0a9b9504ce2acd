// Stand-in for Unity Standard Assets' Water: puts the material it is drawn with on its renderer, if it
// has one; draws nothing.
using UnityEngine;

public class Water : MonoBehaviour
{
    public void SetMaterial(Material material)
    {
        if (renderer != null)
        {
            renderer.sharedMaterial = material;
        }
    }
}
