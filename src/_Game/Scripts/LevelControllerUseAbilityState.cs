using UnityEngine;

/// <summary>
/// Aiming the active ability: its range follows the finger over the ground and the ability is used
/// where the player touches (on the ground, a creep or a dragon, as the ability wants).
/// A touch where it can't be used cancels it.
/// </summary>
public class LevelControllerUseAbilityState : AceLevelControllerState
{
    private AceLevelController m_World;

    public LevelControllerUseAbilityState(AceLevelController world)
    {
        m_World = world;
    }

    protected override void Enter(AceLevelController controller)
    {
        base.Enter(controller);
        if (m_World.ActiveAbility != null)
        {
            m_World.OnDisplayTextMessage(Ability.GetUsageInstructions(m_World.ActiveAbility.m_Strategy), true);
        }
    }

    protected override void Exit(AceLevelController controller)
    {
        m_World.OnExitUseAbilityState();
    }

    public override void Update(AceLevelController controller)
    {
        Ability ability = m_World.ActiveAbility;
        if (ability == null)
        {
            ChangeState(controller, m_World.NormalState);
            return;
        }

        // show the ability's range where it would hit
        Ray ray = Camera.main.ScreenPointToRay(AceInput.GetMousePosition());
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, Utils.NameToShiftedLayer("Terrain")))
        {
            m_World.ShowHUDTargeting(hit.point, ability.m_fExplosionRadius, 0, true);
        }

        if (m_World.PressedUI())
        {
            return;
        }

        if (ability.CheckForActivation())
        {
            m_World.UseActiveAbility();
        }
        else if (AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left))
        {
            if (!string.IsNullOrEmpty(ability.FailedToActivateMessage))
            {
                m_World.OnDisplayTextMessage(ability.FailedToActivateMessage);
            }
            ChangeState(controller, m_World.NormalState);
        }
    }
}
