/*
 * Base class for tower attack animation drivers. Start finds the Tower on the same object,
 * AnimationSpeed derives playback speed from that tower's attack speed, and the remaining methods
 * are thin wrappers over Animator calls for subclasses.
 */
using UnityEngine;

public class AnimationBehaviour : MonoBehaviour 
{
    public float m_AttackAnimLength = 1.458f;
    protected Tower m_Tower = null;
 
    protected float AnimationSpeed
    {
        get
        {
            // Requires Start to have set m_Tower. If m_AttackAnimLength matches the clip, playback
            // lasts AttackSpeed seconds; for example, 1.458 / 2.916 gives a speed of 0.5.
            return m_AttackAnimLength / m_Tower.AttackSpeed;
        }
    }

    public virtual void Start()
    {
        m_Tower = GetComponent<Tower>();
    }
    

    public void Play(Animator animator, string animName)
    {
        animator.Play(animName);
    }

    public void Stop(Animator animator)
    {
        animator.StopPlayback();
    }

    public virtual void Animate(Animator animator)
    {  
    }

    public void SetBool(Animator animator, string propName, bool val)
    {
        animator.SetBool(propName, val);
    }

    public void SetSpeed(Animator animator, float speed)
    {
        animator.speed = speed;
    }
}
