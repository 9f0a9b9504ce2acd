/*
 * Shows the signed-in player's level-sharing stats and pays out any pending creator payment. Show
 * makes sure the play service is logged in. It then sends the creator and platform arguments to
 * the stats server and shows a loading text. The reply fills in the stat texts and starts a
 * payment query. A positive payment is deposited, saved and announced in a popup, and the stats
 * are hidden until the popup closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserStatsMenu : AceMenu
{
	/// <summary>
	/// The order must match the order of m_TextItems, because each property indexes that list by
	/// the enum value.
	/// </summary>
	private enum Text 
	{
		Average_Difficulty,
		Average_Price,
		Average_Rating,
		Num_Created,
		Num_Downloads,
		Loading,
		Username,
		Crytals_From_Sharing,
	};
	
	private AceMenuItemText AverageDifficultyText  { get { return m_TextItems[(int)Text.Average_Difficulty]; } }
	private AceMenuItemText AveragePriceText  { get { return m_TextItems[(int)Text.Average_Price]; } }
	private AceMenuItemText AverageRatingText  { get { return m_TextItems[(int)Text.Average_Rating]; } }
	private AceMenuItemText NumCreatedText  { get { return m_TextItems[(int)Text.Num_Created]; } }
	private AceMenuItemText NumCommunityDownloadsText  { get { return m_TextItems[(int)Text.Num_Downloads]; } }
	private AceMenuItemText LoadingText  { get { return m_TextItems[(int)Text.Loading]; } }
	private AceMenuItemText UsernameText  { get { return m_TextItems[(int)Text.Username]; } }
	private AceMenuItemText CrystalsEarnedFromSharingText  { get { return m_TextItems[(int)Text.Crytals_From_Sharing]; } }
	
	public EpicDragonsUserStats m_UserStats;
	public GameObject m_StatTexts;

	private EpicDragonsPlayServiceGame m_PlayService;
	private Dictionary<string,string> m_UserStatServerArgs = new Dictionary<string, string>();

	public YesNoMenu m_YesNoMenu;

	// Use this for initialization
	void Start () 
	{
		SetupServerArgs();
		m_PlayService = FindObjectOfType<EpicDragonsPlayServiceGame>();
	}

	/// <summary>
	/// The arguments are filled once, by the first call made while a play service exists. Start
	/// calls this before looking up the service, so at that point they usually stay empty and Show
	/// fills them later.
	/// </summary>
	void SetupServerArgs()
	{
		if( m_UserStatServerArgs.Count > 0 )
			return;

		if( m_PlayService != null )
		{
			m_UserStatServerArgs.Add( "creator", m_PlayService.UserName );
			m_UserStatServerArgs.Add( "platform", m_PlayService.PlayServiceName );
		}
	}

	public override void Show ()
	{
		base.Show ();
		if (m_PlayService == null) 
		{
			m_PlayService = FindObjectOfType<EpicDragonsPlayServiceGame>();
		}

		// If the player is not logged in, this starts a connection and closes the menu. The player
		// has to open it again after logging in.
		if (!m_PlayService.IsLoggedIn) 
		{
			m_PlayService.Connect();
			Hide();
			return;
		}
		
		SetupServerArgs();

		m_UserStats.GetServerInfo( new AceServerInfo.ServerStatusReceived(ServerStatusReceived), m_UserStatServerArgs );
		m_StatTexts.SetActive( false );
		LoadingText.Show();
	}

	/// <summary>
	/// Difficulty and rating are shown with two decimals, so 3.456 becomes "3.46".
	/// </summary>
	void ServerStatusReceived( AceServerInfo.ServerInfo serverInfo )
	{
		m_StatTexts.SetActive( true );
		LoadingText.Hide();
		EpicDragonsUserStats.EDUserStats stats = serverInfo as EpicDragonsUserStats.EDUserStats;

		AverageDifficultyText.Text = stats.AverageLevelDifficulty.ToString("f2");
		AveragePriceText.Text = stats.AverageLevelPrice.ToString();
		AverageRatingText.Text = stats.AverageLevelRating.ToString("f2");
		NumCreatedText.Text = stats.NumLevelsCreated.ToString();
		NumCommunityDownloadsText.Text = stats.NumCommunityDownloads.ToString();

		UsernameText.Text = m_PlayService.UserName;
		CrystalsEarnedFromSharingText.Text = PersistentData.Get().CrystalsEarnedFromSharing.ToString();

		QueryCreatorPayment( m_PlayService.UserName );
	}

	public void QueryCreatorPayment( string username )
	{
		m_UserStats.GetCreatorPayment( username, new EpicDragonsUserStats.CreatorPaymentReceived(CreatorPaymentReceived) );
	}

	/// <summary>
	/// Nothing happens for a zero payment. One download selects the "_Person" text key and more
	/// than one selects "_People". The crystals are deposited, tallied, saved and redisplayed.
	/// </summary>
	void CreatorPaymentReceived( int payment, int numDownloads )
	{
		if( payment > 0 )
		{
			m_StatTexts.SetActive( false );
			string s = numDownloads > 1 ? "_People" : "_Person";
			m_YesNoMenu.Display( AceTranslator.Translate( "Creator_Payment_Received"+s , payment, numDownloads ), new YesNoMenu.OnButtonPressed(OnHidePaymentPopup) );

			PersistentData.Get().DepositCrystals( payment );
			PersistentData.Get().AddCrystalsFromSharing( payment );
			PersistentData.Get().SavePlayerData();
			CrystalsEarnedFromSharingText.Text = PersistentData.Get().CrystalsEarnedFromSharing.ToString();
		}
	}

	void OnHidePaymentPopup()
	{
		m_StatTexts.SetActive( true );
	}
}
