using UnityEngine;

/// <summary>
/// A state of the level (playing, placing an egg, aiming an ability...). The level controller
/// updates its current state every frame; a state hands over to the next one with ChangeState.
/// </summary>
public abstract class AceLevelControllerState
{
    public virtual void Update(AceLevelController controller) { }

    /// <summary>
    /// Whether the player may start placing an egg in this state.
    /// </summary>
    public virtual bool BuildingAllowed()
    {
        return false;
    }

    /// <summary>
    /// Called when the level enters this state. Only the normal state lets the player select entities.
    /// </summary>
    protected virtual void Enter(AceLevelController controller)
    {
        SetSelectionEnabled(controller, false);
    }

    protected virtual void Exit(AceLevelController controller) { }

    public void ChangeState(AceLevelController controller, AceLevelControllerState newState)
    {
        Exit(controller);
        controller.LevelState = newState;
        newState.Enter(controller);
    }

    /// <summary>
    /// Turns on or off the selecting of entities by touch (done by the level's InputHandler).
    /// </summary>
    protected void SetSelectionEnabled(AceLevelController controller, bool enabled)
    {
        InputHandler inputHandler = controller.GetComponent<InputHandler>();
        if (inputHandler != null)
        {
            inputHandler.enabled = enabled;
        }
    }
}
