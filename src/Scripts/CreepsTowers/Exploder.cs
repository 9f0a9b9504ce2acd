/*
 * Makes an object blow up after a delay and notify whatever is near it. ObjectInRange and
 * ObjectOutOfRange keep a duplicate-free list of nearby objects. The countdown idles the unit,
 * freezes its animator and waits, then plays the sound and calls Explode. Explode spawns the
 * effect, hides the meshes, sends m_ExplosionMessage with its data to each listed object and
 * finally sends m_DeathMessageToSelf to this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Exploder : MonoBehaviour 
{
	public ParticleSystem m_ExplosionEffect;
	public Transform m_ExplosionOrigin;

	public GameObject[] m_Meshes;
	
	public string m_ExplosionMessage = "Expode";
	public float m_ExplosionMessageData = 3f;
	
	public string m_DeathMessageToSelf = "ReachedEndOfPath";
	public float m_WaitTimeBeforeExplosion = 2f;
	
	public AudioClip m_ExplosionSfx;
	
	bool m_StartedCountdown;
	
	List<GameObject> m_ObjectsInRange = new List<GameObject>();
	
	GameUnit m_Unit;
	
	// Use this for initialization
	void Start () 
	{
		m_Unit = GetComponent<GameUnit>();

	}
	
	public void ObjectInRange(GameObject obj)
	{
		if(!m_ObjectsInRange.Contains(obj))
		{
			m_ObjectsInRange.Add(obj);
		}
	}
	
	public void ObjectOutOfRange(GameObject obj)
	{
		m_ObjectsInRange.Remove(obj);
	}
	
	public void StartExplosionCountdown()
	{
		if(!m_StartedCountdown)
		{
			StartCoroutine(ExplosionCountdown(m_WaitTimeBeforeExplosion));
		}
	}
	
	IEnumerator ExplosionCountdown(float countdown)
	{	
		// Set on the coroutine's first step, which runs inside StartCoroutine before any yield, so
		// a repeated StartExplosionCountdown call finds it true and starts nothing.
		m_StartedCountdown = true;
		if(m_Unit != null)
		{
			m_Unit.SetBehaviourState( new IdleBehaviorState(m_Unit));
			m_Unit.m_Animator.StopPlayback();
			
			m_Unit.m_Animator.speed = 0;
		}
		yield return new WaitForSeconds(countdown);
		
		audio.clip = m_ExplosionSfx;
		audio.Play();
		Explode();
	}
	
	public void Explode()
	{
		if(m_ExplosionEffect != null)
		{
			m_ExplosionEffect = (ParticleSystem)Instantiate(m_ExplosionEffect, m_ExplosionOrigin.position, Quaternion.identity);
			
			m_ExplosionEffect.Play();
		}
		
		for(int i = 0; i < m_Meshes.Length; i++)
		{
			m_Meshes[i].SetActive(false);
		}
		
		for(int i = 0; i < m_ObjectsInRange.Count; i++)
		{
			m_ObjectsInRange[i].SendMessage(m_ExplosionMessage, m_ExplosionMessageData, SendMessageOptions.DontRequireReceiver);
		}
		SendMessage(m_DeathMessageToSelf);
	}
}
