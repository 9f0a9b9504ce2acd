/*
 * On Awake, spawns a copy of m_Object at this object's position and rotation, with the same parent
 * and name, and then destroys itself unless m_AutoDestroy is off. From then on, m_Object refers to
 * the copy.
 */
using UnityEngine;

public class GameObjectCreator : MonoBehaviour 
{
    public GameObject m_Object;
    public bool m_AutoDestroy = true;

    void Awake()
    {
        if(m_Object)
        {
            m_Object = (GameObject)Instantiate( m_Object, transform.position, transform.rotation );
            
            m_Object.transform.parent = transform.parent;
            m_Object.name = name;
            
            if(m_AutoDestroy)
            {
                Destroy( gameObject );
            }
        }
        else
        {
            Debug.LogError("GameObjectCreator's m_Object is null");
        }
    }
}
