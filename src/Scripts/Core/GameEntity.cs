using UnityEngine;
using System.Collections;

public class GameEntity : MonoBehaviour 
{
	protected Transform m_Transform;
	public Transform Transform
	{
		get { return m_Transform; }
	}
	
	protected AudioSource m_AudioSource;
	public AudioSource AudioSource
	{
		get { return m_AudioSource; }
	}
	
	public Animation m_Animation;
	public Animation Animation
	{
		get { return m_Animation; }
	}
	
	protected Renderer m_Renderer;
	public Renderer Renderer
	{
		get { return m_Renderer; }
	}
	
	public Animator m_Animator;
	
	/// <summary>
	/// Caches components once. An override that skips base.Awake leaves Transform and the other
	/// properties null.
	/// </summary>
	protected virtual void Awake() 
	{
		m_Transform = transform;
		m_AudioSource = audio;

		m_Renderer = renderer;
		
		// Characters may have children mesh objects that match the base object
		m_Animator = GetComponentInChildren<Animator>();
	}
	
	public virtual void AceUpdate() 
	{
		
	}
	
	/// <summary>
	/// fNumSeconds must be above zero, or the first factor is 0/0. With a 1 s move and 0.25 s
	/// frames, the factors are 0, 0.25, 0.5 and 0.75, then the final line snaps to the target.
	/// </summary>
	public virtual IEnumerator MoveToPosition(Vector3 position, float fNumSeconds)
	{
		Vector3 startingPosition = m_Transform.position;
		float timePassed = 0;
		
		while(true)
		{
			m_Transform.position = Utils.LerpVector(startingPosition, position, timePassed/fNumSeconds); 
			
			timePassed += Time.deltaTime;
			
			if(timePassed >= fNumSeconds)
				break;
			
			yield return new WaitForEndOfFrame();
		}
		m_Transform.position = position;
	}

	// This animation fades between animations instead of transitioning instantly
	public void CrossFadeAnim(string animationName)
	{
		CrossFadeAnim(animationName, 1f);
	}
	
	// This animation fades between animations instead of transitioning instantly
	// And allows you to set a custom animation speed
	public void CrossFadeAnim(string animationName, float speed)
	{
		if(m_Animator != null)
		{
			// Every cross-fade uses the same fade length of 0.3. Both animation helpers do nothing
			// when there is no Animator.
			m_Animator.CrossFade(animationName, 0.3f);
			m_Animator.speed = speed;
		}
	}
	
	public virtual void PlayAnimation(string animationName)
	{
		PlayAnimation(animationName, 1.0f);
	}

	public virtual void PlayAnimation(string animationName, float speed)
	{
		if(m_Animator != null)
		{
			m_Animator.Play(animationName);
			m_Animator.speed = speed;
		}
	}
}
