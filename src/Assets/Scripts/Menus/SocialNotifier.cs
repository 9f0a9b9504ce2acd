/*
 * Holds achievement and score pop-up sprites; ShowAchievement shows the achievement pop-up, and
 * the other handlers do nothing.
 */
using UnityEngine;



public class SocialNotifier : MonoBehaviour {

	const float MoveTime = 1.0f;
	const float DisplayTime = 2.0f;

	public AceMenuItemSprite m_AchievementPopUp;
	public AceMenuItemSprite m_ScorePopUp;

	void Start () {
	}
	
	void Update () {
	
	}

	void ShowAchievement()
	{
		m_AchievementPopUp.Show();
	}

	void ShowScore()
	{}
}
