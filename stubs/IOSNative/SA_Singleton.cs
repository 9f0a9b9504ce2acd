// Stand-in for the native plug-ins' SA_Singleton<T>: the one component T of the game, found in the scene
// or made on its own GameObject that lives across scenes.
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T s_Instance;

    public static T instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Object.FindObjectOfType(typeof(T)) as T;
                if (s_Instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }
}
