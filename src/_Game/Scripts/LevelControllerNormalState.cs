using UnityEngine;

/// <summary>
/// Playing the level: the player selects dragons by touching them (through the InputHandler),
/// may place eggs and use abilities.
/// </summary>
public class LevelControllerNormalState : AceLevelControllerState
{
    public override bool BuildingAllowed()
    {
        return true;
    }

    protected override void Enter(AceLevelController controller)
    {
        SetSelectionEnabled(controller, true);
    }

    public override void Update(AceLevelController controller)
    {
        // keep the level's selection the same as the entity the input handler selected
        InputHandler inputHandler = controller.GetComponent<InputHandler>();
        if (inputHandler != null)
        {
            controller.SelectedObject = inputHandler.SelectedEntity;
        }
    }
}
