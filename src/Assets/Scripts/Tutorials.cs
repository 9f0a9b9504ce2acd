/*
 * Runs the first-level tutorial as a chain of on-screen tips and also shows one-off explanation
 * tips in later levels, keeping a bitmask of finished tutorials in PlayerPrefs. OnDisplayTutorial
 * pauses the world and picks a Show method. Each Show method loads a tip texture (drawn by OnGUI)
 * and starts a coroutine that polls for a click, a placed egg, a dragon count, an upgrade or an
 * ability use, then clears the tip and calls the next step. Update records the left click that
 * WaitForTouch reads. Init restricts the menus for the first level and Shutdown lifts those limits
 * and saves the whole first-level set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorials : MonoBehaviour 
{
	/// <summary>
	/// Each tutorial is one bit so several can be stored in one int. First_Level_Tutorial is bits 0
	/// through 9 together, which is 1023. Every later value, from 1 &lt;&lt; 11 = 2048 up, is
	/// numerically greater than 1023, and OnDisplayTutorial relies on that.
	/// </summary>
	public enum TutorialType
	{
		None                        = 0,
		Intro 						= 1 << 0,
		Fire_Tower_Placement_1 		= 1 << 1,
		Gained_Coin 				= 1 << 2,
		Fire_Tower_Placement_2 		= 1 << 3,
		Ice_Tower_Placement_1 		= 1 << 4,
		Troll_Explanation 			= 1 << 5,
		Free_Play 					= 1 << 6,
		Minotaur_Explanation 		= 1 << 7,
		Food_Explanation 			= 1 << 8,
		Lightning_Bolt_Explanation 	= 1 << 9,
		First_Level_Tutorial        = Intro |
									  Fire_Tower_Placement_1 |
									  Gained_Coin |
									  Fire_Tower_Placement_2 |
									  Ice_Tower_Placement_1 |
									  Troll_Explanation |
									  Free_Play |
									  Minotaur_Explanation |
									  Food_Explanation |
									  Lightning_Bolt_Explanation, 
		Gargoyle_Explanation		= 1 << 11,
		Catapult_Explanation		= 1 << 12,
		Skeleton_Explanation		= 1 << 13,
		Flamethrower_Explanation	= 1 << 14,
		Lightning_Explanation		= 1 << 15,
		Meteor_Strike_Explanation	= 1 << 16,
		Ice_Prison_Explanation		= 1 << 17,
		Crossing_Creeps_Explanation	= 1 << 18,
		Limited_Money_Explanation	= 1 << 19,
		Abilities_Only_Explanation	= 1 << 20,
	}
	/// <summary>
	/// PlayerPrefs key under which the completed-tutorial bitmask is saved.
	/// </summary>
	public const string CompletedTutorials = "CompletedTutorials";

	public AceLevelController m_World;
	public GameObject m_CellPlane;
	public Texture m_CellPlaneTexture;
	/// <summary>
	/// Bitmask of finished tutorials. It is loaded in Awake and rewritten to PlayerPrefs each time
	/// a bit is added.
	/// </summary>
	private int m_CompleteTutorials;

	private Texture m_TipTexture;
	private Rect m_TipPosition = new Rect(0, 0, 256, 128);

	private bool m_bMouseLeftDown;

	/// <summary>
	/// One list is reused for every single-cell build restriction. It is cleared and refilled each
	/// time rather than reallocated.
	/// </summary>
	private List<Vector3> m_LimitedBuildCells = new List<Vector3>(1);

	/// <summary>
	/// Centres the texture on (x, y) and then passes the rect through Utils.ConvertToScaledPos. For
	/// example, a 256x128 texture at (240, 160) starts at (112, 96). If the load fails,
	/// TutorialTexture is null, so OnGUI draws nothing and the old position is kept.
	/// </summary>
	void SetTutorialDisplay( float x, float y, string textureName )
	{
		TutorialTexture = (Texture)Resources.Load( textureName, typeof( Texture ) );
		if( TutorialTexture == null )
		{
			Debug.LogError( "failed to load texture: " + textureName);
		}
		else
		{
			m_TipPosition = Utils.ConvertToScaledPos( x - TutorialTexture.width / 2, y - TutorialTexture.height / 2, TutorialTexture.width, TutorialTexture.height );
		}
	}
	/// <summary>
	/// Centres the tip on the default point (240, 160).
	/// </summary>
	void SetTutorialDisplay( string textureName )
	{
		SetTutorialDisplay(240.0f, 160.0f, textureName );
	}

	private Texture TutorialTexture
	{
		get{ return m_TipTexture; }
		set{ m_TipTexture = value; }
	}

	/// <summary>
	/// True only when every bit of the argument is set. A combined value such as
	/// First_Level_Tutorial needs all ten of its bits. None has no bits, so it always counts as
	/// completed.
	/// </summary>
	public bool IsTutorialCompleted( TutorialType tutorial )
	{
		return ( m_CompleteTutorials & (int)tutorial ) == (int)tutorial;
	}

	/// <summary>
	/// ORs the bits in and saves right away, so the progress survives a restart without a separate
	/// save call.
	/// </summary>
	private void CompletedTutorial( TutorialType tutorial )
	{
		m_CompleteTutorials |= (int)tutorial;
		PlayerPrefs.SetInt( CompletedTutorials, m_CompleteTutorials );
	}

	void Awake()
	{
		// A missing key returns 0 from PlayerPrefs.GetInt, so on a first run no tutorial is
		// completed.
		m_CompleteTutorials = PlayerPrefs.GetInt( CompletedTutorials );

		// Replaces the prefab reference with a scene instance, hidden until a placement step shows
		// it over the target cell.
		m_CellPlane = (GameObject)Instantiate( m_CellPlane );
		m_CellPlane.SetActive( false );
		m_CellPlane.renderer.material.mainTexture = m_CellPlaneTexture;
	}

	/// <summary>
	/// Sets first-level limits: no selling, only fire towers, free towers, and no egg or option
	/// controls. Shutdown lifts them.
	/// </summary>
	public void Init()
	{
		m_World.TowerMenu.EnableSelling( false );
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Ice, false );
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Flamethrower, false );
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Lightning, false );
		m_World.CreateTowerMenu.ChargeForTowers = false;

		m_World.InGameUI.SetEggEnabled( false );
		m_World.InGameUI.SetOptionControlsEnabled( false );
	}
	public void Shutdown()
	{
		m_World.TowerMenu.EnableSelling( true );
		m_World.TowerMenu.EnableUpgrading( true );
		m_World.TowerMenu.ChargeForUpgrades = true;
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Fire, true );
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Ice, true );
		m_World.CreateTowerMenu.ChargeForTowers = true;

		m_World.InGameUI.SetEggEnabled( true );
		m_World.InGameUI.SetOptionControlsEnabled( true );

		// All ten first-level bits are recorded here at once, because the individual first-level
		// steps are never saved on their own.
		CompletedTutorial( TutorialType.First_Level_Tutorial );
	}

	void Update()
	{
		// Only the press in this frame is stored, so WaitForTouch must poll it every frame or it
		// misses the click.
		m_bMouseLeftDown = AceInput.GetMouseButtonDown( AceInput.MouseButtons.Mouse_Left );
	}

	void OnGUI()
	{
		if( TutorialTexture != null )
		{
			GUI.DrawTexture( m_TipPosition, TutorialTexture );
		}
	}

	public delegate void TutorialCallback();
	/// <summary>
	/// Returns at once if the tutorial is done; otherwise it pauses the world. The chain started by
	/// the switch is what unpauses it later.
	/// </summary>
	public void OnDisplayTutorial( TutorialType tutorial )
	{
		if( IsTutorialCompleted( tutorial ) )
			return;

		m_World.SpecialPause( true );

		// Later-level tutorials are all numerically above 1023 and are marked done as soon as they
		// are shown. First-level steps stay unmarked until Shutdown.
		if( tutorial > TutorialType.First_Level_Tutorial )
		{
			CompletedTutorial( tutorial );
		}

		switch( tutorial )
		{
		case TutorialType.Intro:
			ShowIntro();
			break;
		case TutorialType.Fire_Tower_Placement_1:
			ShowFireTowerPlacement1();
			break;
		case TutorialType.Fire_Tower_Placement_2:
			ShowFireTowerPlacement2();
			break;
		case TutorialType.Ice_Tower_Placement_1:
			ShowIceTowerPlacement1();
			break;
		case TutorialType.Gained_Coin:
			ShowTip( "03_coins");
			break;
		case TutorialType.Troll_Explanation:
			ShowTip("05_ice2");
			break;
		case TutorialType.Free_Play:
			ShowTip("07_msg");
			break;
		case TutorialType.Minotaur_Explanation:
			ShowTip("08_minotaur");
			break;
		case TutorialType.Food_Explanation:
			ShowFoodExplanation();
			break;
		case TutorialType.Lightning_Bolt_Explanation:
			// The lightning bolt step runs the meteor strike sequence.
			ShowMeteorStrikeExplanation();
			break;
		case TutorialType.Gargoyle_Explanation:
			ShowTip( "12_gargoyle");
			break;
		case TutorialType.Catapult_Explanation:
			ShowTip( "12_catapult");
			break;
		case TutorialType.Skeleton_Explanation:
			ShowTip( "12_skeleton");
			break;
		case TutorialType.Flamethrower_Explanation:
			ShowTip( "12_flamethrower");
			break;
		case TutorialType.Lightning_Explanation:
			ShowTip( "12_lightning");
			break;
		case TutorialType.Meteor_Strike_Explanation:
			ShowTip( "13_meteor_strike");
			break;
		case TutorialType.Ice_Prison_Explanation:
			ShowTip( "13_ice_prison");
			break;
		case TutorialType.Crossing_Creeps_Explanation:
			StartCoroutine( ShowCrossingCreeps() );
			break;
		case TutorialType.Limited_Money_Explanation:
			StartCoroutine( ShowLimitedMoney() );
			break;
		case TutorialType.Abilities_Only_Explanation:
			ShowTip( "14_abilites_only" );
			break;
		// Also reached by First_Level_Tutorial itself when it is not yet complete, since no case
		// matches the combined value.
		default:
			Debug.LogError("tutorial: " + tutorial + " isn't being handled properly");
			break;
		}
	}

	/// <summary>
	/// Intro chain: four story pages, each moved on by a click without unpausing, then the
	/// camera-pan tip, whose click finally unpauses.
	/// </summary>
	void ShowIntro()
	{
		SetTutorialDisplay("00_intro_a");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowStorylineB)));
	}
	void ShowStorylineB()
	{
		SetTutorialDisplay("00_intro_b");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowStorylineC)));
	}
	void ShowStorylineC()
	{
		SetTutorialDisplay("00_intro_c");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowStorylineD)));
	}
	void ShowStorylineD()
	{
		SetTutorialDisplay("00_intro_d");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowCameraPan)));
	}
	void ShowCameraPan()
	{
		SetTutorialDisplay("01_sliding");
		StartCoroutine(WaitForTouch(true, null));
	}
	/// <summary>
	/// First fire tower: a click on hatch_a leads to the placement tip, a placed egg leads to the
	/// hatch tip, and one dragon ends the step.
	/// </summary>
	void ShowFireTowerPlacement1()
	{
		SetTutorialDisplay(150.0f, 75.0f, "02_hatch_a");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowWhereToPlaceFire1)));
		m_World.m_RTSCamera.MoveToPos( new Vector3(9.022115f, 20.9f, 1.27795f), .5f, false );
	}
	void ShowWhereToPlaceFire1()
	{
		SetTutorialDisplay(180.0f, 75.0f, "02_hatch_b");
		// Waits for the egg to be placed. The egg control and the single buildable cell below are
		// enabled in the same call, after the wait has started.
		StartCoroutine(WaitForTowerPlacement(new TutorialCallback(ShowHowToHatch)));
		m_World.InGameUI.SetEggEnabled( true );
		m_CellPlane.SetActive (true);
		m_CellPlane.transform.position = new Vector3(14.0f, 0.0f, 11.0f);

		OnlyBuildOnThisCell( m_CellPlane.transform.position );
	}
	void ShowHowToHatch()
	{
		SetTutorialDisplay( 180.0f, 75.0f, "02_hatch_c");
		// Dragon counts are running totals: 1 here, 2 and 3 in the later placement steps. They
		// assume each earlier step left exactly one dragon.
		StartCoroutine( WaitForTowerCreation( 1, new TutorialCallback(CompleteFireTower1) ) );
	}
	void CompleteFireTower1()
	{
		TutorialTexture = null;
		m_CellPlane.SetActive( false );
		m_World.SpecialPause( false );
		m_World.InGameUI.SetEggEnabled( false );
	}

	void ShowFireTowerPlacement2()
	{
		SetTutorialDisplay(240.0f, 54.0f, "04_hatch2");
		m_CellPlane.SetActive( true );
		m_CellPlane.transform.position = new Vector3(15.0f, 0.0f, 14.0f);
		m_World.m_RTSCamera.MoveToPos( new Vector3(10.19871f, 20.9f, 2.681076f), .5f, false );
		m_World.InGameUI.SetEggEnabled( true );

		// The single-cell limit stays on after this step ends. Only WaitForIceTowerPlacement1
		// turns it off.
		OnlyBuildOnThisCell( m_CellPlane.transform.position );

		StartCoroutine( WaitForTowerCreation( 2, new TutorialCallback(WaitForFireTowerPlacement2) ) );
	}
	void WaitForFireTowerPlacement2()
	{
		TutorialTexture = null;
		m_CellPlane.SetActive( false );
		m_World.SpecialPause( false );
		m_World.InGameUI.SetEggEnabled( false );
	}

	/// <summary>
	/// Swaps the menu to ice-only for this placement. Fire is enabled again once the third dragon
	/// exists.
	/// </summary>
	void ShowIceTowerPlacement1()
	{
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Fire, false );
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Ice, true );

		m_World.InGameUI.SetEggEnabled( true );

		SetTutorialDisplay( 240.0f, 54.0f, "05_ice");
		m_CellPlane.SetActive( true );
		m_CellPlane.transform.position = new Vector3( 14.0f, 0.0f, 14.0f);
		m_World.m_RTSCamera.MoveToPos( new Vector3(10.19871f, 20.9f, 2.681076f), .5f, false );

		OnlyBuildOnThisCell( m_CellPlane.transform.position );

		StartCoroutine( WaitForTowerCreation( 3, new TutorialCallback(WaitForIceTowerPlacement1) ) );
	}
	void WaitForIceTowerPlacement1()
	{
		m_World.CreateTowerMenu.EnableTowerType( Tower.TowerType.Fire, true );

		TutorialTexture = null;
		m_CellPlane.SetActive( false );
		// Returns the grid to normal building and turns on tower charging, which ends the free and
		// restricted placement phase.
		m_World.m_Grid.DisableLimitedBuildMode();
		m_World.SpecialPause( false );
		m_World.CreateTowerMenu.ChargeForTowers = true;

	}


	/// <summary>
	/// Food is made free and abilities are turned off while the player is taught to upgrade.
	/// </summary>
	void ShowFoodExplanation()
	{
		SetTutorialDisplay(240.0f, 80.0f, "09_food");

		m_World.InGameUI.SetAbilitiesEnabled( false );
		m_World.InGameUI.ChargeForFood = false;

		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowHowToUpgrade)));
		m_World.m_RTSCamera.MoveToPos( new Vector3(9.022115f, 20.9f, 1.27795f), .5f, false );
	}
	void ShowHowToUpgrade()
	{
		SetTutorialDisplay( 240.0f, 80.0f, "10_upgrades");
		StartCoroutine( WaitForUpgrade( 1 ) );
	}
	/// <summary>
	/// Polls until the world's upgrade count reaches the target. It then unpauses and turns off
	/// further upgrading.
	/// </summary>
	IEnumerator WaitForUpgrade( int targetNumberUpgrades )
	{
		while( targetNumberUpgrades > m_World.NumTowerUpgrades )
		{
			yield return new WaitForEndOfFrame();
		}

		m_World.InGameUI.ChargeForFood = true;

		TutorialTexture = null;
		m_World.SpecialPause( false );
		m_World.TowerMenu.ChargeForUpgrades = false;
		m_World.TowerMenu.EnableUpgrading( false );
		m_World.InGameUI.SetAbilitiesEnabled( false );
		m_World.InGameUI.ChargeForFood = false;
	}

	/// <summary>
	/// The ability sequence has three parts. A click moves it to the usage tip, using one ability
	/// lets the game run for 2 seconds, and then the world pauses again for the closing tip.
	/// </summary>
	void ShowMeteorStrikeExplanation()
	{
		m_World.m_RTSCamera.MoveToPos( new Vector3(9.022115f, 20.9f, 1.27795f), .5f, false );
		m_World.InGameUI.ChargeForFood = true;
		SetTutorialDisplay( 240.0f, 100.0f, "11_specials_a");
		StartCoroutine(WaitForTouch(false, new TutorialCallback(ShowAbilityUsageTip)));
	}
	void ShowAbilityUsageTip()
	{
		SetTutorialDisplay( 240.0f, 100.0f, "11_specials_b");
		m_World.InGameUI.SetAbilitiesEnabled( true );
		StartCoroutine( WaitForAbilityUsage( 1, 2.0f, new TutorialCallback(ShowAbilityWorkedTip) ) );
	}
	void ShowAbilityWorkedTip()
	{
		// Shutdown runs before the last tip, so the first level is saved as completed even if this
		// tip is never dismissed.
		Shutdown();
		SetTutorialDisplay( 240.0f, 100.0f, "11_specials_c");
		StartCoroutine( WaitForTouch( true, null ) );
		m_World.InGameUI.ChargeForFood = true;
	}
	/// <summary>
	/// After the target number of abilities is used, it unpauses for extraWaitSeconds so the effect
	/// can be seen, then pauses again before calling the callback.
	/// </summary>
	IEnumerator WaitForAbilityUsage( int targetNumAbilities, float extraWaitSeconds, TutorialCallback cb )
	{
		while( AceLevelController.EntityFactory.NumAbilitiesUsed < targetNumAbilities )
		{
			yield return new WaitForEndOfFrame();
		}
		
		TutorialTexture = null;
		m_World.SpecialPause( false );

		yield return new WaitForSeconds( extraWaitSeconds );
		m_World.SpecialPause( true );

		if( cb != null )
		{
			cb();
		}
	}

	IEnumerator ShowCrossingCreeps()
	{
		ShowTip( "14_crossing_creeps" );
		yield return StartCoroutine( WaitForTouch( true, null ) );
	}
	/// <summary>
	/// Yielding on the nested coroutine delays StartLimitedMoney until the tip is clicked away and
	/// the game is unpaused.
	/// </summary>
	IEnumerator ShowLimitedMoney()
	{
		ShowTip( "14_limited_money" );
		yield return StartCoroutine( WaitForTouch( true, null ) );
		m_World.StartLimitedMoney();
	}

	/// <summary>
	/// A standalone tip: one click clears it and unpauses, with no follow-up step.
	/// </summary>
	private void ShowTip( float x, float y, string textureName )
	{
		SetTutorialDisplay( x, y, textureName );
		StartCoroutine( WaitForTouch( true, null ) );
	}
	private void ShowTip( string textureName )
	{
		ShowTip( 240.0f, 160.0f, textureName );
	}

	/// <summary>
	/// The wait before the loop means at least two end-of-frame waits pass before the flag is read.
	/// This keeps the click that ended a previous step from also answering this one.
	/// </summary>
	IEnumerator WaitForTouch( bool unpauseGame, TutorialCallback cb )
	{
		yield return new WaitForEndOfFrame();

		do
		{
			yield return new WaitForEndOfFrame();
		}
		while( m_bMouseLeftDown == false );

		TutorialTexture = null;

		if( unpauseGame )
		{
			m_World.SpecialPause( false );
		}

		if( cb != null )
		{
			cb();
		}
	}
	IEnumerator WaitForTowerPlacement(TutorialCallback cb)
	{
		while( m_World.HasPlacedEgg == false )
		{
			yield return new WaitForEndOfFrame();
		}

		if( cb != null )
		{
			cb();
		}
	}
	/// <summary>
	/// Completes once the dragon count is at or above the target. If the count is already high
	/// enough, the callback runs at the first end of frame.
	/// </summary>
	IEnumerator WaitForTowerCreation( int targetNumTowers, TutorialCallback cb )
	{
		while( targetNumTowers > AceLevelController.EntityFactory.NumDragons )
		{
			yield return new WaitForEndOfFrame();
		}

		if( cb != null )
		{
			cb();
		}
	}

	/// <summary>
	/// Limits building to the one cell at pos, through the shared list.
	/// </summary>
	private void OnlyBuildOnThisCell( Vector3 pos )
	{
		m_LimitedBuildCells.Clear();
		m_LimitedBuildCells.Add( pos );
		m_World.m_Grid.AllowOnlyTheseAsBuilable( m_LimitedBuildCells );
	}
}
