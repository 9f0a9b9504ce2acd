using UnityEngine;

/// <summary>
/// The creep crow: a prop that, when the game starts, becomes a creep that stays where it is and draws
/// the dragons' attacks away from the waves. Its health is its grid object's meta data, set in the
/// level editor. Killing it doesn't count as a kill of the wave (see Creep.DoDying).
/// </summary>
public class Taunter : MonoBehaviour
{
	void OnGameStarted()
	{
		Creep creep = GetComponent<Creep>();
		if (creep == null)
		{
			Debug.LogError("Taunter " + name + " has no Creep to taunt with");
			return;
		}

		float health = GameDefines.StartingCreepCrowHealth;
		float metaDataHealth;
		GridObject gridObj = GetComponent<GridObject>();
		if (gridObj != null && float.TryParse(gridObj.MetaData, out metaDataHealth))
		{
			health = metaDataHealth;
		}

		creep.SetWorldObject((AceLevelController)FindObjectOfType(typeof(AceLevelController)));
		creep.MaxHealth = health;
		creep.Health = health;

		// stay in place instead of walking a path
		creep.SetBehaviourState(new IdleBehaviorState(creep));

		// the dragons pick their targets among the factory's creeps
		AceLevelController.EntityFactory.Creeps.Add(creep);
	}
}
