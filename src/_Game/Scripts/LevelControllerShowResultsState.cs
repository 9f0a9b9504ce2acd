using UnityEngine;

/// <summary>
/// The level is over: the creeps stop and the results are shown. A community level that the player
/// hasn't rated yet first shows the RateLevelMenu; the results follow when it is hidden.
/// </summary>
public class LevelControllerShowResultsState : AceLevelControllerState
{
    private AceLevelController m_World;

    public LevelControllerShowResultsState(AceLevelController world)
    {
        m_World = world;
    }

    protected override void Enter(AceLevelController controller)
    {
        base.Enter(controller);

        m_World.AcePauseGame(true);
        m_World.HideHUDTargeting();
        m_World.Egg.Hide();
        m_World.TowerMenu.Hide();
        m_World.CreateTowerMenu.Hide();
        m_World.InGameUI.Hide();

        m_World.ResultsMenu.enabled = true;
        m_World.RateLevelMenu.enabled = true;

        PersistentData persistent = m_World.Persistent;
        if (persistent.IsCommunityLevel && !persistent.IsPlayTest && !m_World.MetaData.HasBeenRated)
        {
            m_World.RateLevelMenu.Show();
        }
        else
        {
            m_World.ResultsMenu.Show();
        }
    }
}
