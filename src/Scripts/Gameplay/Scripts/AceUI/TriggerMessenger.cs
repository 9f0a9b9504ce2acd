using UnityEngine;

/// <summary>
/// Sits on a trigger collider and tells the receiver of the objects (of its layers) that enter, stay in and leave it:
/// each is sent to the receiver as its message with the object (an empty message name sends nothing).
/// </summary>
public class TriggerMessenger : MonoBehaviour
{
	// The object that will be messaged
	public GameObject m_Receiver = null;

	public string m_EnterMessage = string.Empty;
	public string m_StayMessage = string.Empty;
	public string m_ExitMessage = string.Empty;

	// The layers of the objects it tells of (as the layers that the trigger's layer collides with)
	public LayerMask m_Layers = -1;

	void OnTriggerEnter (Collider other)
	{
		Send (m_EnterMessage, other);
	}

	void OnTriggerStay (Collider other)
	{
		Send (m_StayMessage, other);
	}

	void OnTriggerExit (Collider other)
	{
		Send (m_ExitMessage, other);
	}

	void Send (string message, Collider other)
	{
		if (m_Receiver != null && !string.IsNullOrEmpty (message) && (m_Layers.value & 1 << other.gameObject.layer) != 0)
		{
			m_Receiver.SendMessage (message, other.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
