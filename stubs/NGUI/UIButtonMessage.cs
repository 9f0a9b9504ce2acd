// Stand-in for NGUI's UIButtonMessage: what a scene file puts on a button to wire it to its handler. When
// the button is clicked (an "OnClick" message) it sends functionName to the target (or its own GameObject),
// with the button's GameObject as the argument, as NGUI does.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
