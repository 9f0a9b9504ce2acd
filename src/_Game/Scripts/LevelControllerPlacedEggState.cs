using UnityEngine;

/// <summary>
/// The egg is placed: the level waits for the player to choose the dragon to hatch in the
/// CreateTowerMenu. Touching the world outside the menu cancels the egg and frees its cell.
/// </summary>
public class LevelControllerPlacedEggState : AceLevelControllerState
{
    private AceLevelController m_World;

    public LevelControllerPlacedEggState(AceLevelController world)
    {
        m_World = world;
    }

    public override void Update(AceLevelController controller)
    {
        if (AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left) && !m_World.PressedUI())
        {
            m_World.OnCancelTowerBuilding(true);
        }
    }
}
