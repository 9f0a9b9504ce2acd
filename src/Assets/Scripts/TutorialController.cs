/*
 * Scripts the first-level tutorial as a chain of steps: FlippyInPosition turns the pre-placed fire
 * dragon, the story dialog plays, and the camera flies a curve while portals appear and spawning
 * starts. The tutorial dialog then walks the player through hatching, a lightning strike and a
 * second hatch. Update polls m_CurrentState every frame, and each handler waits for its game
 * condition, then moves the state on and shows the next dialog topic. Timed steps run in
 * coroutines while the state is Dialog, which polls nothing. Creeps are held with a stop behaviour
 * and released with a pathing one, so each step waits for the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour {
	public AceLevelController m_LevelController = null;
	public AceRTSCamera m_MainCamera = null;
	public Flippy m_Flippy = null;
	public DialogSet [] m_DialogSets = null;
	public List<Vector3> m_BuildablePositions = new List<Vector3>();
	public float m_CameraCurveTime = 3.0f;
	public AceCurve m_CameraCurve = null;
	public float m_PortalAlphaDuration = 1.0f;
	/// <summary>
	/// Every object in this list is forced inactive each frame in Update. To show one again, remove
	/// it from the list before calling SetActive(true); adding an object hides it from the next
	/// frame on.
	/// </summary>
	public List<GameObject> m_DeactivatedListed = new List<GameObject>();
	public GameObject m_EggIcon = null;
	public GameObject m_BottomRightAnchor = null;
	public float m_DragonTurnTime = 0.5f;
	public GameObject m_BattleMenu = null;
	public DialogMenu m_DialogMenu;
	
	private enum DialogSets {
		Story,
		Tutorial
	}
	
	private enum BuildablePositions {
		First_Dragon,
		Second_Dragon
	}
	
	private enum TutorialState {
		Dialog,
		WaitingForEggTap,
		WaitingToPlaceEgg,
		WaitingForHatch,
		WaitingForCreepToDie,
		WaitingForLightningTap,
		WaitingForLightningUse,
		WaitingForFinalDragon,
		WaitingForFinalCreep
	}
	
	private Tower m_FireDragon = null;
	private TutorialState m_CurrentState = TutorialState.Dialog;
	private Creep m_Footman = null;
	private Creep m_Skeleton = null;
	private Interactable m_Star = null;
	private SpawnLocation [] m_Portals;
	
	/// <summary>
	/// These properties index the inspector arrays by enum value. m_BuildablePositions needs the
	/// first dragon cell at 0 and the second at 1, and m_DialogSets needs the story set at 0 and
	/// the tutorial set at 1.
	/// </summary>
	private Vector3 FirstDragonPosition { get { return  m_BuildablePositions[(int)BuildablePositions.First_Dragon]; } }
	private Vector3 SecondDragonPosition { get { return m_BuildablePositions[(int)BuildablePositions.Second_Dragon]; } }
	private DialogSet StoryDialog { get { return m_DialogSets[(int)DialogSets.Story]; } }
	private DialogSet TutorialDialog { get { return m_DialogSets[(int)DialogSets.Tutorial]; } }
	
	private void Awake() {
		m_BattleMenu.SetActive(false);
	}
	
	
	// Use this for initialization
	void Start () {
		// The finished flag is stored as soon as the tutorial starts, not when it ends, so leaving
		// part-way still counts as finished.
		PlayerPrefs.SetInt("IsTutorialFinished", 1);
		m_FireDragon = m_LevelController.CreateTower(Tower.TowerType.Fire, new Vector3(9.5f, 0.0f, 9.5f), Quaternion.Euler(0.0f, 180.0f, 0.0f) );
		m_FireDragon.gameObject.AddComponent<AceRotator_Lerp>();
		m_LevelController.m_Grid.AllowBuildingHere(FirstDragonPosition);
		
		m_LevelController.SetTutorialState();
		
		DialogSet set = m_DialogSets[ (int)DialogSets.Story];
		
		
		set.AddOnReadDialogSetCB(OnReadDialogSet_Story);
		
		set = m_DialogSets[(int)DialogSets.Tutorial];
		set.AddOnReadDialogCB(OnReadDialog_Tutorial);
		set.AddOnReadDialogSetCB(OnReadDialogSet_Tutorial);
		
		m_MainCamera.transform.position = m_CameraCurve.points[0].position;
		m_MainCamera.transform.rotation = m_CameraCurve.points[0].rotation;
		
		List<Tower.TowerType> towerTypes = new List<Tower.TowerType>();
		towerTypes.Add(Tower.TowerType.Fire);
	
		m_LevelController.CreateTowerMenu.SetTowerTypes(towerTypes);
		
		
		List<Ability.AbilityType> abilities = new List<Ability.AbilityType>();
		abilities.Add(Ability.AbilityType.Lightning_Bolt);
		
		m_LevelController.InGameUI.SetAbilityTypes(abilities);
		
		m_Star = FindObjectOfType<Interactable>();
		
		m_Star.gameObject.SetActive(false);
		
		m_Portals = FindObjectsOfType<SpawnLocation>();
		
		foreach (SpawnLocation portal in m_Portals) {
			portal.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		foreach (GameObject go in m_DeactivatedListed) {
			go.SetActive(false);
		}
		UpdateState();
	}
	
	private void UpdateState() {
		
		switch(m_CurrentState) {
			case TutorialState.WaitingForEggTap:
				DoWaitingForEggTap();
				break;
			case TutorialState.WaitingToPlaceEgg:
				DoWaitingToPlaceEgg();
				break;
			case TutorialState.WaitingForHatch:
				DoWaitingForHatch();
				break;
			case TutorialState.WaitingForCreepToDie:
				DoWaitingForCreepToDie();
				break;
			case TutorialState.WaitingForLightningTap:
				DoWaitingForLightningTap();
				break;
			case TutorialState.WaitingForLightningUse:
				DoWaitingForLightningUse();
				break;
			case TutorialState.WaitingForFinalDragon:
				DoWaitingForFinalDragon();
				break;
			case TutorialState.WaitingForFinalCreep:
				DoWaitingForFinalCreepDeath();
				break;
		};
	}
	
    private void DoWaitingForEggTap() {
		if(m_LevelController.IsPlacingEgg) {
			m_CurrentState = TutorialState.WaitingToPlaceEgg;
			TutorialDialog.ShowNextTopic();
			m_LevelController.m_Grid.ShowCell(FirstDragonPosition);
		}
	}
	
	private void DoWaitingToPlaceEgg() {
		if(m_LevelController.HasPlacedEgg) {
			m_CurrentState = TutorialState.WaitingForHatch;
			TutorialDialog.ShowNextTopic();
		}
	}
	
	private void DoWaitingForHatch() {
		// Two dragons means the one created in Start plus the player's first hatch. Equality is
		// tested, so any other count leaves this step waiting.
		if(AceLevelController.EntityFactory.NumDragons == 2) {
			m_CurrentState = TutorialState.WaitingForCreepToDie;
			TutorialDialog.ShowNextTopic();
			m_LevelController.m_Grid.ShowCellPlanes(false);
			
			m_DeactivatedListed.Add(m_EggIcon);
			
			m_Footman.SetBehaviourState(new PathingBehaviorState(m_Footman));
		}
	}
	
	private void DoWaitingForCreepToDie() {
		if(m_Footman.IsDead) {
			m_CurrentState = TutorialState.Dialog;
			TutorialDialog.ShowNextTopic();
			
			StartCoroutine(WaitForSkeleton(17.5f));
		}
	}
	
	private IEnumerator WaitForSkeleton(float secondsToWait) {
		yield return new WaitForSeconds(secondsToWait);
		
		// Find returns the first skeleton in the creep list, and the result is used directly, so a
		// skeleton must have spawned by the end of the 17.5-second wait.
		m_Skeleton = AceLevelController.EntityFactory.Creeps.Find(delegate(Creep c) { return c.m_Type == Creep.CreepType.Skeleton;});
		m_Skeleton.SetBehaviourState(new StopBehaviourState(m_Skeleton));
		
		TutorialDialog.ShowNextTopic();
		m_CurrentState = TutorialState.WaitingForLightningTap;
		
		// The anchor is removed from the list first, or Update would hide it again on the next
		// frame.
		m_DeactivatedListed.Remove(m_BottomRightAnchor);
		m_BottomRightAnchor.SetActive(true);
	}
	
	private void DoWaitingForLightningTap() {
		if(m_LevelController.IsUsingAbility) {
			m_CurrentState = TutorialState.WaitingForLightningUse;
			TutorialDialog.ShowNextTopic();
		}
	}
	
	private void DoWaitingForLightningUse() {
		if(m_Skeleton.IsDead) {
			m_CurrentState = TutorialState.Dialog;
			TutorialDialog.ShowNextTopic();
			
			m_DeactivatedListed.Remove(m_EggIcon);
			m_EggIcon.SetActive(true);
			
			m_DeactivatedListed.Add(m_BottomRightAnchor);
			
			StartCoroutine(WaitForFinalFootman(3.0f));
		}
	}
	
	private IEnumerator WaitForFinalFootman(float secondsToWait) {
		yield return new WaitForSeconds(secondsToWait);
		
		m_Footman = AceLevelController.EntityFactory.Creeps.Find(delegate(Creep c) { return c.m_Type == Creep.CreepType.Footman;});
		m_Footman.SetBehaviourState(new StopBehaviourState(m_Footman));
		m_LevelController.m_Grid.AllowBuildingHere(SecondDragonPosition);
		m_LevelController.m_Grid.ShowCell(SecondDragonPosition);
		
		m_CurrentState = TutorialState.WaitingForFinalDragon;
		TutorialDialog.ShowNextTopic();
		
		m_Star.gameObject.SetActive(true);
	}
	
	private void DoWaitingForFinalDragon() {
		if(AceLevelController.EntityFactory.NumDragons == 3) {
			
			m_CurrentState = TutorialState.WaitingForFinalCreep;
			m_Footman.SetBehaviourState( new PathingBehaviorState(m_Footman));
			
			m_LevelController.m_Grid.ShowCellPlanes(false);
		}
	}
	
	private void DoWaitingForFinalCreepDeath() {
		// This counts all creeps, not just the footman, so any creep still alive keeps the
		// tutorial from ending.
		if(AceLevelController.EntityFactory.NumCreeps == 0) {
			m_CurrentState = TutorialState.Dialog;
			TutorialDialog.ShowNextTopic();
			TutorialDialog.m_DialogMenu.SetCanContinue(true);
			
			StartCoroutine(WaitToEndTutorial(5.0f));
		}
	}
	
	private IEnumerator WaitToEndTutorial(float secondsToWait) {
		yield return new WaitForSeconds(secondsToWait);

		m_DialogMenu.Hide();
		Utils.LoadLevel(Utils.LevelNames.MainMenu);
	}
	

	// CALLBACKS
	#region CallBacks
	
	public void FlippyInPosition() {
		// Turns the fire dragon towards (0, 270, 0) over m_DragonTurnTime; the story dialog starts
		// only in the completion callback, once the turn is done.
		m_FireDragon.GetComponent<AceRotator_Lerp>().Rotate(new Vector3(0.0f, 270.0f, 0.0f), m_DragonTurnTime, FinishedTurningTowardsFlippy);
	}
	
	private void FinishedTurningTowardsFlippy() {
		StoryDialog.StartDialog();
	}
	
	private void OnReadDialogSet_Story(DialogSet dialogSet) {
		// Make the camera fly around the level to see it
		m_CameraCurve.FollowCurve(m_MainCamera.gameObject, m_CameraCurveTime);
		StartCoroutine( WaitForCameraPosition(m_CameraCurveTime) );
	}
	
	private IEnumerator WaitForCameraPosition(float waitTime) {
		// The ratio splits the curve time so that the first wait equals m_PortalAlphaDuration.
		// With a 3 s curve and 1 s alpha, spawning starts 1 s in, and the tutorial dialog begins 2
		// s later, as the flight ends.
		float timeBeforeSpawningMod = m_PortalAlphaDuration / waitTime;
		
		for(int i = 0; i < m_Portals.Length; ++i) {
			m_Portals[i].gameObject.SetActive(true);
		}
		
		yield return new WaitForSeconds(waitTime * timeBeforeSpawningMod);
		
		m_LevelController.StartSpawning();
		
		yield return new WaitForSeconds(waitTime * (1.0f - timeBeforeSpawningMod));
		
		m_Flippy.FlyAway();
		TutorialDialog.StartDialog();
		
		// The first creep in the list is taken as the footman and held in place until the player
		// has hatched a dragon.
		m_Footman = AceLevelController.EntityFactory.Creeps[0];
		m_Footman.SetBehaviourState(new StopBehaviourState(m_Footman));
		
		m_MainCamera.AllowMovement(true);
	}
	
	private void OnReadDialog_Tutorial(DialogSet.Dialog dialog) {
		// Reaching this dialog hands control to the player: the menu can no longer be continued by
		// tapping, the in-game UI appears, and polling starts at WaitingForEggTap.
		if(dialog.texKey == "Story_Dialog_04") {
			TutorialDialog.m_DialogMenu.SetCanContinue(false);	
			m_LevelController.InGameUI.Show();
			
			m_CurrentState = TutorialState.WaitingForEggTap;
		}
	}
	
	private void OnReadDialogSet_Tutorial(DialogSet dialogSet) {
		// Reading the whole tutorial set also returns to the main menu, independent of the state
		// machine.
		Utils.LoadLevel(Utils.LevelNames.MainMenu);
	}
	
	#endregion
	
}
