/*
 * Runs one tower-defence level in Unity. Start looks up the scene services, creates the range HUD,
 * egg and state objects, wires every menu to this controller, then loads the level and builds its
 * walking and flying paths. Play then moves through the battle menu, the boost menu, the start
 * menu and a countdown before the creeps spawn. The Currency, Food, Score and Lives setters push
 * each change to the UI. Creep events lower a shared count, and when it reaches zero the next wave
 * starts or the level ends in the results state. Static pause flags gate Update and are shared
 * with other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AceLevelController : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into m_Menus, and NUM_MENUS is that array's length. A new menu must
    /// go before NUM_MENUS, and the inspector array must keep the same order, because the menu
    /// properties below cast by index.
    /// </summary>
    public enum Menus
    {
        Create_Dragon = 0,
        Dragon,
        InGame,
        Results,
        Battle,
        Rating,
        Boost,
        StartGame,
        NUM_MENUS
    }

    /// <summary>
    /// Holds only a count of zero, so no panel indices exist.
    /// </summary>
    public enum Panels
    {
        NUM_PANEL = 0
    }

    /// <summary>
    /// Tutorial waives ability costs in UseActiveAbility and OnEnterUseAbilityState.
    /// Crossing_Creeps refunds the full tower price in OnSellTower.
    /// </summary>
    public enum GameMode
    {
        Normal = 0,
        Limited_Money,
        Abilities_Only,
        Crossing_Creeps,
        Tutorial
    }


    /// <summary>
    /// Added to each waypoint's start and end in InitPaths, so every path endpoint moves by half a
    /// unit on x and z.
    /// </summary>
    public static Vector3 GridCenterOffset = new Vector3(0.5f,0f,0.5f);
    /// <summary>
    /// Static, so these flags are shared by all code that reads IsPaused or IsSpecialPaused. Start
    /// resets only Paused to false.
    /// </summary>
    private static bool Paused = false;
    private static bool SpecialPaused = false;

    /// <summary>
    /// Caps how many waypoint pairs InitPaths turns into paths.
    /// </summary>
    public const int MaxStartingAreas = 3;
    /// <summary>
    /// Assigned in Start from the object tagged "Sound Bank" and left unchanged if no such object
    /// exists.
    /// </summary>
    public static SoundBank Sounds;
    /// <summary>
    /// Assigned in Start from the object tagged "Entity Factory". Update, StartSpawning and the
    /// tower, creep and ability code all dereference it.
    /// </summary>
    public static GameEntityFactory EntityFactory = null;

    public GameObject m_RangeHUD = null;
    public GameObject m_MinRangeHUD = null;
    public Texture m_AttackRangeHUDTex = null;
    public Texture m_SpecialAttackRangeHUDTex = null;
    public ParticleEmitter m_UpgradeEffect = null;
    public AceRTSCamera m_RTSCamera = null;
    public AceGrid m_Grid = null;
    public GameMode m_GameMode = GameMode.Normal;
    /// <summary>
    /// Inspector defaults that are overwritten during Start. LoadLevel sets Currency from the
    /// level's StartingGold and Lives from GameDefines.NumStartingLives. InitSaveFile sets Food
    /// from the stored crystal count.
    /// </summary>
    public int m_Currency = 25;
    public ulong m_Food = 10;
    /// <summary>
    /// Starts positive, so the Lives setter can detect the first drop to zero and trigger game over
    /// only once.
    /// </summary>
    public int m_Lives = 10;

    public string m_LevelName = string.Empty;
    public int m_LeaderBoardId = -1;

    /// <summary>
    /// The menu properties cast fixed slots to their subclasses, so a slot holding the wrong type
    /// throws InvalidCastException. Start also calls every slot, so none may be null.
    /// </summary>
    public AceMenu[] m_Menus = new AceMenu[(int)Menus.NUM_MENUS];
    public Level_IO m_LevelIO = null;
    public LevelRater m_LevelRater = null;
    public LevelCache m_LevelCache = null;
    public WaveManager m_WaveManager = null;
    public AceAStarPathFinder m_PathFinder = null;
    public FloatingTextManager m_FloatingTextManager = null;
    public ScoreCalculator m_ScoreCalculator = null;
    public CollectibleCache m_CollectibleCache = null;
    public WeatherController m_WeatherController = null;
    public AcePathManager m_PathManager = null;
    public TutorialDisplayer m_Tutorial;
    public GameObject m_BattleArea;

    private EpicDragonsStoreShopper m_Shopper = null;
    private AceMenuItemManager m_MenuItemManager = new AceMenuItemManager();
    private EpicDragonsPlayServiceGame m_GameService = null;
    /// <summary>
    /// Grows only while neither pause flag is set.
    /// </summary>
    protected float m_fLevelTimePassed = 0;
    /// <summary>
    /// Zero-based index of the current wave. OnCreepWaveFinished increments it and shows it to the
    /// player as index plus one.
    /// </summary>
    protected int m_nActiveWaveID = 0;
    protected List<CreepWave> m_CreepWaves = new List<CreepWave>();
    protected List<CreepWave> m_ActiveCreepWaves = new List<CreepWave>();
    /// <summary>
    /// Filled by GridObjectCreated while the level loads. Each entry is sent OnGameStarted when
    /// spawning begins.
    /// </summary>
    private List<GridObject> m_ActivationObjects = new List<GridObject>();
    /// <summary>
    /// Creeps still to be killed or still to arrive in the current wave. As a uint it wraps to its
    /// maximum if decremented at zero, so every decrement must match an earlier increment.
    /// </summary>
    protected uint m_NumActiveCreeps = 0;
    protected int m_NumCreepsKilled = 0;
    public Camera m_OrthoCamera = null;
    public Camera m_Gui3dCamera = null;
    protected AceWayPointPair[] m_WayPoints = null;

    protected AceSelectableEntity m_SelectedObject;
    /// <summary>
    /// In build mode this holds the object that follows the mouse. OnCreateEgg sets it to the
    /// shared egg.
    /// </summary>
    protected Buildable.BuildableData m_ObjectBeingBuilt = new Buildable.BuildableData(1, 1);
    /// <summary>
    /// Captured in Start right after the HUDs are instantiated. SetHUDRangeData scales from these
    /// values, and OnSetBuildMode restores them.
    /// </summary>
    protected Vector3 m_OriginalRangeHUDScale;
    protected Vector3 m_OriginalMinRangeHUDScale;
    /// <summary>
    /// Snapshot taken in StartGame. ResetToOriginalCrystalAmount writes it back only once
    /// m_StoredOriginalAmount is true.
    /// </summary>
    public ulong m_OriginalCrystalAmount = 0;
    public bool m_StoredOriginalAmount = false;
    protected Egg m_EggScript = null;
    protected Vector3 m_PrevCameraPos = new Vector3();
    public bool m_bIsChallengeLevel = false; //whether it's generic or designer designed
    protected LevelData m_LevelData = null;

    protected int mNumWayPoints = 0;
    protected int m_Score = 0;
    protected int m_NumTowerUpgrades = 0;

    /// <summary>
    /// Start creates one instance of each state, and m_LevelState points at the current one.
    /// IsPlacingEgg, HasPlacedEgg, IsUsingAbility and SelectGameEntity compare references, so these
    /// instances must not be replaced.
    /// </summary>
    private AceLevelControllerState m_LevelState = null;
    private LevelControllerNormalState m_NormalState = null;
    private LevelControllerBuildState m_BuildState = null;
    private LevelControllerPlacedEggState m_PlacedEggState = null;
    private LevelControllerTutorialState m_TutorialState = null;
    private LevelControllerUseAbilityState m_UseAbilityState = null;
    private LevelControllerShowResultsState m_ShowResultsState = null;
    private AcePathManager PathManager { get { return m_PathManager; } }

    /// <summary>
    /// Reads the active ability directly, so it throws when no ability is active.
    /// </summary>
    private ulong AbilityCost { get { return m_ActiveAbility.CostToUse; } }
    protected Ability m_ActiveAbility = null;
    private InputHandler m_InputHandler = null;

    /// <summary>
    /// Remembered between AttemptToBuyBoost and OnPurchasedBoost, because the purchase callback
    /// receives only the product and not the boost type.
    /// </summary>
    private Boost.BoostType m_LastShortTermBoostPurchased = Boost.BoostType.StartGame;
    private LevelSaveData m_LevelSaveData = null;
    private LevelMetaData m_LevelMetaData = null;

    /// <summary>
    /// Type.ToString gives the full type name, and this class has no namespace, so the result is
    /// true only for this exact class and false for any subclass.
    /// </summary>
    private bool IsBaseClass()
    { 
        return "AceLevelController" == GetType().ToString();
    }


    public AceSelectableEntity SelectedObject { get { return m_SelectedObject; } set { m_SelectedObject = value; } }
    public Buildable.BuildableData ObjectBeingBuilt { get { return m_ObjectBeingBuilt; } }
    /// <summary>
    /// Each menu property casts a fixed m_Menus slot, so it throws if that slot holds a different
    /// menu type.
    /// </summary>
    public TowerMenu TowerMenu {  get { return (TowerMenu)m_Menus[(int)Menus.Dragon]; } }
    public CreateTowerMenu CreateTowerMenu { get { return (CreateTowerMenu)m_Menus[(int)Menus.Create_Dragon]; } }
    public InGameUIMenu InGameUI { get { return (InGameUIMenu)m_Menus[(int)Menus.InGame]; } }
    public ResultsMenu ResultsMenu {get { return (ResultsMenu)m_Menus[(int)Menus.Results]; } }
    public BattleMenu BattleMenu { get { return (BattleMenu)m_Menus[(int)Menus.Battle]; } }
    public RateLevelMenu RateLevelMenu { get { return (RateLevelMenu)m_Menus[(int)Menus.Rating]; } }
    public InGameBoostMenu BoostMenu { get { return (InGameBoostMenu)m_Menus[(int)Menus.Boost]; } }
    public StartGameMenu StartGameMenu { get { return (StartGameMenu)m_Menus[(int)Menus.StartGame]; } }
    public LevelSaveData LoadedLevelData { get { return m_LevelSaveData; } }
    public LevelMetaData MetaData { get { return m_LevelMetaData; } }
    
    public int NumTowerUpgrades { get { return m_NumTowerUpgrades; } internal set { m_NumTowerUpgrades = value; } }
    /// <summary>
    /// Setters are internal, so code outside the assembly can read these flags but cannot set them.
    /// </summary>
    public static bool IsPaused { get { return AceLevelController.Paused; } internal set { AceLevelController.Paused = value; } }
    public static bool IsSpecialPaused { get { return AceLevelController.SpecialPaused; } internal set { AceLevelController.SpecialPaused = value; } }
    public AceLevelControllerState LevelState { get { return m_LevelState; } set { m_LevelState = value; } }
    public LevelControllerNormalState NormalState { get { return m_NormalState; } }
    /// <summary>
    /// Reads only the start menu object's active flag, so the result is true whenever that object
    /// is inactive, not only after StartGame.
    /// </summary>
    public bool HasGameStarted { get { return !StartGameMenu.gameObject.activeSelf; } }
    public GameObject RangeHUD { get { return m_RangeHUD; } }
    public List<AcePath> WalkingPaths { get { return PathManager.WalkingPaths; } }
    public List<AcePath> FlyingPaths { get { return PathManager.FlyingPaths; } }
    public Ability ActiveAbility { get { return m_ActiveAbility; } }
    public LevelData CurrentLevelData { get { return m_LevelData; } }
    /// <summary>
    /// These three properties compare m_LevelState with one of the single state instances created
    /// in Start.
    /// </summary>
    public bool IsPlacingEgg { get { return m_LevelState == m_BuildState; } }
    public bool HasPlacedEgg { get { return m_LevelState == m_PlacedEggState; } }
    public bool IsUsingAbility { get { return m_LevelState == m_UseAbilityState; } }
    public EpicDragonsPlayServiceGame GameService { get { return m_GameService; } }

    #region Properties
    /// <summary>
    /// Every write, including += and -=, refreshes the magic display, the tower price check on the
    /// create menu and the upgrade check on the tower menu.
    /// </summary>
    public int Currency
    {
        get{return m_Currency;}
        set
        {
            m_Currency = value;
            InGameUI.SetMagicDisplay(m_Currency);
            CreateTowerMenu.CheckTowerPrices(m_Currency);
            TowerMenu.CheckEnableUpgrading(m_Currency);
        }
    }

    /// <summary>
    /// Food is a ulong, so subtracting more than it holds wraps to a very large value instead of
    /// going negative. Every write refreshes the food display and the ability prices.
    /// </summary>
    public ulong Food
    {
        get{return m_Food;}
        set
        {
            m_Food = value;
            InGameUI.SetFoodDisplay(m_Food);
            InGameUI.CheckAbilityPrices(m_Food);
        }
    }

    public int Score
    {
        get { return m_Score; }
        set
        {
            m_Score = value;
            InGameUI.SetScoreDisplay(m_Score);
        }
    }

    /// <summary>
    /// Game over fires only on the change from positive to zero or below. For example, with m_Lives
    /// at 1, setting 0 stores 0 and calls OnGameOver once. A later write of -1 is clamped to 0 and
    /// does not fire again. OnGameOver runs before the lives display updates.
    /// </summary>
    public int Lives
    {
        get{return m_Lives;}
        set
        {
            if (value <= 0 && m_Lives > 0)
            {
                m_Lives = 0;
                OnGameOver();
            } 
            m_Lives = Mathf.Max(0, value);
            InGameUI.SetLivesDisplay(m_Lives);
        }
    }

    /// <summary>
    /// Active creeps consist of not killed creeps that are spawned or in spawning list
    /// </summary>
    public uint NumActiveCreeps { get { return m_NumActiveCreeps; } set { m_NumActiveCreeps = value; } }
    #endregion

    /// <summary>
    /// Calls PersistentData.Get on every access instead of caching the result.
    /// </summary>
    public PersistentData Persistent { get { return PersistentData.Get(); } }

    public Egg Egg { get { return m_EggScript; } }

	/// <summary>
	/// Called by Unity for initialization.
	/// </summary>
    public virtual void Start()
    {
    	AceLevelController.IsPaused = false;

        //one-time input setup - gets reference to device etc..
        AceInput.InitInput();
        Utils.ForceTransformToDefaults(transform);

        m_Shopper = GameObject.FindObjectOfType<EpicDragonsStoreShopper>();
        if (m_Shopper == null)
        {
            Debug.LogError("No Shopper!");
        }

        m_GameService = GameObject.FindObjectOfType<EpicDragonsPlayServiceGame>();
        if (m_GameService == null)
        {
            Debug.LogError("No game service!");
        }
        
        // Init all audio volumes
        Debug.Log("Init Volumes");
        AceSound.InitVolumes();


        if( m_RangeHUD != null ) {
			// Both HUDs are instantiated 1000 units up so they stay out of view. This branch
			// assumes m_MinRangeHUD is assigned whenever m_RangeHUD is.
			m_RangeHUD = (GameObject)Instantiate( m_RangeHUD, new Vector3( 0, 1000, 0 ), Quaternion.identity );
            m_MinRangeHUD = (GameObject)Instantiate( m_MinRangeHUD, new Vector3( 0, 1000, 0 ), Quaternion.identity );
            // Both HUDs are hidden before their scales are captured. Hiding them does not change
            // the scales.
            ShowRangeHUD(false, false);
		 	m_OriginalRangeHUDScale = m_RangeHUD.transform.localScale; 
            m_OriginalMinRangeHUDScale = m_MinRangeHUD.transform.localScale;
		} else {
			Debug.LogError("No range HUD setup for the LevelController");
		}

        GameObject soundBankTag = GameObject.FindGameObjectWithTag("Sound Bank");
        if (soundBankTag != null)
        {
            Sounds = (SoundBank)soundBankTag.GetComponent(typeof(SoundBank));
        }
        else
        {
            Debug.LogError("No gameobject with the tag Sound Bank was found, you won't hear any sound!");
        }
        
        if (m_OrthoCamera == null)
        {
            Debug.LogError("don't have an ortho camera");
        }

        // The tutorial skips the battle menu, so dragons and abilities are chosen only outside it.
        if (Persistent.IsTutorial == false) ShowBattleMenu();

        InGameUI.CreateMessageQueue();      
        InGameUI.SetMagicDisplay(m_Currency);
        InGameUI.SetFoodDisplay(m_Food);
        InGameUI.SetLivesDisplay(m_Lives);
        InGameUI.SetWorldObject(this);
        InGameUI.m_OrthoCamera = m_OrthoCamera;
        InGameUI.Hide();
        
        // Every menu is disabled and linked to this controller, then only the battle menu is
        // enabled again.
        for (int i = 0; i < m_Menus.Length; i++)
        {
            m_Menus[i].enabled = false;
            m_Menus[i].SetWorldObject(this);
        }
        BattleMenu.enabled = true;

        if (m_RTSCamera == null) {
            Debug.LogError("There is no in rts camera assigned in AceLevelController");
        } else {
            m_RTSCamera.AllowMovement(false);
        }

        //setup grid
        if (m_Grid == null) {
            Debug.LogError("There is no grid assigned in AceLevelController");
        } else {
            //set world for level events
            m_Grid.m_World = this;
        }

 		//create egg which starts unit construction
        GameObject entityFactoryTag = GameObject.FindGameObjectWithTag("Entity Factory");
        if (entityFactoryTag != null)
        {
            EntityFactory = entityFactoryTag.GetComponent<GameEntityFactory>();
            // One egg is created for the whole level, hidden high above the grid. OnCreateEgg and
            // HatchEgg reuse it for every build.
            m_EggScript = EntityFactory.CreateEgg(new Vector3(0, 1000, 0), Quaternion.identity);
            m_EggScript.Hide();
            EntityFactory.Init(this);
            Debug.Log("INIT EntityFactory!!!");
        }
        else
        {
            Debug.LogError("No gameobject with tag 'Entity Factory' object found in scene");
        }

        //Create all states, one instance of each
        m_LevelState = m_NormalState = new LevelControllerNormalState();
        m_BuildState = new LevelControllerBuildState(this);
        m_PlacedEggState = new LevelControllerPlacedEggState(this);
        m_UseAbilityState = new LevelControllerUseAbilityState(this);
        m_ShowResultsState = new LevelControllerShowResultsState(this);
        m_TutorialState = new LevelControllerTutorialState();
        m_InputHandler = GetComponent<InputHandler>();

        Debug.Log("Inited All States");

        //load map
        InitSaveFile();
        LoadLevel();
        
        //initialize UI
        InitUI();
        
        //initialize the paths
        InitPaths();
    }

    protected void InitSaveFile()
    {
        // Goes through the Food setter, so the UI shows the stored crystal count.
        Food = Persistent.NumCrystals;
    }

    /// <summary>
    /// Chooses the level source in order: the LevelToLoad object, then the non-empty
    /// LevelToLoadPath, then default.xml under the save path.
    /// </summary>
    protected void LoadLevel()
    {
        //callback is temporary until GridCell has some way of knowing where, on the grid, it is when it is touched
        m_LevelIO.SetOnGridObjectCreatedCallback(GridObjectCreated);
        PersistentData data = PersistentData.Get();
        if (data.LevelToLoad != null)
        {
            m_LevelSaveData = m_LevelIO.LoadLevel(data.LevelToLoad);
        }
        else if (string.IsNullOrEmpty(data.LevelToLoadPath) == false)
        {
            m_LevelSaveData = m_LevelIO.LoadLevel(data.LevelToLoadPath);
        }
        else
        {
            m_LevelSaveData = m_LevelIO.LoadLevel(Utils.GetSaveLoadPath() + "/" + "default" + ".xml");
        }
        // The music clip is chosen by the level's texture set name. Playback starts unless the
        // volume check reports it is off.
        if (m_LevelSaveData != null)
        {
            //initialize the sound of the right texturepack
            Debug.Log("PLAY AUDIO");
            audio.clip = Sounds.GetMusic(LoadedLevelData.LevelSettings.TextureSetName);
        }
        if(AceSound.IsVolumeOff(false) == false)
            audio.Play();
        m_WeatherController.StartWeather(LoadedLevelData.LevelSettings.TextureSetName);
        // Both assignments go through their setters, so the UI and price checks update at once.
        Currency = LoadedLevelData.LevelSettings.StartingGold;
        Lives = GameDefines.NumStartingLives;
        m_WaveManager.Init(LoadedLevelData.LevelSettings.WaveSettings, m_Grid.GetWayPoints(), PathManager);

        //Support for Testing
        if (m_LevelSaveData.LevelSettings.MetaData == null)
        {
            m_LevelSaveData.LevelSettings.MetaData = new LevelMetaData();
            m_LevelSaveData.LevelSettings.MetaData.Id = Persistent.CurrentLevelId;
            m_LevelSaveData.LevelSettings.MetaData.IsCommunityLevel = false;
            
            Debug.LogWarning("NO LEVEL META DATA FOUND");
        }
        m_LevelMetaData = Persistent.GetMetaData(Persistent.CurrentLevelId, Persistent.IsCommunityLevel);
        
        Debug.Log("m_LevelMetaData.id " + m_LevelMetaData.Id);
    }

    /// <summary>
    /// During level loading we're notified for each GridObject that gets loaded from disk.
    /// Since some objects are orders/roles instead of state for the grid object, we separate
    /// them manually and call methods on them when wave is starting and when they are finished.
    /// </summary>
    /// <param name="creationLocation">Grid location where it is loaded</param>
    /// <param name="gridObj">Grid object that is loaded</param>
    private void GridObjectCreated(GridCell creationLocation, GridObject gridObj)
    {
        // Only objects carrying a Sinker or Taunter component are kept, and StartSpawning sends
        // OnGameStarted to each of them.
        if (gridObj.GetComponent<Sinker>() != null || gridObj.GetComponent<Taunter>() != null)
        {
            m_ActivationObjects.Add(gridObj);
        }
    }

    /// <summary>
    /// Builds a walking path and a flying path for each of the first waypoint pairs, up to
    /// MaxStartingAreas of them. For example, five pairs give three of each kind, which is six
    /// AddPath calls. A walking path gets a renderer only when the path manager's m_ShowPaths is
    /// set.
    /// </summary>
    protected virtual void InitPaths()
    {
        Debug.Log("InitPaths: " + m_LevelName);

        List<AceWayPointPair> waypoints = m_Grid.GetWayPoints();

		List<int> seenWayPoints = new List<int>(waypoints.Count);

        //just 3 predefined starting points are supported...
        mNumWayPoints = Mathf.Min(waypoints.Count, MaxStartingAreas);

		//create all paths + create a 2nd sets of paths for flying enemies, based off declared wps
        for (int i = 0; i < mNumWayPoints; i++)
        {
            AcePath normalPath = new AcePath(waypoints[i].StartPoint + GridCenterOffset, waypoints[i].EndPoint + GridCenterOffset, m_PathFinder, false, m_PathManager.m_ShowPaths ? m_PathManager.CreatePathRenderer() : null);
            AcePath flyingPath = new AcePath(waypoints[i].StartPoint + GridCenterOffset, waypoints[i].EndPoint + GridCenterOffset, m_PathFinder, true);
            PathManager.AddPath(normalPath);
            PathManager.AddPath(flyingPath);

			//keep track of seen waypoint indicies
			if (!seenWayPoints.Contains(waypoints[i].ID))
				seenWayPoints.Add(waypoints[i].ID);
        }


        // Runs after the paths exist, because the camera is placed from path index 0.
        InitCameraPosition();

        m_ScoreCalculator.Init(PathManager);
    }

    private void InitCameraPosition()
    {
        Debug.Log("InitCameraPosition");
        AcePath path = PathManager.GetPathByIndex(0, false);
        if (path != null)
        {
            // The interest point is 20% of the way from the first walking path's start to its end.
            // The camera then moves back along its forward axis by its current height plus 2.85.
            // At a height of 20, that places it 22.85 units back.
            Vector3 interestPoint = Vector3.Lerp(path.StartPoint, path.EndPoint, 0.2f);
            m_RTSCamera.transform.position = interestPoint + -m_RTSCamera.transform.forward * (m_RTSCamera.transform.position.y + 2.85f);
        }
    }

    protected void InitUI()
    {
        Debug.Log("InitUI: " + m_LevelName);
    }

    public void SetTutorialState()
    {
        m_LevelState = m_TutorialState;
    }


    /// <summary>
    /// Provides a way to separate game logic from rendering logic while conveniently 
    /// adjusting it based on if it effects all those involved or just one.
    /// </summary>
    public List<Vector3> FindPath(Vector3 startPos, Vector3 targetPos, bool isFlyer)
    {
        return m_PathFinder.FindPath(startPos, targetPos, isFlyer);            
    }

    public void ShowBattleMenu()
    {
        m_BattleArea.SetActive(true);
        BattleMenu.Show();
        BattleMenu.SetSelectedDragons(Persistent.GetLastSelectedDragons());
        BattleMenu.SetSelectedAbilities(Persistent.GetLastSelectedAbilities());
        m_RTSCamera.AllowMovement(true);         
        InGameUI.Hide();
    }

    /// <summary>
    /// Saves the chosen dragons and abilities, gives them to the tower menu and the in-game UI, and
    /// reloads Food from storage. A play test skips the boost menu and goes straight to the start
    /// menu.
    /// </summary>
    public void FinishedBattleMenu(BattleMenu.BattleData battleData)
    {
        m_BattleArea.SetActive(false);
        CreateTowerMenu.SetTowerTypes(battleData.m_SelectedDragonTypes);
        Persistent.SaveSelections(battleData.m_SelectedDragonTypes, battleData.m_SelectedAbilityTypes);
        InGameUI.SetAbilityTypes(battleData.m_SelectedAbilityTypes);
        Food = Persistent.NumCrystals;
        if (Persistent.IsPlayTest) FinishedBoostMenu();
        else ShowBoostMenu();
    }

    public void ShowBoostMenu()
    {  
        BoostMenu.Show();
    }

    /// <summary>
    /// Shows the start menu, the game overview tutorial and the in-game UI with wave 1 of the
    /// total.
    /// </summary>
    public void FinishedBoostMenu()
    {
        BoostMenu.Hide();
        StartGameMenu.Show();
        m_Tutorial.LoadTutorialFlags();
        m_Tutorial.DisplayTutorial(TutorialDisplayer.TutorialType.Tutorial_Game_Overview);  
        InGameUI.Show();
        InGameUI.SetWaveDisplay(1, m_WaveManager.NumWaves);
        m_RTSCamera.AllowMovement(true);
    }

    /// <summary>
    /// Takes a crystal snapshot before play begins, then starts a 6-second countdown before
    /// spawning.
    /// </summary>
    public void StartGame()
    {
        m_OriginalCrystalAmount = Persistent.NumCrystals;
        m_StoredOriginalAmount = true;
        StartGameMenu.Hide();
        StartCoroutine(StartSpawning(6));
    }

    /// <summary>
    /// The label shows the remaining time truncated to whole seconds, so 5.4 shows as 5 and the
    /// last frame under one second shows 0. Time.deltaTime is scaled, so a zero time scale stalls
    /// the countdown.
    /// </summary>
    private IEnumerator StartSpawning(int delayTime)
    {
        float timeLeft = delayTime;
        while(timeLeft > 0)
        {
            //update so it will show whole seconds
            InGameUI.Announcement.Text = AceTranslator.Translate("Starting") + ((int)timeLeft).ToString();   
            timeLeft -= Time.deltaTime;
            yield return new WaitForEndOfFrame();        
        }
        StartSpawning();
    }
    /// <summary>
    /// Starts creep spawning
    /// </summary>
    public void StartSpawning()
    {
        NumActiveCreeps = m_WaveManager.GetNumCreepsInWave(0);
        for (int i = 0; i < m_ActivationObjects.Count; i++)
        {
            m_ActivationObjects[i].SendMessage("OnGameStarted");
        }
        for (int i = 0; i < EntityFactory.NumDragons; i++)
        {
            EntityFactory.Towers[i].SendMessage("OnGameStarted", SendMessageOptions.DontRequireReceiver);
        }

        InGameUI.SetWaveDisplay(1, m_WaveManager.NumWaves);
        InGameUI.Announcement.Hide();
        m_WaveManager.StartSpawning();
    }

    /// <summary>
    /// Called by Unity each frame.
    /// </summary>
    public virtual void Update()
    {
        if (IsPaused == false && IsSpecialPaused == false)
        {
            m_fLevelTimePassed += Time.deltaTime;
        }

        if (m_LevelState != null) m_LevelState.Update(this);

        if (IsPaused == false && IsSpecialPaused == false)
        {
    		EntityFactory.UpdateAll();
        }
    }

    public void ShowFloatingText(Vector3 position, string text)
    {
        m_FloatingTextManager.ShowFloatingText(position, text);
    }

	public AceWayPointPair GetWayPointByID( int nID )
	{
		AceWayPointPair retPair = null;

		for( int i=0; i<m_WayPoints.Length; i++ )
		{
			if( m_WayPoints[i].ID == nID )
			{
				retPair = m_WayPoints[i];
				break;
			}
		}
		if(retPair == null)
		{
			Debug.Log("Couldn't find Waypoint: " + nID.ToString());
		}

		return retPair;
	}

    /// <summary>
    /// For logic, to prevent disconnected subdivied creeps from counting towards their overall kill count.
    /// </summary>
    public void CreepKilled(Creep c)
    {
        m_NumCreepsKilled++;
        NumActiveCreeps--;
        int moneyEarned = 0;
        moneyEarned = m_ScoreCalculator.GetCreepCoinValue(c.MaxHealth, c.MaxSpeed);
        Currency += moneyEarned;
        
        int crystalsEarned = m_ScoreCalculator.GetCreepCrystalValue(c.MaxHealth, c.MaxSpeed);
        Food += (ulong)crystalsEarned;
        Score += c.ScoreValue;

        ShowFloatingText(c.GetAimingPosition(), "+" + moneyEarned.ToString());
        
        Subdivide subdivide = c.GetComponent<Subdivide>();
        if (subdivide != null && subdivide.m_NumSubdivisions > 0)
        {
            NumActiveCreeps += (uint)subdivide.m_NumCopiesPerSubdivision;
        }

        if (NumActiveCreeps == 0)
        {
            OnCreepWaveFinished(true);
        }
    }

    /// <summary>
    /// Lowers the count without any reward. The wave advances only while lives remain, so the
    /// game-over path is not followed by a wave change.
    /// </summary>
    public void ActiveCreepDied()
    {
        NumActiveCreeps--;
        if (Lives > 0 && NumActiveCreeps == 0)
        {
            OnCreepWaveFinished(false);
        }            
    }

    /// <summary>
    /// Lives drops first. If that was the last life, OnGameOver has already run, and the Lives &gt;
    /// 0 check stops the wave from advancing.
    /// </summary>
    public void CreepReachedDestination(Creep c)
    {
        Lives--;
        NumActiveCreeps--;
        if (Lives > 0 && NumActiveCreeps == 0)
        {
            OnCreepWaveFinished(false);
        }
    }

    /// <summary>
    /// The type is stored before the purchase starts, because OnPurchasedBoost needs it and
    /// receives only the product.
    /// </summary>
    private void AttemptToBuyBoost(Boost.BoostType type)
    {
        m_LastShortTermBoostPurchased = type;
                
        m_Shopper.PurchaseBoost(type, new AceStore.OnProcessProduct(OnPurchasedBoost));
    }

    /// <summary>
    /// Takes the product cost out of Food, then applies the boost that was last requested.
    /// </summary>
    private void OnPurchasedBoost(AceStoreProduct product)
    {        
        Food -= (ulong)product.cost;
        UseBoost(m_LastShortTermBoostPurchased);
    }

    /// <summary>
    /// Disables the boost button before applying the boost. Types other than Lives and StartingGold
    /// only lose their button here.
    /// </summary>
    void UseBoost(Boost.BoostType type)
    {
        BoostMenu.SetBoostButtonEnabled(type, false);
        switch (type)
        {
            case Boost.BoostType.Lives:
                Lives += Boost.LivesBooster;
                 break;
            case Boost.BoostType.StartingGold:
                Currency += Boost.StartingGoldBooster;
                break;
        }
    }

    private void OnAddMenuItem(AceMenuItem item)
    {
        m_MenuItemManager.Add(item);
    }

    /// <summary>
    /// Notified by <see cref="RTSInputHandler"/> when user presses build button, which enables build mode.
    /// </summary>
    public void OnSetBuildMode(bool bInBuildMode)
    {
        ShowRangeHUD(false, false);
        m_RTSCamera.ScrollingEnabled = !bInBuildMode;

        m_PathManager.ShowPaths(bInBuildMode);
        //show range HUD
        if (bInBuildMode == false)
        {
            m_RangeHUD.transform.localScale = m_OriginalRangeHUDScale;
            m_MinRangeHUD.transform.localScale = m_OriginalMinRangeHUDScale;
             // Leaving build mode restores the HUD scales and returns to the normal state.
             m_LevelState.ChangeState(this, m_NormalState);
        }
        else
        {
            if (m_SelectedObject != null)
            {
                // Any selected tower is released and its menu closed before the build state
                // starts.
                m_SelectedObject.UnSelect();
                OnHideTowerMenu();
            }
            //don't call enter. otherwise it will put this same state in the stack which is bad
            m_LevelState.ChangeState(this, m_BuildState);
            //set egg button to unavailable
            InGameUI.SetEggEnabled(false);
        }
    }

    /// <summary>
    /// Does nothing unless something is being built. Otherwise the built object follows the grid
    /// position it is given.
    /// </summary>
    public void OnMouseGridPosition(Vector3 pos)
    {
        if (m_ObjectBeingBuilt.m_Object == null)
            return;

        m_ObjectBeingBuilt.m_Object.transform.position = pos;
    }   

    /// <summary>
    /// notified by the event controller when 'Create' button is pressed
    /// </summary>
    public void OnCreateEgg()
    {
        if (m_LevelState.BuildingAllowed() == false || Time.timeScale == 0)
        {
            Debug.Log("building not allowed!");
            return;
        }

        m_EggScript.UnCrackEgg();
        m_ObjectBeingBuilt.m_Object = m_EggScript.gameObject;
        OnSetBuildMode(true);
        m_Grid.OnSetBuildMode(true);
        //turn off hud
        ShowRangeHUD(false, false);
    }

    /// <summary>
    /// Notified when the egg is placed by the user in the level.
    /// </summary>
    public void OnPlacedEgg()
    {
        CreateTowerMenu.enabled = true;
        CreateTowerMenu.CheckTowerPrices(Currency);

        m_LevelState.ChangeState(this, m_PlacedEggState);
        //make a circle around the clicked object
        CreateTowerMenu.CreateCircleGroup(m_EggScript.Transform.position);
        m_RTSCamera.CenterPointOnScreen(m_ObjectBeingBuilt.m_Object.transform.position);
    }

    /// <summary>
    /// Leaves build mode on the controller and the grid. When freeCell is true, the egg's cell
    /// becomes walkable and buildable again. The egg stays visible only if the current state is
    /// still the build or placed-egg state.
    /// </summary>
    public void OnCancelTowerBuilding(bool freeCell)
    {
        OnSetBuildMode(false);
        m_Grid.OnSetBuildMode(false);
        InGameUI.SetEggEnabled(true);
        if (freeCell)
        {
            m_Grid.OnSetCellWalkableAndBuildable(m_EggScript.Transform.localPosition, true, true);
        }

        if (!IsPlacingEgg && !HasPlacedEgg)
        {
            m_EggScript.Hide();
        }

        CreateTowerMenu.enabled = false;
        CreateTowerMenu.Hide();
    }

    /// <summary>
    /// On a failed price check the build is cancelled and the egg's cell is freed.
    /// </summary>
    public void OnCreateTower(Tower.TowerType type)
    {
        if (m_Currency >= GameDefines.GetTowerPrice(type))
        {
       	    StartCoroutine(HatchEgg(type));
        }
        else
        {
            OnDisplayTextMessage("NOT ENOUGH MONEY");
            OnCancelTowerBuilding(true);
        }
    }
    
    /// <summary>
    /// Reads the build position before OnSetBuildMode(false) runs. The price is charged at once,
    /// before the waits, so the tower appears later with its cost already paid.
    /// </summary>
    private IEnumerator HatchEgg(Tower.TowerType type)
    {

	    if( m_ObjectBeingBuilt.m_Object == null )
	    {
		    Debug.LogError( "m_ObjectBeingBuilt.m_Object == null" );
	    }

        Vector3 buildPosition = m_ObjectBeingBuilt.m_Object.transform.position;
        OnSetBuildMode(false);

        //notify paths that path modifications occured first because CheckForDirtyPathes updates 
        //range for scoring which means order of method calls changes potentially wrong moneyvalue for creeps
        PathManager.CheckForDirtyPathes(m_ObjectBeingBuilt.m_Object.transform.position, false);
        CheckCreepsForDirtyPathes(m_ObjectBeingBuilt.m_Object.transform.position, false);

        Currency -= GameDefines.GetTowerPrice(type); 

        //give audio feedback
        AceSound.PlayOneShot(SoundBank.Audio, Sounds.GetSound(SoundBank.Sounds.Egg_Hatch), true);
        m_EggScript.CrackEgg();
        // Both waits use scaled time, so pausing through the time scale also delays the hatch.
        yield return new WaitForSeconds(0.3f); 
        m_EggScript.ShowHatchEffect();
        // The second wait is half the hatch effect's minEnergy.
        yield return new WaitForSeconds(m_EggScript.m_HatchEffect.minEnergy * 0.5f);//time it takes before dragon is hatched

        InGameUI.SetEggEnabled(true);    
		Tower towerScript = EntityFactory.CreateTower( type, false, buildPosition, Quaternion.identity );
        // The new tower is turned 180 degrees about Y and parented to this controller.
        towerScript.Transform.forward = Utils.RotateVector(Utils.Axis.Y_Axis, 180, towerScript.transform.forward, true);
		towerScript.Transform.parent = transform;
        // If the player started another egg during the waits, the egg stays visible for that
        // build.
        if (!IsPlacingEgg && !HasPlacedEgg)
        {
            m_EggScript.Hide();
        }
        else
        {
            m_EggScript.Show();
        }

        CreateTowerMenu.enabled = false;
    }

    /// <summary>
    /// Notifies when the mouse hovers over the tower elements: Attack and SpecialAttack
    /// </summary>
    /// <param name="unit"><see cref="Tower"/> that has been hovered</param>
    private void OnShowSpecialAttackRange(Tower unit)
    {
        ShowAttackRangeHUD(unit, true);  
    }

    private void OnShowNormalAttackRange(Tower unit)
    {
        ShowAttackRangeHUD(unit, false);      
    }

    private void OnItemSelected(Item item)
    {
        ShowRangeHUD(false, false);
    }

    /// <summary>
    /// Shows the normal attack range, opens the tower menu with the current Currency for the
    /// upgrade check, and hides the animating score UI.
    /// </summary>
    public void OnShowTowerMenu(Tower unit)
    {
        OnShowNormalAttackRange(unit);

        TowerMenu.enabled = true;
        TowerMenu.SelectTower(unit, Currency);
        TowerMenu.CreateCircleGroup(unit.Transform.position);

        //need to hide the score elements that animate
        InGameUI.HideSelectionUI(true);
    }

    /// <summary>
    /// Hides the range HUD, the tower menu, the selected grid cell and the egg's grid, then
    /// restores the selection UI.
    /// </summary>
    private void OnHideTowerMenu()
    {
        ShowRangeHUD(false, false);
        TowerMenu.enabled = false;
        TowerMenu.Hide();
        m_Grid.HideCell();
        m_EggScript.ShowGrid(Vector3.zero, false);

        //restore UI, animating score elements, etc...
        InGameUI.HideSelectionUI(false);
    }

    /// <summary>
    /// With no active ability, this only returns to the normal state. Otherwise the cost is checked
    /// against Food, or waived in Tutorial, and the ability is spawned at its target plus its spawn
    /// offset. Every path ends back in the normal state.
    /// </summary>
    public void UseActiveAbility()
    {
        if(m_ActiveAbility == null)
        {
            m_LevelState.ChangeState(this, m_NormalState);
            return;
        }
        
        if (Food >= m_ActiveAbility.CostToUse || m_GameMode == GameMode.Tutorial)
        {
            InGameUI.SetSpecialAbilityCooldownTimer(m_ActiveAbility.m_CooldownTime);
            Food -= (m_GameMode == GameMode.Tutorial) ? 0 : m_ActiveAbility.CostToUse;
            Vector3 startPoint = m_ActiveAbility.TargetPosition + m_ActiveAbility.m_SpawnDistanceFromTarget;
                 
            m_ActiveAbility.ActivateAbility(gameObject, startPoint, Quaternion.identity);
        }
        else
        {
            OnDisplayTextMessage("NOT ENOUGH CRYSTALS");
        }
        m_LevelState.ChangeState(this, m_NormalState);        
    }

    public void OnExitUseAbilityState()
    {
        m_RTSCamera.AllowMovement(true); 
        ShowRangeHUD(false, false);
        InGameUI.SetEggEnabled(true);  
    }

    /// <summary>
    /// Does nothing if the use-ability state is already active. The cost comes from the factory,
    /// because no ability exists yet. The camera and the egg button are locked until
    /// OnExitUseAbilityState.
    /// </summary>
    private void OnEnterUseAbilityState(Ability.AbilityType type)
    {
        if (m_LevelState != m_UseAbilityState)
        {
			if (Food >= EntityFactory.GetAbilityCost(type) || m_GameMode == GameMode.Tutorial)
            {
	            OnHideTowerMenu();

				m_ActiveAbility = EntityFactory.CreateAbility(type, null, 1000f, true, 0, m_nActiveWaveID);

                m_LevelState.ChangeState(this, m_UseAbilityState);

                //disable camera move until state is ended
                m_RTSCamera.AllowMovement(false);
                InGameUI.SetEggEnabled(false);
            }
            else
            {
                OnDisplayTextMessage("NOT ENOUGH CRYSTALS");
            }
        }
    }

    /// <summary>
    /// Shows the grid at the tower, centres the camera on it and draws its normal attack range.
    /// </summary>
    private void OnSelectTower(Tower tower)
    {
        m_EggScript.ShowGrid(tower.transform.position, true);
        m_RTSCamera.CenterPointOnScreen(tower.transform.position);

        SetHUDRangeData(tower.Transform.localPosition, tower.AttackRange, tower.MinAttackRange, true, m_AttackRangeHUDTex);
    }

    private void OnUnSelectTower(Tower tower)
    {
        TowerMenu.CloseMenu();    
    }

    /// <summary>
    /// Unselects through the input handler first so unit and cell highlighting stay consistent,
    /// then resets the HUD and closes the tower menu.
    /// </summary>
    private void ClearSelection()
    {
        //keep the highlighting conventions, of both unit and grid cell, consistent
        m_InputHandler.UnSelectAll();
        //reset range HUD
        SetHUDRangeData(Vector3.zero, 1, 0, false, m_AttackRangeHUDTex);
        m_EggScript.ShowGrid(Vector3.zero, false);
        OnHideTowerMenu();
    }

    /// <summary>
    /// Upgrades the selected tower
    /// </summary>
    /// <param name="tower"><see cref="Tower"/> that will be upgraded</param>
    private void OnUpgradeTower(Tower tower)
    {
        //do upgrade logic
        if (Currency >= GameDefines.GetTowerUpgradePrice(tower.m_Type) && tower.Level < 2)
        {
            AceSound.PlayOneShot(SoundBank.Audio, Sounds.GetSound(SoundBank.Sounds.Reward_Upgrade), true);
            //play upgrade stuff
            ParticleEmitter ps = (ParticleEmitter) Instantiate(m_UpgradeEffect, tower.Transform.localPosition, tower.Transform.localRotation);                               
            Destroy(ps.gameObject, ps.maxEnergy);
                                
            Currency -= GameDefines.GetTowerUpgradePrice(tower.m_Type);

            tower.Upgrade();
	        NumTowerUpgrades++;
            Score+=200;
            OnUnSelectEntity();
        }
        else
        {
            OnDisplayTextMessage("NOT ENOUGH CRYSTALS");
        }
    }

    /// <summary>
    /// Sells the selected tower
    /// </summary>
    /// <param name="tower"><see cref="Tower"/> that will be sold</param>    
    private void OnSellTower(Tower tower)
    {
        m_Grid.OnSetCellWalkableAndBuildable(tower.Transform.localPosition, true, true);
        OnUnSelectEntity();
        AceSound.PlayOneShot(SoundBank.Audio, Sounds.GetSound(SoundBank.Sounds.Reward_Sell), true);
        tower.ReleaseProjectiles();
        if (m_GameMode == GameMode.Crossing_Creeps)
            Currency += GameDefines.GetTowerPrice(tower.m_Type);
        else
            Currency += tower.MoneyValue;

        //notify paths of director
        PathManager.SetWalkingPathsDirty(true);
        //notify relevant creep paths of dirty state
        CheckCreepsForDirtyPathes(Vector3.zero, true);

        EntityFactory.DestroyObject(tower.gameObject, 0);
    }

	/// <summary>
	/// Recalculates the pathing for all the creeps between the waypoints, changing of the walkablity of the grid etc.
	/// </summary>
	public void RecalculatePathing()
	{		   
		//notify paths of directory
		PathManager.SetWalkingPathsDirty(true);
		PathManager.SetFlyingPathsDirty(true);

		//notify relevant creep paths of dirty state
        PathManager.CheckForDirtyPathes(true);
        CheckCreepsForDirtyPathes(Vector3.zero, true);
	}


    private void OnUnSelectEntity()
    {
        if (m_SelectedObject != null)
        {
            m_SelectedObject.UnSelect();
            m_SelectedObject = null;
        }
    }

    public void OnDisplayTextMessage(string text)
    {
        InGameUI.DisplayMessage(text, false);
    }

    public void OnDisplayTextMessage(string text, bool clearQueue)
    {
        InGameUI.DisplayMessage(text, clearQueue);
    }

    /// <summary>
    /// Moves to the next wave and adds its creep count to whatever is still active, then spawns it.
    /// The level counts as complete only when nothing is active, every wave has spawned and this is
    /// not the tutorial, and it finishes after a 3-second wait.
    /// </summary>
    private void OnCreepWaveFinished(bool bWaveDestroyed)
    {
        m_nActiveWaveID++;
        
        
        InGameUI.SetWaveDisplay(m_nActiveWaveID + 1, m_WaveManager.NumWaves);        
        InGameUI.SetGameplayValues(m_Currency, m_Food, m_Score);
        m_ActiveCreepWaves.Clear();

        NumActiveCreeps += m_WaveManager.GetNumCreepsInWave(m_nActiveWaveID);
        m_WaveManager.SpawnNextWave();

        //if no more creeps then notification we're done
        if (NumActiveCreeps == 0 && m_WaveManager.AllWavesSpawned && (!Persistent.IsTutorial))
        {
            StartCoroutine(OnLevelCompleteWait(3));//wait before telling user the bad/good news.
        }   
    }

    private void CheckLevelCompletionAchievements()
    {
    }

    //restore player crystal amount if they internet cord is lost during level play
    public void ResetToOriginalCrystalAmount()
    {
        if (m_StoredOriginalAmount)
        {
            SavedGameData.PlayerSavedGameData.NumCrystals = m_OriginalCrystalAmount;
        }
    }

    /// <summary>
    /// Resets the time scale and reports kills before scoring. The next-level button is hidden
    /// after a loss, on community levels, or when the level cache has no level at the next id.
    /// </summary>
    private void LevelFinished(bool won)
    {
        Time.timeScale = 1.0f;//reset time incase it was paused by level complete screen

        m_GameService.IncreaseNumCreepsKilled(m_NumCreepsKilled);

        ResultsMenu.HideStars(!won);    

        m_ScoreCalculator.CalculateScore(EntityFactory.Towers, PathManager, m_CollectibleCache.NumStarsEarned, Lives, Persistent);
     
        if (won == false || Persistent.IsCommunityLevel || !Persistent.IsCommunityLevel && m_LevelCache.GetLevel(Persistent.CurrentLevelId + 1) == null)
        {
            ResultsMenu.NextLevel.Hide(true);
        }
    }

    /// <summary>
    /// Scores the level first, then switches to the results state.
    /// </summary>
    private void OnLevelComplete()
    {
        LevelFinished(true);

        m_LevelState.ChangeState(this, m_ShowResultsState);

        CheckLevelCompletionAchievements();
    }
    
    private IEnumerator OnLevelCompleteWait(float time)
    {
        //let  animations play
        yield return new WaitForSeconds(time);
        OnLevelComplete();
    }

    /// <summary>
    /// Switches to results, clears queued messages, then scores the level as a loss.
    /// </summary>
    private void OnGameOver()
    {
        m_LevelState.ChangeState(this, m_ShowResultsState);
        //hide any textmessages
        OnDisplayTextMessage("", true);
        LevelFinished(false); 
    }

    private void RestartLevel()
    {
        Utils.ReLoadLevel();
    }

    private void ToggleMusic()
    {
        AceSound.ToggleMusic(audio);
    }

    private void ToggleSfx()
    {
        AceSound.ToggleSfx();
    }

    /// <summary>
    /// Pauses whole game to stop all creeps from moving, shooting, etc...
    /// </summary>
    /// <param name="bPause">Whether or not to pause the whole level</param>
    public void AcePauseGame(bool bPause)
    {
        AceLevelController.IsPaused = bPause;
        m_RTSCamera.AllowMovement(!bPause);
	    EntityFactory.SetPauseAllAnimations(bPause);
        Debug.Log("AcePauseGame: " + bPause);
    }

    /// <summary>
    /// Uses a flag separate from IsPaused, so clearing one pause does not clear the other.
    /// </summary>
    public void SpecialPause(bool bPause)
    {
        AceLevelController.IsSpecialPaused = bPause;
        m_RTSCamera.AllowMovement(!bPause);
        EntityFactory.SetPauseAllAnimations(bPause);
    }

    /// <summary>
    /// Pauses the level
    /// </summary>
    /// <param name="bPause">whether or not to pause the level</param>
    public void OnPauseGame(bool bPause)
    {
        AceLevelController.IsPaused = bPause;
        m_RTSCamera.AllowMovement(!bPause);
        Time.timeScale = (AceLevelController.IsPaused ? 0 : 1);
    }

    /// <summary>
    /// A scale of 0 counts as paused. Any other value, such as 2 for double speed, clears the pause
    /// and frees the camera.
    /// </summary>
    public void OnSetTimeScale(float fTimeScale)
    {
        AceLevelController.IsPaused = (fTimeScale == 0);
        m_RTSCamera.AllowMovement(!AceLevelController.IsPaused);
        Time.timeScale = fTimeScale;
    }

    /// <summary>
    /// Goes through the Lives setter, so the loss can trigger game over.
    /// </summary>
    void OnLostLife(int nAmount)
    {
        Lives -= nAmount;
    }
   
    public enum LevelRanking{None=0, Bronze=1, Silver=2, Gold=3}
    //Display a rating number for whether or not the player won badly or well, for reviews and leaderboards
    public static LevelRanking GetLevelRanking(int livesRemaining, int startingLives)
    { 
        LevelRanking levelRank = LevelRanking.None;
        if (livesRemaining == startingLives)
        {
            levelRank = LevelRanking.Gold;
        }
        else if ((float)livesRemaining / startingLives >= 0.7f)
        {
            levelRank = LevelRanking.Silver;
        }
        else if (livesRemaining > 0)
        {
            levelRank = LevelRanking.Bronze;
        }
        else
        {
            levelRank =  LevelRanking.None;
        }
        return levelRank;
    }

    /// <summary>
    /// Sends the rating for the current level, then marks the metadata as rated and saves the
    /// player data.
    /// </summary>
    void RateLevel(RateLevelMenu.RatingData ratingData)
    {
        m_LevelRater.RateLevel(PersistentData.Get().CurrentLevelId, ratingData.m_Rating, ratingData.m_Difficulty);
        MetaData.HasBeenRated = true;
        Persistent.SetMetaData(MetaData);
        Persistent.SavePlayerData();
    }

    /// <summary>
    /// The results menu comes back only when the rating menu reports it is hidden.
    /// </summary>
    void RatingMenuHidden(bool hidden)
    {
        if (hidden)
        {
            ResultsMenu.Show();
        }
    }

    /// <summary>
    /// Checks if the creeps have a dirty path and if so, reconstructs it
    /// </summary>
    /// <param name="modifiedPosition">position that was modified</param>
    private void CheckCreepsForDirtyPathes(Vector3 modifiedPosition, bool forcePathReconstruction)
    {
        for (int i = 0; i < EntityFactory.Creeps.Count; i++)
        {
            if (EntityFactory.Creeps[i].IsFlyer == false && EntityFactory.Creeps[i].IsDead == false)
            {
                if (forcePathReconstruction || EntityFactory.Creeps[i].WPNavigator.ContainsWayPoint(modifiedPosition))
                {
                    EntityFactory.Creeps[i].WPNavigator.IsDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Only works if you reference the <see cref="LevelController"/> 
    /// </summary>
    private void ShowAttackRangeHUD(Tower unit, bool bSpecialAttackRange)
    {
        //recalc hud based on this unit's attack range
        SetHUDRangeData(unit.Transform.localPosition, bSpecialAttackRange ? unit.SpecialAttackRange : unit.AttackRange, unit.MinAttackRange, true,
            bSpecialAttackRange ? m_SpecialAttackRangeHUDTex : m_AttackRangeHUDTex);      
    }

    /// <summary>
    /// Returns true only on the frame the left button goes down over something on the GUI layer,
    /// seen by the ortho camera, or the GUI3D layer, seen by the 3D GUI camera.
    /// </summary>
    public bool PressedUI()
    {
        if(AceInput.GetMouseButtonDown(AceInput.MouseButtons.Mouse_Left))
        {
            Ray uiRay = m_OrthoCamera.ScreenPointToRay(AceInput.GetMousePosition(false));
            Ray gui3dRay = m_Gui3dCamera.ScreenPointToRay(AceInput.GetMousePosition(false));

            return Physics.Raycast(uiRay, Mathf.Infinity, Utils.NameToShiftedLayer("GUI")) || Physics.Raycast(gui3dRay, Mathf.Infinity, Utils.NameToShiftedLayer("GUI3D"));
        }
        return false;
    }

    /// <summary>
    /// Highlights selectable entitites when mouse hovers over them and selects them if user clicks.
    /// </summary>
    /// <param name="nLayerMasks">Masks that contain allowable selections the user can select/deselect</param>
    public AceSelectableEntity SelectGameEntity(int nLayerMasks)
    {
        GameEntity iGameEntity = null;
        AceSelectableEntity selected = null;
        // Selection is blocked while options are open, while time is stopped, or in any state
        // other than normal.
        if (InGameUI.IsShowingOptions || Time.timeScale == 0 || m_LevelState != m_NormalState) //when paused, completed, in options, etc...can't select anything
        {
            return null;            
        }

     	//pressing UI? cancel selection operations
        if(PressedUI())
        {            
            // A click on the UI keeps the current selection unchanged.
            return m_SelectedObject;
        }

        //do the raycasting
        Ray ray = Camera.main.ScreenPointToRay(AceInput.GetMousePosition(false) );
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, nLayerMasks))
        {
            
            if (hit.transform.gameObject != null)
            {
                iGameEntity = (GameEntity) hit.transform.gameObject.GetComponent(typeof(GameEntity));
                if (iGameEntity != null)
                {
                    if (iGameEntity is AceSelectableEntity)
                    {
                        selected = (AceSelectableEntity)iGameEntity;
                        // Clicking an entity that is already selected does nothing more. A new
                        // selection unselects the old one, selects the new one, shows its grid and
                        // centres the camera on it.
                        if (selected != m_SelectedObject)
                        {
	                        if (m_SelectedObject != null)
	                        {
								//unselect previous entity
								m_SelectedObject.UnSelect();
	                        }
	                        m_SelectedObject = selected;
                            m_SelectedObject.Select(ray, hit);
                            m_EggScript.ShowGrid(hit.transform.position, true);
                            m_RTSCamera.CenterPointOnScreen(hit.transform.position);
                        }
                    }
                    if (iGameEntity is GameUnit)
                    {
                        GameUnit gameUnit = (GameUnit)iGameEntity;
                        if (selected != null && selected != m_SelectedObject)
                        {
	                        SetHUDRangeData(gameUnit.Transform.localPosition, gameUnit.AttackRange, gameUnit.MinAttackRange, true, m_AttackRangeHUDTex);
                            m_EggScript.ShowGrid(hit.transform.position, true);
                            m_RTSCamera.CenterPointOnScreen(gameUnit.Transform.position);
                        }                       
                    }
                }
                else
                {
                    Debug.Log("Selected object isn't a game entity!");
                }
            }     
        }
        else
        {
            // When the ray hits nothing, the current entity is unselected, the tower menu is
            // closed, and the range HUD and grid are hidden.
            if (m_SelectedObject != null)
            {
                m_SelectedObject.UnSelect();
                //IF THE CAMERA CENTERS ON THE TOWER THIS WILL NEED TO HAPPEN BECAUSE OTHERWISE THE CAMERA FOLLOWS THE TOWER
                TowerMenu.CloseMenu();    
            }

            //reset range HUD
            SetHUDRangeData(Vector3.zero, 1, 0, false, m_AttackRangeHUDTex);
            m_EggScript.ShowGrid(Vector3.zero, false);
        }  
        return selected;
    }

     /// <summary>
     /// greenHud picks the normal attack texture; otherwise the special attack texture is used.
     /// </summary>
     public void ShowHUDTargeting(Vector3 position, float fRange, float fMinAttackRange, bool greenHud)
     {
         SetHUDRangeData(position, fRange, fMinAttackRange, true, greenHud ? m_AttackRangeHUDTex : m_SpecialAttackRangeHUDTex);
     }

     public void HideHUDTargeting()
     {
        ShowRangeHUD(false, false);
     }

     /// <summary>
     /// The range HUD scale is the original scale times twice the range. For example, a range of 3
     /// with an original scale of 1 gives 6. The min-range HUD is shown only when fMinRange is
     /// above 0. The texture is assigned only when it differs from the current one.
     /// </summary>
     private void SetHUDRangeData(Vector3 position, float fRange, float fMinRange, bool bActivate, Texture tex)
     {
         ShowRangeHUD(bActivate, fMinRange > 0);
         m_RangeHUD.transform.localScale = m_OriginalRangeHUDScale * fRange * 2;
         m_RangeHUD.transform.localPosition = position;

         m_MinRangeHUD.transform.localScale = m_OriginalMinRangeHUDScale * fMinRange * 2;
         m_MinRangeHUD.transform.localPosition = position;

         if(m_RangeHUD.renderer.material.mainTexture != tex)
         {
             m_RangeHUD.renderer.material.mainTexture = tex;
         }
     }

     /// <summary>
     /// Toggles each HUD object directly, so both must exist and Start must have instantiated them.
     /// </summary>
     public void ShowRangeHUD(bool showMaxRange, bool showMinRange)
     {
         m_RangeHUD.SetActive(showMaxRange);
         m_MinRangeHUD.SetActive(showMinRange);
     }

    /// <summary>
    /// Synchronous creation of a tower, skipping the egg creation, at specific position and rotation
    /// </summary>
    /// <param name="type">Type of tower that will be created</param>
    /// <param name="position">Position of the created tower</param>
    /// <param name="rotation">Rotation of the created tower</param>
    /// <returns>Created tower</returns>
    public Tower CreateTower(Tower.TowerType type, Vector3 position, Quaternion rotation)
    {
        Tower tower = GameObject.FindObjectOfType<GameEntityFactory>().CreateTower(type, false, position, Quaternion.identity);
        tower.Transform.rotation = rotation;
        tower.Transform.parent = transform;
        GridCell cell = m_Grid.GetCellDataFromPos(position);
        if (cell != null)
        {
            cell.IsBuildable = cell.IsWalkable = false;
        }
        else
        {
            Debug.LogError("You're not creating a tower on the grid");
        }
        return tower;
    }

    /// <summary>
    /// Clears the normal pause and sets the special pause. SpecialPause locks the camera, so
    /// movement is allowed again afterwards.
    /// </summary>
    public void StartLimitedMoney()
    {
        AcePauseGame(false);
        SpecialPause(true);
        m_RTSCamera.AllowMovement(true);
    }
}
