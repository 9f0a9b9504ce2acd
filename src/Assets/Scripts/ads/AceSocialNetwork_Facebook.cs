using System.IO;
using UnityEngine;

/// <summary>
/// Facebook. There is no Facebook service here: signing in is a plain local stand-in (the player
/// is signed in at once), and a post is written to facebook_posts.txt in the data folder.
/// </summary>
public class AceSocialNetwork_Facebook : AceSocialNetwork
{
	private const string PostsFileName = "facebook_posts.txt";

	private bool m_IsLoggedIn = false;

	public override bool IsLoggedIn()
	{
		return m_IsLoggedIn;
	}

	public override void Login()
	{
		m_IsLoggedIn = true;
		Debug.Log("Facebook: logged in");
	}

	public override void Post(string message, Texture2D picture)
	{
		string post = message;
		if (picture != null)
		{
			post += " [picture " + picture.width + "x" + picture.height + "]";
		}

		File.AppendAllText(Path.Combine(Application.persistentDataPath, PostsFileName), post + "\n");
		Debug.Log("Facebook: posted " + post);
	}
}
