using UnityEngine;

public class RateLevelMenu : AceMenu 
{
	public LevelDispatcher m_LevelDispatcher;	//not even used
	public ToggleButton[] m_Ratings;
	public ToggleButton[] m_Difficulties;
	
	//internal data structure
	private RatingData m_LevelRating = new RatingData();
	
	//structure to handle starting state of rating
	public class RatingData
	{
		/// <summary>
		/// Both values start at 3 and are kept between Show calls, so the menu reopens with the
		/// last choice.
		/// </summary>
		public int m_Difficulty = 3;
		public int m_Rating = 3;
	}
	
	public override void Show()
	{
		base.Show();
		SetToggles(m_Ratings, m_LevelRating.m_Rating);
		SetToggles(m_Difficulties, m_LevelRating.m_Difficulty);
	}
	
	public override void Hide()
	{
		base.Hide();
		//Send message to InGameMenuController to:
		//		a) Reactivate GameMenuController (it will unpause itself then inform us when complete)
		//		b) Record we were in the middle of a level
		m_World.SendMessage("RatingMenuHidden", true);
	}
	
	/// <summary>
	/// The rating is sent before Hide, so RateLevel reaches m_World ahead of RatingMenuHidden.
	/// </summary>
	void OnRateLevel()
	{
		//Send data to the InGameMenuController.  (It will know to then call
		// submit rating, complete level and transition to the next scene)
		m_World.SendMessage("RateLevel", m_LevelRating);
		
		Hide();
	}
	

	/// <summary>
	/// The clicked object must carry a ListItem. Its Id is both the stored value and the number of
	/// toggles to check.
	/// </summary>
	void SelectRating(GameObject go)
	{
		ListItem li = go.GetComponent<ListItem>();
		m_LevelRating.m_Rating = li.Id;
		SetToggles(m_Ratings, li.Id);
	}
	
	void SelectDifficulty(GameObject go)
	{
		ListItem li = go.GetComponent<ListItem>();
		m_LevelRating.m_Difficulty = li.Id;
		SetToggles(m_Difficulties, li.Id);
	}
	
	/// <summary>
	/// Clears every toggle, then checks the first count, e.g. count 3 of 5 checks indices 0 to 2.
	/// count must not exceed toggles.Length.
	/// </summary>
	void SetToggles(ToggleButton[] toggles, int count)
	{
		for(int i=0; i < toggles.Length; ++i)
		{
			toggles[i].IsChecked = false;
		}
		
		for(int i=0; i < count; ++i)
		{
			toggles[i].IsChecked = true;
		}
	}
	
}
