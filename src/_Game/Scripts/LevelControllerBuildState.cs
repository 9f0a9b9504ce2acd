using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Placing an egg: the egg follows the grid cell under the finger (the grid moves it while ray tracing).
/// A tap places it on that cell, which the grid refuses when the cell isn't free or would block a path
/// of the creeps; without magic for a dragon the egg isn't placed either.
/// </summary>
public class LevelControllerBuildState : AceLevelControllerState
{
    private AceLevelController m_World;

    public LevelControllerBuildState(AceLevelController world)
    {
        m_World = world;
    }

    protected override void Enter(AceLevelController controller)
    {
        base.Enter(controller);
        m_World.Egg.Show();
        m_World.InGameUI.HidePlaceEggUI(true);
    }

    protected override void Exit(AceLevelController controller)
    {
        m_World.InGameUI.HidePlaceEggUI(false);
    }

    public override void Update(AceLevelController controller)
    {
        bool tapped = AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left) ||
            (Utils.UsingTouchInput && AceiPhoneInput.StoppedTouching(0));

        if (tapped && !m_World.PressedUI())
        {
            PlaceEgg();
        }
    }

    private void PlaceEgg()
    {
        if (!CanAffordADragon())
        {
            m_World.OnCancelTowerBuilding(false);
            m_World.OnDisplayTextMessage(Translation.NOT_ENOUGH_MONEY);
            return;
        }

        AceGrid grid = m_World.m_Grid;

        // move the egg onto the tapped cell and find out whether a dragon there would block a path
        grid.CausesDeadEnd(grid.GetCellDataFromMouseRay());

        // the grid places the egg (then the level goes on with OnPlacedEgg) or cancels the building
        grid.OnBuild(m_World.ObjectBeingBuilt);
    }

    private bool CanAffordADragon()
    {
        List<Tower.TowerType> dragons = m_World.Persistent.GetLastSelectedDragons();
        for (int i = 0; i < dragons.Count; i++)
        {
            if (GameDefines.GetTowerPrice(dragons[i]) <= m_World.Currency)
            {
                return true;
            }
        }
        return false;
    }
}
