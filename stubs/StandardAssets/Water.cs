// Stand-in for Unity Standard Assets' Water: keeps the material it is drawn with (on its renderer, if it
// has one); draws nothing.
using UnityEngine;

public class Water : MonoBehaviour
{
    public Material m_Material;

    public void SetMaterial(Material material)
    {
        m_Material = material;
        if (renderer != null)
        {
            renderer.sharedMaterial = material;
        }
    }
}
