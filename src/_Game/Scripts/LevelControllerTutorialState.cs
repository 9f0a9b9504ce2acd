using UnityEngine;

/// <summary>
/// The tutorial drives the level (see TutorialController); the player may only start placing an egg.
/// </summary>
public class LevelControllerTutorialState : AceLevelControllerState
{
    public override bool BuildingAllowed()
    {
        return true;
    }
}
