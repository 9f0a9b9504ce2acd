using UnityEngine;

/// <summary>
/// A game entity that the player can select by touching it.
/// </summary>
public interface AceSelectableEntity
{
	GameObject GetGameObject();
	void Select(Ray pickRay, RaycastHit hit);
	void UnSelect();
}
