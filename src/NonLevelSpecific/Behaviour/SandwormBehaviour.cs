/*
 * Runs a sandworm creep's repeating surface cycle. Start makes the creep unattackable and arms
 * PopUpTimer. After m_SecondsBeforePoppingUp, OnPopUp shows the mesh, stops the walking dust,
 * plays the appear animation and holds the creep idle. StayUp then makes it attackable, keeps it
 * up, lowers it, and makes it unattackable again partway through the disappear clip.
 * OnFinishedPopDownAnim puts the creep back on its path underground, hides the mesh and re-arms
 * the timer. The loop continues until a pop-up finds the creep in the Dying state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Creep))]
public class SandwormBehaviour : MonoBehaviour
{
    public GameObject   m_Mesh;

    public AnimationClip m_AppearAnimation;
    public AnimationClip m_DissapearAnimation;

    public ParticleSystem m_AppearEffect;
    public ParticleSystem m_WalkingDust;
    public ParticleSystem m_DeathExplosion;

    Creep m_Creep;

    /// <summary>
    /// Seconds after the appear animation starts before the worm switches to its idle animation and
    /// becomes attackable.
    /// </summary>
    public float m_AppearTime = 1.0f;
    public float m_StayUpTime = 3.0f;
    /// <summary>
    /// Seconds into the disappear animation at which the worm stops being attackable.
    /// </summary>
    public float m_DissappearTime = 1.0f;
    /// <summary>
    /// Delay before every pop-up, both the first one from Start and each one after a pop-down.
    /// </summary>
    public float m_SecondsBeforePoppingUp = 3.0f;

    const string PopUpAnimName = "Appears";
    const string StayUpAnimName = "Idle";
    const string PopDownAnimName = "Dissapear";

    Animator Anim { get { return m_Creep.m_Animator; } }

    void Start()
    {
        m_Creep = GetComponent<Creep>();
        if (m_Creep == null)
        {
            Debug.LogError(string.Format("SandwormBehaviour {0} doesn't have a creep component", name));
        }

        m_Creep.CanBeAttacked = false;
        StartCoroutine(PopUpTimer(m_SecondsBeforePoppingUp));
    }

    /// <summary>
    /// Single-shot delay. Because it calls OnPopUp, each run starts one full up-and-down cycle.
    /// </summary>
    IEnumerator PopUpTimer(float secondsBeforPopUp)
    {
        yield return new WaitForSeconds(secondsBeforPopUp);
        OnPopUp();
    }

    public void OnPopUp()
    {
        // Don't pop up if the creep is dying. causes model to promptly stay above ground.
        if (m_Creep.CurrentBehaviorState.GetStateName() == GameUnitBehaviorState.BehaviourStates.Dying)
        {
            return;
        }

        m_Mesh.SetActive(true);
        m_WalkingDust.enableEmission = false;
        m_AppearEffect.Emit(1);

        m_Creep.PlayAnimation(PopUpAnimName);
        // The idle state keeps the creep in place while it is above ground. OnFinishedPopDownAnim
        // restores pathing.
        m_Creep.SetBehaviourState(new IdleBehaviorState(m_Creep));

        StartCoroutine(StayUp(m_AppearTime, m_StayUpTime));
    }

    IEnumerator StayUp(float initialWaitTime, float secondsToStayUp)
    {
        yield return new WaitForSeconds(initialWaitTime);

        // custom speed for sandworms because their actual movement speed is from the spline navigator
        m_Creep.PlayAnimation(StayUpAnimName, m_Creep.m_Animator.speed);
        m_Creep.CanBeAttacked = true;

        yield return new WaitForSeconds(secondsToStayUp);

        // Don't pop down if the unit is sleeping
        while (m_Creep.m_Animator.speed == 0.0f)
        {
            yield return new WaitForEndOfFrame();
        }

        m_Creep.PlayAnimation(PopDownAnimName);

        yield return new WaitForSeconds(m_DissappearTime);
        m_Creep.CanBeAttacked = false;

        // Waits out the rest of the disappear clip. For example, a 2 s clip with m_DissappearTime
        // 1 s leaves the worm visible but unattackable for the last 1 s.
        yield return new WaitForSeconds(m_DissapearAnimation.length - m_DissappearTime);
        OnFinishedPopDownAnim();
    }

    void OnFinishedPopDownAnim()
    {
        // Pathing resumes only after the full disappear clip, so the creep moves only while
        // hidden.
        m_Creep.SetBehaviourState(new PathingBehaviorState(m_Creep));
        StartCoroutine(PopUpTimer(m_SecondsBeforePoppingUp));

        m_WalkingDust.enableEmission = true;
        m_Mesh.SetActive(false);
    }

    /// <summary>
    /// Spawns the death explosion at the creep's current position and rotation. It does not stop
    /// the pop-up cycle itself; OnPopUp's Dying check does that.
    /// </summary>
    public void DoDyingBehaviour()
    {
        Instantiate(m_DeathExplosion, m_Creep.Transform.position, m_Creep.Transform.rotation);
    }
}
