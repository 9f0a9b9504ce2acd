/*
 * Destruct can spawn a particle effect at m_DestructionOrigin and send a message by name to this
 * object's components, then it destroys the object.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
	public string 		m_DestructionMessage = string.Empty;
	public ParticleSystem 	m_DestructionEffect;
	public Transform 	m_DestructionOrigin;

    public void Destruct()
    {
		if(m_DestructionEffect != null)
		{
			// From here on the field holds the spawned copy instead of the prefab.
			m_DestructionEffect = (ParticleSystem)Instantiate(m_DestructionEffect, m_DestructionOrigin.position, Quaternion.identity);
            m_DestructionEffect.Play();
		}
		
        if (!string.IsNullOrEmpty(m_DestructionMessage))
        {
            SendMessage(m_DestructionMessage);
        }
		
        Destroy(gameObject);
	}
}
