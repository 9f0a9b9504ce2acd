using UnityEngine;

/// <summary>
/// A social network the player can sign in to and post to.
/// </summary>
public abstract class AceSocialNetwork : MonoBehaviour
{
	public abstract bool IsLoggedIn();

	public abstract void Login();

	public abstract void Post(string message, Texture2D picture);
}
