// The host's part: the Main scene (playing a level) as its scene file would hold it, made from the project's
// classes: the AceLevelController with its menus, grid, cameras, paths, waves and helpers, the sound bank,
// the entity factory with its prefabs (a dragon of each tower type, a creep of each creep type, egg,
// projectiles, abilities, health bar, pop-up text), store, play service, ads, analytics and the tutorial.
// Art is blank. The level played is the one PersistentData names, else the first shipped level.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MainScene
{
    const int GuiLayer = 8;
    const int Gui3dLayer = 9;
    const int TerrainLayer = 10;
    const int CreepLayer = 11;
    const int TowerLayer = 12;

    /// <summary>Cells of the terrain along x (columns) and z (rows).</summary>
    public const int GridSize = 20;

    static GameObject s_Controller;

    public static void Build()
    {
        PersistentData persistent = PersistentData.Get();
        if (persistent.LevelToLoad == null && string.IsNullOrEmpty(persistent.LevelToLoadPath))
        {
            TextAsset first = Resources.Load("Levels/Level_0", typeof(TextAsset)) as TextAsset;
            if (first != null) persistent.SetLevelToLoad(first, 0);
        }

        s_Controller = SceneKit.Obj("Level Controller");
        AceLevelController level = s_Controller.AddComponent<AceLevelController>();
        s_Controller.AddComponent<AudioSource>();

        Camera mainCamera = BuildCameras(level);
        AceGrid grid = BuildGrid(level);
        BuildLevelHelpers(level, grid, mainCamera);
        BuildMenus(level);
        BuildSoundBank();
        BuildFactory(level);
        BuildServices();
        if (persistent.IsTutorial) BuildTutorial(level);

        SceneKit.Activate();
    }

    // Objects ------------------------------------------------------------------------------------

    static GameObject Child(GameObject parent, string name)
    {
        return SceneKit.Obj(name, parent.transform);
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = SceneKit.Obj(name, parent.transform);
        go.transform.localPosition = localPosition;
        return go;
    }

    static Material Mat(string name)
    {
        return new Material(Shader.Find(name));
    }

    static T Renderered<T>(GameObject go) where T : Renderer
    {
        T r = go.AddComponent<T>();
        r.sharedMaterial = Mat(go.name);
        return r;
    }

    static GameObject Effect(string name)
    {
        GameObject go = SceneKit.Prefab(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    static T EffectOf<T>(string name) where T : Component
    {
        GameObject go = SceneKit.Prefab(name);
        return go.AddComponent<T>();
    }

    static Texture Tex(string name)
    {
        Texture t = new Texture2D(64, 64);
        t.name = name;
        return t;
    }

    // Cameras ------------------------------------------------------------------------------------

    static Camera BuildCameras(AceLevelController level)
    {
        // the RTS camera looks down at the middle of the grid
        GameObject main = SceneKit.Obj("Main Camera");
        main.tag = "MainCamera";
        main.transform.position = new Vector3(GridSize * 0.5f, 14.0f, GridSize * 0.5f - 8.0f);
        main.transform.rotation = Quaternion.Euler(60.0f, 0.0f, 0.0f);
        Camera camera = main.AddComponent<Camera>();
        Rigidbody body = main.AddComponent<Rigidbody>();
        body.isKinematic = true;
        AceRTSCamera rts = main.AddComponent<AceRTSCamera>();
        rts.m_fScrollArea = 0.0f;
        level.m_RTSCamera = rts;

        // the UI cameras look at the UI, far away from the level
        GameObject ortho = SceneKit.Obj("GUI Camera");
        ortho.layer = GuiLayer;
        ortho.transform.position = new Vector3(0.0f, -1000.0f, -10.0f);
        Camera orthoCamera = ortho.AddComponent<Camera>();
        orthoCamera.orthographic = true;
        orthoCamera.orthographicSize = 1.0f;
        orthoCamera.cullingMask = 1 << GuiLayer;
        level.m_OrthoCamera = orthoCamera;

        GameObject gui3d = SceneKit.Obj("GUI3D Camera");
        gui3d.layer = Gui3dLayer;
        gui3d.transform.position = new Vector3(0.0f, -2000.0f, -10.0f);
        Camera gui3dCamera = gui3d.AddComponent<Camera>();
        gui3dCamera.cullingMask = 1 << Gui3dLayer;
        level.m_Gui3dCamera = gui3dCamera;
        return camera;
    }

    // Grid ---------------------------------------------------------------------------------------

    static AceGrid BuildGrid(AceLevelController level)
    {
        GameObject gridObject = SceneKit.Obj("Grid");
        GameObject terrain = Child(gridObject, "Terrain", new Vector3(GridSize * 0.5f, 0.0f, GridSize * 0.5f));
        terrain.tag = "Terrain";
        terrain.layer = TerrainLayer;
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.size = new Vector3(GridSize, 0.0f, GridSize);

        GameObject cellPlane = SceneKit.Prefab("Cell Plane");
        Renderered<MeshRenderer>(cellPlane);

        AceGrid grid = gridObject.AddComponent<AceGrid>();
        grid.m_Terrain = terrain;
        grid.m_CellPlane = cellPlane;
        grid.m_BuildableCellTex = Tex("cell_buildable");
        grid.m_NotBuildableCellTex = Tex("cell_not_buildable");
        level.m_Grid = grid;
        return grid;
    }

    // The level's helpers ------------------------------------------------------------------------

    static void BuildLevelHelpers(AceLevelController level, AceGrid grid, Camera mainCamera)
    {
        GameObject helpers = SceneKit.Obj("Level");

        GameObject construction = Child(helpers, "Level Construction Data");
        LevelConstructionData constructionData = construction.AddComponent<LevelConstructionData>();
        FillConstructionData(constructionData);

        GameObject water = Child(helpers, "Water");
        Renderered<MeshRenderer>(water);

        Level_IO levelIO = Child(helpers, "Level IO").AddComponent<Level_IO>();
        levelIO.m_ConstructionData = constructionData;
        levelIO.m_Grid = grid;
        levelIO.m_Camera3d = mainCamera;
        levelIO.m_Water = water.AddComponent<Water>();
        level.m_LevelIO = levelIO;

        level.m_LevelRater = Child(helpers, "Level Rater").AddComponent<LevelRater>();
        level.m_LevelCache = Child(helpers, "Level Cache").AddComponent<LevelCache>();
        level.m_WaveManager = Child(helpers, "Wave Manager").AddComponent<WaveManager>();

        AceAStarPathFinder pathFinder = Child(helpers, "Path Finder").AddComponent<AceAStarPathFinder>();
        pathFinder.m_Grid = grid;
        level.m_PathFinder = pathFinder;

        level.m_ScoreCalculator = Child(helpers, "Score Calculator").AddComponent<ScoreCalculator>();
        level.m_CollectibleCache = Child(helpers, "Collectible Cache").AddComponent<CollectibleCache>();

        WeatherController weather = Child(helpers, "Weather").AddComponent<WeatherController>();
        for (int i = 1; i < weather.m_WeatherEffects.Length; i++)
        {
            GameObject effect = Child(weather.gameObject, ((WeatherController.WeatherType)i).ToString());
            effect.AddComponent<ParticleSystem>();
            effect.SetActive(false);
            weather.m_WeatherEffects[i] = effect;
        }
        level.m_WeatherController = weather;

        AcePathManager pathManager = Child(helpers, "Path Manager").AddComponent<AcePathManager>();
        pathManager.m_ShowPaths = true;
        level.m_PathManager = pathManager;

        level.m_BattleArea = Child(helpers, "Battle Area");

        // the range HUDs and the upgrade effect are prefabs that the controller copies
        GameObject rangeHud = SceneKit.Prefab("Range HUD");
        Renderered<MeshRenderer>(rangeHud);
        GameObject minRangeHud = SceneKit.Prefab("Min Range HUD");
        Renderered<MeshRenderer>(minRangeHud);
        level.m_RangeHUD = rangeHud;
        level.m_MinRangeHUD = minRangeHud;
        level.m_AttackRangeHUDTex = Tex("range_attack");
        level.m_SpecialAttackRangeHUDTex = Tex("range_special");
        level.m_UpgradeEffect = EffectOf<ParticleEmitter>("Upgrade Effect");

        InputHandler input = s_Controller.AddComponent<InputHandler>();
        input.m_SelectionLayers = 1 << TowerLayer;
    }

    // Menus --------------------------------------------------------------------------------------

    static void BuildMenus(AceLevelController level)
    {
        GameObject ui = SceneKit.Obj("UI Root");
        ui.transform.position = new Vector3(0.0f, -1000.0f, 0.0f);

        CreateTowerMenu createTower = SceneKit.Menu<CreateTowerMenu>("CreateTowerMenu", null, true);
        createTower.m_OrthoCamera = level.m_OrthoCamera;
        TowerMenu towerMenu = SceneKit.Menu<TowerMenu>("TowerMenu", null, true);
        towerMenu.m_OrthoCamera = level.m_OrthoCamera;
        // the circle menus' buttons open around the egg or the dragon only
        foreach (MenuItemButton button in createTower.m_Buttons) button.m_bShowByDefault = false;
        foreach (MenuItemButton button in towerMenu.m_Buttons) button.m_bShowByDefault = false;

        InGameUIMenu inGame = SceneKit.Menu<InGameUIMenu>("InGameUI", null, false);
        ResultsMenu results = SceneKit.Menu<ResultsMenu>("ResultsMenu", null, false);
        BattleMenu battle = SceneKit.Menu<BattleMenu>("BattleMenu", null, false);
        RateLevelMenu rate = SceneKit.Menu<RateLevelMenu>("RateLevelMenu", null, false);
        InGameBoostMenu boost = SceneKit.Menu<InGameBoostMenu>("BoostMenu", null, false);
        StartGameMenu startGame = SceneKit.Menu<StartGameMenu>("StartGameMenu", null, false);

        level.m_Menus = new AceMenu[] { createTower, towerMenu, inGame, results, battle, rate, boost, startGame };
        foreach (AceMenu menu in level.m_Menus) menu.transform.position = ui.transform.position;

        PauseMenu pause = SceneKit.Menu<PauseMenu>("PauseMenu", null, false);
        OptionsMenu options = SceneKit.Menu<OptionsMenu>("OptionsMenu", null, false);
        SceneKit.Menu<GameOverMenu>("GameOverMenu", null, false);
        PlayTestMenu playTest = SceneKit.Menu<PlayTestMenu>("PlayTestMenu", null, false);
        YesNoMenu yesNo = SceneKit.Menu<YesNoMenu>("YesNoMenu", null, false);
        yesNo.m_TextItems = new AceMenuItemText[] { SceneKit.Add<AceMenuItemText>(Child(yesNo.gameObject, "Text")) };
        foreach (AceMenu menu in new AceMenu[] { pause, options, playTest, yesNo }) menu.transform.position = ui.transform.position;

        // the menus that aren't the controller's send their requests to it too
        pause.m_World = s_Controller;
        options.m_World = s_Controller;
        playTest.m_World = s_Controller;
        pause.m_InGameMenu = inGame;
        pause.m_OptionsMenu = options;
        pause.m_StartGameMenu = startGame;
        options.m_PauseMenu = pause;
        options.m_LevelMusic = s_Controller.GetComponent<AudioSource>();

        BuildInGameUI(level, inGame, pause, playTest);
        BuildBattleMenu(battle);
        BuildResultsMenu(level, results);
        BuildRateLevelMenu(rate);

        // the controller's selection ignores presses on the level's UI
        s_Controller.GetComponent<InputHandler>().m_InGameUI = inGame;

        BuildTutorialDisplayer(level, ui, battle);
    }

    /// <summary>A toggle as NGUI's checkbox holds it: a click on its checkbox toggles it and sends the
    /// handler's message to the menu.</summary>
    static void WireToggle(ToggleButton toggle, GameObject receiver, string handler)
    {
        toggle.m_ToggleButton.gameObject.AddComponent<BoxCollider>();
        toggle.m_ToggleButton.eventReceiver = receiver;
        toggle.m_ToggleButton.functionName = handler;
    }

    static void BuildInGameUI(AceLevelController level, InGameUIMenu inGame, PauseMenu pause, PlayTestMenu playTest)
    {
        GameObject go = inGame.gameObject;
        inGame.m_PauseMenu = pause;
        inGame.m_PlayTestMenu = playTest;
        inGame.m_OrthoCamera = level.m_OrthoCamera;
        inGame.m_VideoUtils = go.AddComponent<AceVideoUtils>();
        inGame.m_RecordingGroup = Child(go, "Recording");
        inGame.m_PortalSpriteNames = new string[] { "portal_start_purple", "portal_start_orange", "portal_start_green" };

        WireToggle(inGame.m_Toggles[0], go, "FFButtonPressed");
        WireToggle(inGame.m_Toggles[1], go, "PauseButtonPressed");
        WireToggle(inGame.m_Toggles[2], go, string.Empty);
        WireToggle(inGame.m_Toggles[3], go, string.Empty);

        inGame.m_AbilityTimers = new AceMenuItemFilledSprite[3];
        for (int i = 0; i < inGame.m_AbilityTimers.Length; i++)
        {
            GameObject timer = Child(go, "AbilityTimer" + i);
            inGame.m_AbilityTimers[i] = SceneKit.Add<AceMenuItemFilledSprite>(timer);
            GameObject slotObject = Child(timer, "Slot");
            slotObject.AddComponent<BoxCollider>();
            UIButtonMessage message = slotObject.AddComponent<UIButtonMessage>();
            message.target = go;
            message.functionName = "AbilityButtonPressed";
            AbilitySlot slot = slotObject.AddComponent<AbilitySlot>();
            slot.m_SlotId = i;
            slot.m_IsUnlocked = true;
        }

        inGame.m_StarsCollected = new ToggleButton[GameDefines.NumStarsPerLevel];
        for (int i = 0; i < inGame.m_StarsCollected.Length; i++)
        {
            inGame.m_StarsCollected[i] = SceneKit.Add<ToggleButton>(Child(go, "Star" + i));
            inGame.m_StarsCollected[i].m_ToggleButton.gameObject.AddComponent<BoxCollider>();
        }

        GameObject foodReward = SceneKit.Prefab("Food Reward");
        SceneKit.Add<AceMenuItemSprite>(foodReward);
        inGame.m_FoodReward = foodReward.AddComponent<FoodReward>();
    }

    /// <summary>The battle menu: a slot area for each slot, and an item to drag for each dragon and ability
    /// (a toggle with the item's slot under it), locked until unlocked.</summary>
    static void BuildBattleMenu(BattleMenu battle)
    {
        GameObject go = battle.gameObject;
        List<DragonSlot> dragonSlots = new List<DragonSlot>();
        for (int i = 0; i < 5; i++)
        {
            dragonSlots.Add(SlotArea<DragonSlot>(go, "DragonSlot" + i, new Vector3(-2.0f + i, 1.0f, 0.0f), i));
        }
        List<AbilitySlot> abilitySlots = new List<AbilitySlot>();
        for (int i = 0; i < 3; i++)
        {
            abilitySlots.Add(SlotArea<AbilitySlot>(go, "AbilitySlot" + i, new Vector3(-1.0f + i, 0.0f, 0.0f), i));
        }
        battle.m_DragonSlots = dragonSlots.ToArray();
        battle.m_AbilitySlots = abilitySlots.ToArray();

        battle.m_DragonItems = new DragDropItem[(int)Tower.TowerType.NUM_TOWER_TYPES];
        for (int i = 0; i < battle.m_DragonItems.Length; i++)
        {
            Tower.TowerType type = (Tower.TowerType)i;
            GameObject item = Child(go, "Dragon_" + type, new Vector3(-4.0f + i, -1.0f, 0.0f));
            item.AddComponent<LockedItemUI_Dragon>().m_Type = type;
            battle.m_DragonItems[i] = DragItem(item, i);
        }

        battle.m_AbilityItems = new DragDropItem[(int)Ability.AbilityType.NUM_ABILITY_TYPES];
        for (int i = 0; i < battle.m_AbilityItems.Length; i++)
        {
            Ability.AbilityType type = (Ability.AbilityType)i;
            GameObject item = Child(go, "Ability_" + type, new Vector3(-3.0f + i, -2.0f, 0.0f));
            item.AddComponent<LockedItemUI_Ability>().m_Type = type;
            battle.m_AbilityItems[i] = DragItem(item, i);
        }
    }

    static T SlotArea<T>(GameObject menu, string name, Vector3 position, int id) where T : Slot
    {
        GameObject area = Child(menu, name, position);
        area.layer = GuiLayer;
        BoxCollider box = area.AddComponent<BoxCollider>();
        box.size = new Vector3(0.8f, 0.8f, 0.1f);
        ToggleButton toggle = SceneKit.Add<ToggleButton>(area);
        toggle.m_ToggleButton.gameObject.AddComponent<BoxCollider>();
        T slot = area.AddComponent<T>();
        slot.m_SlotId = id;
        SlotDropArea drop = area.AddComponent<SlotDropArea>();
        drop.m_ToggleButton = toggle;
        drop.m_Slot = slot;
        return slot;
    }

    static DragDropItem DragItem(GameObject item, int value)
    {
        item.layer = GuiLayer;
        BoxCollider box = item.AddComponent<BoxCollider>();
        box.size = new Vector3(0.8f, 0.8f, 0.1f);
        item.GetComponent<LockedItemUI>().m_UnlockedCollider = box;
        GameObject toggleObject = Child(item, item.name);
        toggleObject.layer = GuiLayer;
        ToggleButton toggle = SceneKit.Add<ToggleButton>(toggleObject);
        toggleObject.AddComponent<BoxCollider>().size = box.size;
        toggle.m_ToggleButton.gameObject.AddComponent<BoxCollider>();
        Slot slot = item.GetComponent<LockedItemUI_Dragon>() != null ? (Slot)toggleObject.AddComponent<DragonSlot>() : toggleObject.AddComponent<AbilitySlot>();
        slot.SetSlotValue(value);
        return item.AddComponent<DragDropItem>();
    }

    static void BuildResultsMenu(AceLevelController level, ResultsMenu results)
    {
        GameObject go = results.gameObject;
        results.m_LevelCache = level.m_LevelCache;
        results.m_VideoUtils = go.AddComponent<AceVideoUtils>();
        results.m_Stars = new ToggleButton[GameDefines.NumStarsPerLevel];
        for (int i = 0; i < results.m_Stars.Length; i++)
        {
            results.m_Stars[i] = SceneKit.Add<ToggleButton>(Child(go, "Star" + i));
            results.m_Stars[i].m_ToggleButton.gameObject.AddComponent<BoxCollider>();
        }
        GameObject template = SceneKit.Prefab("Score Stats");
        ScoreStatsUI stats = template.AddComponent<ScoreStatsUI>();
        stats.m_Description = SceneKit.Add<AceMenuItemText>(Child(template, "Description"));
        stats.m_Value = SceneKit.Add<AceMenuItemText>(Child(template, "Value"));
        results.m_ScoreTemplate = stats;
    }

    static void BuildRateLevelMenu(RateLevelMenu rate)
    {
        rate.m_Ratings = Stars(rate.gameObject, "Rating", 5);
        rate.m_Difficulties = Stars(rate.gameObject, "Difficulty", 5);
    }

    static ToggleButton[] Stars(GameObject menu, string name, int count)
    {
        ToggleButton[] toggles = new ToggleButton[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Child(menu, name + (i + 1));
            toggles[i] = SceneKit.Add<ToggleButton>(go);
            toggles[i].m_ToggleButton.gameObject.AddComponent<BoxCollider>();
            go.AddComponent<ListItem>().Id = i + 1;
        }
        return toggles;
    }

    /// <summary>The tutorial pop-ups of the level: one page for each tutorial, whose OK reads it.</summary>
    static void BuildTutorialDisplayer(AceLevelController level, GameObject ui, BattleMenu battle)
    {
        TutorialMenu menu = SceneKit.Menu<TutorialMenu>("TutorialMenu", null, false);
        Array types = Enum.GetValues(typeof(TutorialDisplayer.TutorialType));
        menu.m_Tutorials = new GameObject[types.Length];
        foreach (TutorialDisplayer.TutorialType type in types)
        {
            GameObject page = Child(menu.gameObject, type.ToString());
            TutorialUI tutorial = page.AddComponent<TutorialUI>();
            tutorial.m_Type = type;
            tutorial.m_Listener = menu.gameObject;
            Child(page, "Text").AddComponent<UILabel>().text = type.ToString();
            page.SetActive(false);
            menu.m_Tutorials[(int)type] = page;
        }

        TutorialDisplayer displayer = Child(ui, "Tutorial Displayer").AddComponent<TutorialDisplayer>();
        displayer.m_Menu = menu;
        level.m_Tutorial = displayer;
        battle.m_Tutorial = displayer;
    }

    // Sound --------------------------------------------------------------------------------------

    static void BuildSoundBank()
    {
        GameObject go = SceneKit.Obj("Sound Bank");
        go.tag = "Sound Bank";
        go.AddComponent<AudioSource>();
        SoundBank bank = go.AddComponent<SoundBank>();
        for (int i = 1; i < bank.m_Sounds.Length; i++)
        {
            bank.m_Sounds[i] = Clip(((SoundBank.Sounds)i).ToString());
        }
        for (int i = 0; i < bank.m_Music.Length; i++)
        {
            bank.m_Music[i] = Clip("music_" + (EpicDragonsStoreProductStock.Themes)i);
        }
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    // Store, play service, ads, analytics ---------------------------------------------------------

    static void BuildServices()
    {
        GameObject services = SceneKit.Obj("Services");
        Child(services, "Store Shopper").AddComponent<EpicDragonsStoreShopper>();
        Child(services, "Play Service").AddComponent<EpicDragonsPlayServiceGame>();
        Child(services, "Unity Ads").AddComponent<AceAdNetwork_UnityAds>();
        Child(services, "Supersonic").AddComponent<AceAdNetwork_Supersonic>();
        Child(services, "Video Sharer").AddComponent<AceVideoSharer>();

        GameObject analytics = SceneKit.Obj("Analytics Tracker");
        AceAnalyticsTracker tracker = analytics.AddComponent<AceAnalyticsTracker>();
        tracker.m_AnalyticsSystems.Add(analytics.AddComponent<AceAnalytics_Google>());
    }

    // Tutorial -----------------------------------------------------------------------------------

    static void BuildTutorial(AceLevelController level)
    {
    }

    // Entity factory -----------------------------------------------------------------------------

    static void BuildFactory(AceLevelController level)
    {
        GameObject go = SceneKit.Obj("Entity Factory");
        go.tag = "Entity Factory";
        GameEntityFactory factory = go.AddComponent<GameEntityFactory>();
        factory.m_PathFinder = level.m_PathFinder;
        factory.m_CreepParent = Child(go, "Creeps");
        factory.m_DragonParent = Child(go, "Dragons");
        factory.m_SpriteProjectileParent = Child(go, "Sprite Projectiles");

        for (int i = 0; i < factory.m_TowerTypes.Length; i++)
        {
            factory.m_TowerTypes[i] = Dragon((Tower.TowerType)i);
        }

        factory.CreepWaveDataTemplates = new CreepData[(int)Creep.CreepType.NUM_CREEP_TYPES];
        for (int i = 0; i < factory.m_CreepTypes.Length; i++)
        {
            factory.m_CreepTypes[i] = CreepPrefab((Creep.CreepType)i);
            CreepData template = new CreepData();
            template.m_Type = (Creep.CreepType)i;
            factory.CreepWaveDataTemplates[i] = template;
        }

        for (int i = 0; i < factory.m_Abilities.Length; i++)
        {
            factory.m_Abilities[i] = AbilityPrefab((Ability.AbilityType)i);
        }

        factory.m_Egg = EggPrefab();
        factory.m_IceBlock = SceneKit.Prefab("Ice Block");
        factory.m_IceBlock.AddComponent<BoxCollider>();
        factory.m_SpriteProjectile = SpriteProjectilePrefab();
        factory.m_HealthBar = HealthBarPrefab();

        GameObject popUp = SceneKit.Prefab("Pop Up Text");
        factory.m_PopUpText = SceneKit.Add<AceMenuItemText>(popUp);

        GameObject floating = SceneKit.Prefab("Floating Text");
        FloatingText text = floating.AddComponent<FloatingText>();
        text.m_Sprite = Child(floating, "Sprite").AddComponent<UISprite>();
        text.m_Text = SceneKit.Add<AceMenuItemText>(Child(floating, "Text"));
        FloatingTextManager manager = Child(go, "Floating Texts").AddComponent<FloatingTextManager>();
        manager.m_Template = text;
        level.m_FloatingTextManager = manager;
    }

    /// <summary>A dragon of the type: a Tower with the target finding, attack and animation behaviours that
    /// its kind of attack needs, an upgrader for its two upgrades, and its nodes.</summary>
    static GameObject Dragon(Tower.TowerType type)
    {
        GameObject go = SceneKit.Prefab("Dragon_" + type);
        go.layer = TowerLayer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0.0f, 0.5f, 0.0f);
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        Renderered<MeshRenderer>(Child(go, "Mesh"));
        Child(go, "Mouth Node", new Vector3(0.0f, 0.8f, 0.4f));
        Child(go, "Halo Node", new Vector3(0.0f, 1.2f, 0.0f));
        Child(go, "Hit Node", new Vector3(0.0f, 0.5f, 0.0f));

        Tower tower;
        if (type == Tower.TowerType.Flamethrower)
        {
            PersistantAttackTower flamethrower = go.AddComponent<PersistantAttackTower>();
            flamethrower.m_fConeAngle = 30.0f;
            Child(go, "Left Side");
            Child(go, "Right Side");
            tower = flamethrower;
        }
        else
        {
            tower = go.AddComponent<Tower>();
        }
        tower.m_Type = type;
        tower.m_Shadow = Child(go, "Shadow");
        tower.m_GotStunnedEffect = EffectOf<ParticleSystem>("Stunned Effect");
        tower.m_Data = DragonData(type);

        if (type == Tower.TowerType.Beam) go.AddComponent<FindTargetBehaviour_Beam>();
        else go.AddComponent<FindTargetBehaviour>();

        switch (type)
        {
            case Tower.TowerType.Flamethrower:
                AttackBehaviour_ProjectilePersistent flames = go.AddComponent<AttackBehaviour_ProjectilePersistent>();
                flames.m_Projectile = Child(go, "Flames").AddComponent<ParticleSystem>();
                GameObject area = Child(go, "Damage Area");
                BoxCollider areaBox = area.AddComponent<BoxCollider>();
                areaBox.isTrigger = true;
                areaBox.enabled = false;
                flames.m_DamageArea = areaBox;
                go.AddComponent<AnimationBehaviour_Hold>();
                break;
            case Tower.TowerType.Cannon:
                AttackBehaviour_Splash splash = go.AddComponent<AttackBehaviour_Splash>();
                splash.m_AnimPrefix_Proj = "p_cannon_shot";
                splash.m_AnimPrefix_Impact = "p_cannon_impact";
                splash.m_AttackProjectile = SceneKit.Prefab("Cannon Ball").AddComponent<AceArcMovement>();
                splash.m_ExplosionEffect = Effect("Cannon Explosion");
                splash.m_ExplosionHit = new HitData(HitData.HitType.Physical, HitData.HitSource.Projectile, tower.m_Data.m_fDamage * 0.5f, 0.0f, false);
                go.AddComponent<AnimationBehaviour_OneShot>();
                break;
            case Tower.TowerType.Beam:
                AttackBehaviour_StretchToTarget beam = go.AddComponent<AttackBehaviour_StretchToTarget>();
                beam.m_Projectiles = new ParticleSystem[4];
                for (int i = 0; i < beam.m_Projectiles.Length; i++)
                {
                    GameObject ray = Child(go, "Beam" + i);
                    ray.AddComponent<ParticleSystemRenderer>();
                    beam.m_Projectiles[i] = ray.AddComponent<ParticleSystem>();
                }
                go.AddComponent<AnimationBehaviour_OneShot>();
                break;
            case Tower.TowerType.Sniper:
                AttackBehaviour_Instant instant = go.AddComponent<AttackBehaviour_Instant>();
                instant.m_TargetingDot = Child(go, "Targeting Dot");
                instant.m_TargetingDot.SetActive(false);
                instant.m_ChargeEffect = Child(go, "Charge").AddComponent<ParticleSystem>();
                instant.m_ShotEffect = Child(go, "Shot").AddComponent<ParticleSystem>();
                instant.m_HitEffect = Child(go, "Hit").AddComponent<ParticleSystem>();
                go.AddComponent<AnimationBehaviour_OneShot>();
                break;
            default:
                AttackBehaviour_SpriteProjectile shot = go.AddComponent<AttackBehaviour_SpriteProjectile>();
                shot.m_AnimPrefix_Proj = "p_" + type.ToString().ToLower() + "_shot";
                shot.m_AnimPrefix_Impact = "p_" + type.ToString().ToLower() + "_impact";
                go.AddComponent<AnimationBehaviour_OneShot>();
                break;
        }

        if (type == Tower.TowerType.Gold)
        {
            CurrencyGenerator generator = go.AddComponent<CurrencyGenerator>();
            generator.m_TextDisplayPosition = tower.transform.FindChild("Halo Node");
        }
        if (type == Tower.TowerType.Aura)
        {
            go.AddComponent<GameUnitModifier>();
        }

        GameUnitUpgrader upgrader = go.AddComponent<GameUnitUpgrader>();
        upgrader.m_AttackTypeToUpgrade = GameUnit.AttackTypes.Ranged;
        upgrader.m_Upgrades = new GameUnitUpgrader.HitUpdateData[Tower.MaxLevel];
        for (int i = 0; i < upgrader.m_Upgrades.Length; i++)
        {
            GameUnitUpgrader.HitUpdateData upgrade = new GameUnitUpgrader.HitUpdateData();
            upgrade.m_DamageUpgrade = tower.m_Data.m_fDamage * 0.5f;
            upgrade.m_AttackSpeedUpgrade = 0.1f;
            upgrade.m_AttackRangeUpgrade = 0.5f;
            upgrade.m_ObjectsNowVisibleNames = new string[0];
            upgrade.m_ObjectsNowVisible = new GameObject[0];
            upgrade.m_TargetScale = Vector3.one * (1.0f + 0.15f * (i + 1));
            upgrader.m_Upgrades[i] = upgrade;
        }
        if (type == Tower.TowerType.Ice) upgrader.CustomUpgradeFunctionName = "IceDragonUpgrade";
        if (type == Tower.TowerType.Lightning) upgrader.CustomUpgradeFunctionName = "LightningDragonUpgrade";
        if (type == Tower.TowerType.Gold) upgrader.CustomUpgradeFunctionName = "GoldDragonUpgrade";
        return go;
    }

    static GameUnitData DragonData(Tower.TowerType type)
    {
        // damage, range (cells), attack time (seconds)
        float[,] stats = {
            { 20.0f, 3.0f, 1.0f },   // Fire
            { 8.0f, 3.0f, 1.0f },    // Ice
            { 6.0f, 2.0f, 1.0f },    // Flamethrower
            { 18.0f, 3.0f, 1.2f },   // Lightning
            { 10.0f, 2.5f, 1.5f },   // Gold
            { 40.0f, 4.0f, 2.0f },   // Cannon
            { 25.0f, 4.0f, 1.5f },   // Beam
            { 10.0f, 2.5f, 1.0f },   // Aura
            { 80.0f, 6.0f, 3.0f },   // Sniper
        };
        int t = (int)type;
        GameUnitData data = new GameUnitData();
        data.m_fDamage = stats[t, 0];
        data.m_fAttackRange = stats[t, 1];
        data.m_fAttackSpeed = stats[t, 2];
        data.m_fPersistantAttackInterval = 0.25f;
        data.m_fHealth = data.m_fMaxHealth = 100.0f;
        for (int i = 0; i < data.m_Resitances.Length; i++) data.m_Resitances[i] = 1.0f;
        return data;
    }

    /// <summary>A creep of the type: a Creep on the creep layer with its health bar node, and a trigger
    /// collider with a Rigidbody so that the stars and switches on its path notice it.</summary>
    static GameObject CreepPrefab(Creep.CreepType type)
    {
        GameObject go = SceneKit.Prefab("Creep_" + type);
        go.layer = CreepLayer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0.0f, 0.5f, 0.0f);
        box.size = new Vector3(0.8f, 1.0f, 0.8f);
        box.isTrigger = true;
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        Renderered<MeshRenderer>(Child(go, "Mesh"));
        Child(go, "Shadow");
        Child(go, "Hit Node", new Vector3(0.0f, 0.5f, 0.0f));

        Creep creep = go.AddComponent<Creep>();
        creep.m_Type = type;
        creep.m_bIsFlyer = type == Creep.CreepType.Gargoyle || type == Creep.CreepType.CreepCrow;
        creep.m_ShowHealthBar = type != Creep.CreepType.CreepCrow;
        creep.m_HealthBarNode = Child(go, "Health Bar Node", new Vector3(0.0f, 1.5f, 0.0f)).transform;
        creep.m_LocalizedName = "Creep_" + type;
        creep.m_Description = "Creep_" + type + "_Description";
        creep.m_DeathSfx = new SoundBank.Sounds[0];

        // health, speed (cells a second), score
        float[,] stats = {
            { 60.0f, 1.0f, 10.0f },   // Footman
            { 150.0f, 0.8f, 20.0f },  // Minotaur
            { 50.0f, 1.2f, 15.0f },   // Gargoyle
            { 200.0f, 0.6f, 25.0f },  // Troll
            { 120.0f, 0.7f, 20.0f },  // Catapult
            { 40.0f, 1.3f, 10.0f },   // Skeleton
            { 80.0f, 0.9f, 15.0f },   // Goo
            { 70.0f, 1.1f, 15.0f },   // Bomber
            { 100.0f, 0.9f, 20.0f },  // Sandworm
            { 90.0f, 1.0f, 15.0f },   // Dwarf
            { 180.0f, 0.7f, 25.0f },  // Carriage
            { 300.0f, 0.5f, 30.0f },  // Stone_Golem
            { 90.0f, 1.0f, 20.0f },   // Ice_Witch
            { 0.0f, 0.0f, 50.0f },    // CreepCrow
        };
        int t = (int)type;
        GameUnitData data = new GameUnitData();
        data.m_fHealth = data.m_fMaxHealth = stats[t, 0];
        data.m_fMovementSpeed = stats[t, 1];
        data.m_ScoreValue = (int)stats[t, 2];
        for (int i = 0; i < data.m_Resitances.Length; i++) data.m_Resitances[i] = 1.0f;
        creep.m_Data = data;

        if (type == Creep.CreepType.Goo) go.AddComponent<Subdivide>();
        return go;
    }

    /// <summary>An ability as the player uses it, with the behaviour it makes where it is aimed.</summary>
    static Ability AbilityPrefab(Ability.AbilityType type)
    {
        GameObject go = SceneKit.Prefab("Ability_" + type);
        PlayerAbility ability = go.AddComponent<PlayerAbility>();
        ability.m_AbilityType = type;
        ability.m_NameKey = "Ability_" + type;
        GameObject behaviour = SceneKit.Prefab("AbilityBehaviour_" + type);
        behaviour.AddComponent<AudioSource>();

        switch (type)
        {
            case Ability.AbilityType.Lightning_Bolt:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Creep;
                ability.m_CostToUse = 15;
                ability.m_FailedToActiveMsg = "Touch an enemy";
                LightningBlast lightning = behaviour.AddComponent<LightningBlast>();
                lightning.m_Bolt = EffectOf<ParticleRenderer>("Bolt");
                lightning.m_Explosion = EffectOf<ParticleRenderer>("Lightning Explosion");
                lightning.m_Rays = EffectOf<ParticleRenderer>("Lightning Rays");
                ability.m_AbilityBehaviour = lightning;
                break;
            case Ability.AbilityType.Meteor_Strike:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Terrain;
                ability.m_CostToUse = 20;
                ability.m_fExplosionRadius = 2.0f;
                ability.m_SpawnDistanceFromTarget = new Vector3(0.0f, 5.0f, 0.0f);
                Renderered<MeshRenderer>(behaviour);
                behaviour.AddComponent<Mover>().m_Force = new Vector3(0.0f, -10.0f, 0.0f);
                MeteorStrike meteor = behaviour.AddComponent<MeteorStrike>();
                meteor.m_Rays = EffectOf<ParticleRenderer>("Meteor Rays");
                meteor.m_Explosion = EffectOf<ParticleRenderer>("Meteor Explosion");
                meteor.m_Crack = EffectOf<ParticleRenderer>("Meteor Crack");
                ability.m_AbilityBehaviour = meteor;
                break;
            case Ability.AbilityType.Ice_Prison:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Terrain;
                ability.m_CostToUse = 10;
                ability.m_fExplosionRadius = 2.0f;
                IcePrison ice = behaviour.AddComponent<IcePrison>();
                ice.m_IceCube = SceneKit.Prefab("Ice Cube");
                ice.m_IceExplosion = EffectOf<ParticleRenderer>("Ice Explosion");
                ability.m_AbilityBehaviour = ice;
                break;
            case Ability.AbilityType.Path_Blocker:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Grid_Block;
                ability.m_CostToUse = 5;
                PathBlocker blocker = behaviour.AddComponent<PathBlocker>();
                blocker.m_PathOpener = behaviour.AddComponent<PathOpener>();
                blocker.m_PathOpener.m_OpenBuilding = true;
                ability.m_AbilityBehaviour = blocker;
                break;
            case Ability.AbilityType.Dragon_Potion:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Tower;
                ability.m_CostToUse = 10;
                ability.m_FailedToActiveMsg = "Touch a dragon";
                DragonPotion potion = behaviour.AddComponent<DragonPotion>();
                potion.m_Effect = EffectOf<ParticleSystem>("Potion Effect");
                ability.m_AbilityBehaviour = potion;
                break;
            case Ability.AbilityType.Caltrops:
                ability.m_Strategy = Ability.ActivationStrategy.Target_Grid;
                ability.m_CostToUse = 5;
                PathHazard hazard = behaviour.AddComponent<PathHazard>();
                hazard.m_HitData = new HitData(HitData.HitType.Physical, HitData.HitSource.Ability, 10.0f, 0.0f, false);
                ability.m_AbilityBehaviour = hazard;
                break;
        }
        return ability;
    }

    static Egg EggPrefab()
    {
        GameObject go = SceneKit.Prefab("Egg");
        Renderered<MeshRenderer>(go);
        Child(go, "Shadow");
        Child(go, "Grid Display");
        Egg egg = go.AddComponent<Egg>();
        egg.m_HatchEffect = EffectOf<ParticleEmitter>("Hatch Effect");
        return egg;
    }

    static SpriteProjectile SpriteProjectilePrefab()
    {
        GameObject go = SceneKit.Prefab("Sprite Projectile");
        SceneKit.Add<AceMenuItemSprite>(go);
        SpriteProjectile projectile = go.AddComponent<SpriteProjectile>();
        projectile.m_fMovementSpeed = 10.0f;
        return projectile;
    }

    static MenuItemSlider HealthBarPrefab()
    {
        GameObject go = SceneKit.Prefab("Health Bar");
        MenuItemSlider slider = go.AddComponent<MenuItemSlider>();
        HealthBar bar = go.AddComponent<HealthBar>();
        bar.m_PortalIndicatorSprite = Child(go, "Portal Indicator").AddComponent<UISprite>();
        return slider;
    }

    // The level editor's grid objects -------------------------------------------------------------

    static void FillConstructionData(LevelConstructionData data)
    {
        data.m_TextureSets = new LevelConstructionData.LevelEditorSkinData[(int)EpicDragonsStoreProductStock.Themes.NUM_THEMES];
        for (int i = 0; i < data.m_TextureSets.Length; i++)
        {
            LevelConstructionData.LevelEditorSkinData skin = new LevelConstructionData.LevelEditorSkinData();
            skin.m_DisplayName = ((EpicDragonsStoreProductStock.Themes)i).ToString();
            skin.m_TerrainMat = Mat(skin.m_DisplayName + "_terrain");
            skin.m_PropMat = Mat(skin.m_DisplayName + "_props");
            data.m_TextureSets[i] = skin;
        }

        GridCell.CellFlags floor = GridCell.CellFlags.Buildable | GridCell.CellFlags.Walkable | GridCell.CellFlags.OriginallyWalkable | GridCell.CellFlags.Flyable;
        GridCell.CellFlags path = GridCell.CellFlags.Walkable | GridCell.CellFlags.OriginallyWalkable | GridCell.CellFlags.Flyable;
        List<GridObject> objects = new List<GridObject>();
        objects.Add(GridObjectPrefab("Stone", GridObject.GridObjectType.Stone, floor));
        objects.Add(GridObjectPrefab("Grass", GridObject.GridObjectType.Grass, floor));
        objects.Add(GridObjectPrefab("Tree", GridObject.GridObjectType.Prop, GridCell.CellFlags.Flyable));
        objects.Add(GridObjectPrefab("Rock", GridObject.GridObjectType.Prop, GridCell.CellFlags.Flyable));

        GridObject start = GridObjectPrefab("StartPortal", GridObject.GridObjectType.Prop, path | GridCell.CellFlags.StartPoint);
        GridObject end = GridObjectPrefab("EndPortal", GridObject.GridObjectType.Prop, path | GridCell.CellFlags.EndPoint);
        foreach (GridObject portal in new GridObject[] { start, end })
        {
            portal.GOFlags = GridObject.GridObjectFlags.Connector;
            for (int i = 0; i < (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS; i++)
            {
                Child(portal.gameObject, "Mesh_" + (SpawnLocationController.SpawnLocationColors)i);
            }
            portal.gameObject.AddComponent<SpawnLocation>();
            portal.gameObject.AddComponent<DestroyLink>();
            objects.Add(portal);
        }

        GridObject star = GridObjectPrefab("Star", GridObject.GridObjectType.Prop, floor);
        Interactable collectible = star.gameObject.AddComponent<Interactable>();
        collectible.m_Type = Interactable.InteractableType.Star;
        collectible.m_AllowedColliders = 1 << CreepLayer;
        collectible.m_SetGridCellBuildableAfterInteraction = false;
        TriggerArea(star.gameObject);
        objects.Add(star);

        GridObject trigger = GridObjectPrefab("Trigger", GridObject.GridObjectType.Prop, path);
        trigger.GOFlags = GridObject.GridObjectFlags.Connector;
        trigger.gameObject.AddComponent<Switch>();
        trigger.gameObject.AddComponent<DestroyLink>();
        Interactable pressure = trigger.gameObject.AddComponent<Interactable>();
        pressure.m_Type = Interactable.InteractableType.Switch;
        pressure.m_AllowedColliders = 1 << CreepLayer;
        pressure.m_InteractedWithReceiver = trigger.gameObject;
        pressure.m_InteractedWithReceiverFunction = "TurnOn";
        pressure.m_DestroyAfterInteraction = false;
        pressure.m_SetGridCellBuildableAfterInteraction = false;
        TriggerArea(trigger.gameObject);
        objects.Add(trigger);

        GridObject gate = GridObjectPrefab("Gate", GridObject.GridObjectType.Prop, GridCell.CellFlags.Flyable);
        gate.gameObject.AddComponent<Animator>();
        gate.gameObject.AddComponent<DestroyLink>();
        PathOpener opener = gate.gameObject.AddComponent<PathOpener>();
        opener.m_Animator = gate.GetComponent<Animator>();
        opener.m_OpenPathAnim = "Open";
        objects.Add(gate);

        GridObject crow = GridObjectPrefab("CreepCrow", GridObject.GridObjectType.Prop, GridCell.CellFlags.Flyable);
        GameObject crowCreep = CreepPrefab(Creep.CreepType.CreepCrow);
        Creep crowPart = crow.gameObject.AddComponent<Creep>();
        crowPart.m_Type = Creep.CreepType.CreepCrow;
        crowPart.m_Data = crowCreep.GetComponent<Creep>().m_Data;
        crowPart.m_DeathSfx = new SoundBank.Sounds[0];
        crow.gameObject.AddComponent<Animator>();
        crow.gameObject.AddComponent<AudioSource>();
        crow.gameObject.layer = CreepLayer;
        crow.gameObject.AddComponent<BoxCollider>().center = new Vector3(0.0f, 0.5f, 0.0f);
        crow.gameObject.AddComponent<Taunter>();
        objects.Add(crow);

        GridObject spike = GridObjectPrefab("SinkingSpike", GridObject.GridObjectType.Prop, GridCell.CellFlags.Flyable);
        spike.gameObject.AddComponent<Sinker>();
        objects.Add(spike);

        data.m_GridObjects = objects.ToArray();
    }

    static GridObject GridObjectPrefab(string name, GridObject.GridObjectType type, GridCell.CellFlags flags)
    {
        GameObject go = SceneKit.Prefab(name);
        Renderered<MeshRenderer>(Child(go, "Mesh"));
        GridObject gridObject = go.AddComponent<GridObject>();
        gridObject.DisplayName = name;
        gridObject.ObjectType = type;
        gridObject.CellFlags = flags;
        gridObject.TransitionMaskFlags = (GridObject.TransitionMask)GridObject.AllTransitionFlagsOnValue();
        gridObject.GOFlags = GridObject.GridObjectFlags.Rotateable;
        return gridObject;
    }

    static void TriggerArea(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0.0f, 0.5f, 0.0f);
        box.size = new Vector3(0.5f, 1.0f, 0.5f);
    }
}
