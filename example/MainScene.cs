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
    static InGameUIMenu s_InGameUI;
    static BattleMenu s_BattleMenu;
    static YesNoMenu s_YesNoMenu;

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

    static T WithRenderer<T>(GameObject go) where T : Renderer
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
        AceRTSCamera rts = SceneKit.RTSCamera(main);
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
        // the terrain has its corner at the origin, where the RTS camera's bounds start
        GameObject terrain = Child(gridObject, "Terrain");
        terrain.tag = "Terrain";
        terrain.layer = TerrainLayer;
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(GridSize * 0.5f, 0.0f, GridSize * 0.5f);
        ground.size = new Vector3(GridSize, 0.0f, GridSize);

        GameObject cellPlane = SceneKit.Prefab("Cell Plane");
        WithRenderer<MeshRenderer>(cellPlane);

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
        LevelEditorScene.FillConstructionData(constructionData);

        GameObject water = Child(helpers, "Water");
        WithRenderer<MeshRenderer>(water);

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
        level.m_ScoreCalculator.m_CrystalsPerHealth = 0.05f;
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
        WithRenderer<MeshRenderer>(rangeHud);
        GameObject minRangeHud = SceneKit.Prefab("Min Range HUD");
        WithRenderer<MeshRenderer>(minRangeHud);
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
        // the menus sit away from the level, where only the UI cameras look
        Vector3 uiPosition = new Vector3(0.0f, -1000.0f, 0.0f);

        CreateTowerMenu createTower = SceneKit.Menu<CreateTowerMenu>("CreateTowerMenu", null, true);
        createTower.m_OrthoCamera = level.m_OrthoCamera;
        string[] dragonHandlers = { "PressedDragon00", "PressedDragon01", "PressedDragon02", "PressedDragon03", "PressedDragon04", "PressedDragon05", "CancelTowerBuildingPressed" };
        WireButtons(createTower, dragonHandlers);
        TowerMenu towerMenu = SceneKit.Menu<TowerMenu>("TowerMenu", null, true);
        towerMenu.m_OrthoCamera = level.m_OrthoCamera;
        WireButtons(towerMenu, new string[] { "OnUpgradeTower", "OnSellTower", "CloseMenu" });
        // the circle menus' buttons open around the egg or the dragon only
        foreach (MenuItemButton button in createTower.m_Buttons) button.m_bShowByDefault = false;
        foreach (MenuItemButton button in towerMenu.m_Buttons) button.m_bShowByDefault = false;

        InGameUIMenu inGame = SceneKit.Menu<InGameUIMenu>("InGameUI", null, false);
        ResultsMenu results = SceneKit.Menu<ResultsMenu>("ResultsMenu", null, false);
        WireButtons(results, new string[] { "MainMenuPressed", "NextLevelPressed", "ReplayLevelPressed", "SubmitVideoPressed" });
        BattleMenu battle = SceneKit.Menu<BattleMenu>("BattleMenu", null, false);
        Button(battle, "Battle", "BattleButtonPressed");
        Button(battle, "Back", "CloseMenu");
        RateLevelMenu rate = SceneKit.Menu<RateLevelMenu>("RateLevelMenu", null, false);
        InGameBoostMenu boost = SceneKit.Menu<InGameBoostMenu>("BoostMenu", null, false);
        WireButtons(boost, new string[] { "OnBoostLives", "OnBoostStartingGold" });
        Button(boost, "Continue", "CloseMenu");
        StartGameMenu startGame = SceneKit.Menu<StartGameMenu>("StartGameMenu", null, false);
        WireButtons(startGame, new string[] { "StartGameButtonPressed" });

        level.m_Menus = new AceMenu[] { createTower, towerMenu, inGame, results, battle, rate, boost, startGame };
        s_InGameUI = inGame;
        s_BattleMenu = battle;

        PauseMenu pause = SceneKit.Menu<PauseMenu>("PauseMenu", null, false);
        WireButtons(pause, new string[] { "OnResumeButtonPressed", "OnOptionsMenuPressed", "OnMainMenuButtonPressed" });
        Button(pause, "Restart", "OnRestartPressed");
        OptionsMenu options = SceneKit.Menu<OptionsMenu>("OptionsMenu", null, false);
        WireButtons(options, new string[] { "CancelButtonPressed", "ApplyButtonPressed" });
        foreach (ToggleButton toggle in options.m_Toggles) Checkable(toggle, null, null);
        GameOverMenu gameOver = SceneKit.Menu<GameOverMenu>("GameOverMenu", null, false);
        PlayTestMenu playTest = SceneKit.Menu<PlayTestMenu>("PlayTestMenu", null, false);
        Button(playTest, "SelectDragons", "SelectDragons");
        Button(playTest, "EditCreeps", "EditCreeps");
        Button(playTest, "Save", "Save");
        Button(playTest, "LevelEditor", "ReturnToLevelEditor");
        Button(playTest, "Back", "CloseMenu");
        // a play test goes back to the level editor through the save menu (the level is saved already)
        SaveLoadMenu saveLoad = SceneKit.Menu<SaveLoadMenu>("SaveLoadMenu", null, false);
        saveLoad.m_World = s_Controller;
        playTest.m_SaveLoadMenu = saveLoad;

        // the yes/no pop-up stays on and shows its panel (the store finds it to ask and to tell)
        YesNoMenu yesNo = SceneKit.Menu<YesNoMenu>("YesNoMenu", null, true);
        yesNo.m_TextItems = new AceMenuItemText[] { SceneKit.Add<AceMenuItemText>(Child(yesNo.m_MainPanel.gameObject, "Text")) };
        WireButtons(yesNo, new string[] { "OnYesPressed", "OnNoPressed", "OnYesPressed" });
        foreach (MenuItemButton button in yesNo.m_Buttons) button.transform.parent = yesNo.m_MainPanel.transform;
        yesNo.m_MainPanel.gameObject.SetActive(false);
        saveLoad.m_YesNoMenu = yesNo;
        s_YesNoMenu = yesNo;

        TutorialMenu tutorialMenu = BuildTutorialMenu();
        foreach (AceMenu menu in new AceMenu[] { createTower, towerMenu, inGame, results, battle, rate, boost, startGame,
                                                 pause, options, gameOver, playTest, saveLoad, yesNo, tutorialMenu })
        {
            menu.transform.position = uiPosition;
        }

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
        level.m_CollectibleCache.m_InGameMenu = inGame;

        TutorialDisplayer displayer = SceneKit.Obj("Tutorial Displayer").AddComponent<TutorialDisplayer>();
        displayer.m_Menu = tutorialMenu;
        level.m_Tutorial = displayer;
        battle.m_Tutorial = displayer;
    }

    /// <summary>A button as the scene wires it: its collider takes the click (an off button's collider is
    /// off), and its UIButtonMessage sends the handler's message to the menu.</summary>
    internal static void Clickable(MenuItemButton button, GameObject target, string handler)
    {
        GameObject go = button.gameObject;
        go.AddComponent<BoxCollider>();
        UIButton old = button.m_Button;
        button.m_Button = go.AddComponent<UIButton>();
        if (old != null) UnityEngine.Object.Destroy(old.gameObject);
        if (handler != null) Wire(go, target, handler);
    }

    static void Wire(GameObject go, GameObject target, string handler)
    {
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = handler;
    }

    static void WireButtons(AceMenu menu, string[] handlers)
    {
        for (int i = 0; i < handlers.Length; i++)
        {
            Clickable(menu.m_Buttons[i], menu.gameObject, handlers[i]);
        }
    }

    /// <summary>A button that the menu's enums don't name.</summary>
    static MenuItemButton Button(AceMenu menu, string name, string handler)
    {
        MenuItemButton button = SceneKit.Add<MenuItemButton>(Child(menu.gameObject, name));
        Clickable(button, menu.gameObject, handler);
        return button;
    }

    /// <summary>A toggle as NGUI's checkbox holds it: a click on it toggles its checkbox (on the same object),
    /// which tells the receiver's handler.</summary>
    static void Checkable(ToggleButton toggle, GameObject receiver, string handler)
    {
        UICheckbox old = toggle.m_ToggleButton;
        toggle.gameObject.AddComponent<BoxCollider>();
        toggle.m_ToggleButton = toggle.GetComponent<UICheckbox>();
        toggle.m_ToggleButton.checkSprite = toggle.m_CheckMark;
        toggle.m_ToggleButton.eventReceiver = receiver;
        toggle.m_ToggleButton.functionName = handler;
        if (old != null && old != toggle.m_ToggleButton) UnityEngine.Object.Destroy(old.gameObject);
    }

    static ToggleButton Toggle(GameObject parent, string name)
    {
        ToggleButton toggle = SceneKit.Add<ToggleButton>(Child(parent, name));
        Checkable(toggle, null, null);
        return toggle;
    }

    static void BuildInGameUI(AceLevelController level, InGameUIMenu inGame, PauseMenu pause, PlayTestMenu playTest)
    {
        GameObject go = inGame.gameObject;
        inGame.m_PauseMenu = pause;
        inGame.m_PlayTestMenu = playTest;
        inGame.m_OrthoCamera = level.m_OrthoCamera;
        inGame.m_VideoUtils = go.AddComponent<AceVideoUtils>();
        inGame.m_RecordingGroup = Child(go, "Recording");
        inGame.m_RecordingGroup.AddComponent<TweenPosition>();
        inGame.m_PortalSpriteNames = new string[] { "portal_start_purple", "portal_start_orange", "portal_start_green" };

        // Egg, Options, (Ability_1..3 below), PlayTest, Start, Cancel_Egg, RecordShare
        string[] handlers = { "EggButtonPressed", "OptionsButtonPressed", null, null, null, "PlayTestButtonPressed", null, "CancelEggButtonPressed", null };
        for (int i = 0; i < handlers.Length; i++)
        {
            if (i < 2 || i > 4) Clickable(inGame.m_Buttons[i], go, handlers[i]);
        }
        Checkable(inGame.m_Toggles[0], go, "FFButtonPressed");
        Checkable(inGame.m_Toggles[1], go, "PauseButtonPressed");
        Checkable(inGame.m_Toggles[2], go, "OnToggleRecordingGroup");
        Checkable(inGame.m_Toggles[3], null, null);

        // the ability buttons time the abilities' cool down (their collider is off while they fill) and show
        // whether there are crystals; a press sends the button with its slot
        inGame.m_AbilityTimers = new AceMenuItemFilledSprite[3];
        for (int i = 0; i < inGame.m_AbilityTimers.Length; i++)
        {
            GameObject button = inGame.m_Buttons[2 + i].gameObject;
            Clickable(inGame.m_Buttons[2 + i], go, "AbilityButtonPressed");
            inGame.m_AbilityTimers[i] = SceneKit.Add<AceMenuItemFilledSprite>(button);
            AbilitySlot slot = button.AddComponent<AbilitySlot>();
            slot.m_SlotId = i;
            slot.m_IsUnlocked = true;
        }

        inGame.m_StarsCollected = new ToggleButton[GameDefines.NumStarsPerLevel];
        for (int i = 0; i < inGame.m_StarsCollected.Length; i++)
        {
            inGame.m_StarsCollected[i] = Toggle(go, "Star" + i);
        }

        GameObject foodReward = SceneKit.Prefab("Food Reward");
        SceneKit.Add<AceMenuItemSprite>(foodReward);
        inGame.m_FoodReward = foodReward.AddComponent<FoodReward>();
    }

    /// <summary>The battle menu: a slot area for each slot, and an item to drag for each dragon and ability
    /// (with a toggle and the item's slot under it); a locked item or slot has a lock button to buy it.</summary>
    static void BuildBattleMenu(BattleMenu battle)
    {
        GameObject go = battle.gameObject;
        List<DragonSlot> dragonSlots = new List<DragonSlot>();
        for (int i = 0; i < 5; i++)
        {
            dragonSlots.Add(SlotArea<DragonSlot>(go, "DragonSlot" + i, new Vector3(-2.0f + i, 1.0f, 0.0f), i, EpicDragonsStoreProductStock.Slots.DragonSlot0 + i));
        }
        List<AbilitySlot> abilitySlots = new List<AbilitySlot>();
        for (int i = 0; i < 3; i++)
        {
            abilitySlots.Add(SlotArea<AbilitySlot>(go, "AbilitySlot" + i, new Vector3(-1.0f + i, 0.0f, 0.0f), i, EpicDragonsStoreProductStock.Slots.AbilitySlot0 + i));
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

    static T SlotArea<T>(GameObject menu, string name, Vector3 position, int id, EpicDragonsStoreProductStock.Slots type) where T : Slot
    {
        GameObject area = Child(menu, name, position);
        area.layer = GuiLayer;
        ToggleButton toggle = SceneKit.Add<ToggleButton>(area);
        Checkable(toggle, null, null);
        area.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.1f);
        T slot = area.AddComponent<T>();
        slot.m_SlotId = id;
        SlotDropArea drop = area.AddComponent<SlotDropArea>();
        drop.m_ToggleButton = toggle;
        drop.m_Slot = slot;
        area.AddComponent<LockedItemUI_Slot>().m_Type = type;
        Lock(area.GetComponent<LockedItemUI>());
        return slot;
    }

    /// <summary>The lock of a locked item or slot: a button, shown while it is locked, that offers to buy it
    /// (the table has no description for it); its collider is on once it is unlocked.</summary>
    static void Lock(LockedItemUI locked)
    {
        locked.m_PopUpMenu = s_YesNoMenu;
        locked.m_UnlockedCollider = locked.collider;
        locked.m_LockButton = SceneKit.Add<MenuItemButton>(Child(locked.gameObject, "Lock"));
        Clickable(locked.m_LockButton, locked.gameObject, "OnLockInteraction");
    }

    static DragDropItem DragItem(GameObject item, int value)
    {
        item.layer = GuiLayer;
        BoxCollider box = item.AddComponent<BoxCollider>();
        box.size = new Vector3(0.8f, 0.8f, 0.1f);
        Lock(item.GetComponent<LockedItemUI>());
        GameObject toggleObject = Child(item, item.name);
        toggleObject.layer = GuiLayer;
        ToggleButton toggle = SceneKit.Add<ToggleButton>(toggleObject);
        Checkable(toggle, null, null);
        toggleObject.GetComponent<BoxCollider>().size = box.size;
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
            results.m_Stars[i] = Toggle(go, "Star" + i);
        }
        GameObject template = SceneKit.Prefab("Score Stats");
        ScoreStatsUI stats = template.AddComponent<ScoreStatsUI>();
        stats.m_Description = SceneKit.Add<AceMenuItemText>(Child(template, "Description"));
        stats.m_Value = SceneKit.Add<AceMenuItemText>(Child(template, "Value"));
        results.m_ScoreTemplate = stats;
    }

    /// <summary>The rating menu: a toggle for each rating and difficulty (1 to 5) that selects it, and rate.</summary>
    static void BuildRateLevelMenu(RateLevelMenu rate)
    {
        rate.m_Ratings = Ratings(rate, "Rating", "SelectRating");
        rate.m_Difficulties = Ratings(rate, "Difficulty", "SelectDifficulty");
        Button(rate, "Rate", "OnRateLevel");
    }

    static ToggleButton[] Ratings(AceMenu menu, string name, string handler)
    {
        ToggleButton[] toggles = new ToggleButton[5];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = Toggle(menu.gameObject, name + (i + 1));
            toggles[i].gameObject.AddComponent<ListItem>().Id = i + 1;
            Wire(toggles[i].gameObject, menu.gameObject, handler);
        }
        return toggles;
    }

    /// <summary>The tutorial pop-ups of the level: a page for each tutorial, whose Ok reads it.</summary>
    static TutorialMenu BuildTutorialMenu()
    {
        TutorialMenu menu = SceneKit.Menu<TutorialMenu>("TutorialMenu", null, false);
        menu.m_Buttons[0].gameObject.SetActive(false);
        Array types = Enum.GetValues(typeof(TutorialDisplayer.TutorialType));
        menu.m_Tutorials = new GameObject[types.Length];
        foreach (TutorialDisplayer.TutorialType type in types)
        {
            GameObject page = Child(menu.gameObject, type.ToString());
            TutorialUI tutorial = page.AddComponent<TutorialUI>();
            tutorial.m_Type = type;
            tutorial.m_Listener = menu.gameObject;
            SceneKit.Add<AceMenuItemText>(Child(page, "Words")).m_Label.text = type.ToString();
            Clickable(SceneKit.Add<MenuItemButton>(Child(page, "Ok")), page, "ReadTutorial");
            page.SetActive(false);
            menu.m_Tutorials[(int)type] = page;
        }
        return menu;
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
        Child(services, "Unity Ads").AddComponent<AceAdNetwork_UnityAds>().m_AppKey = "EpicDragons";
        Child(services, "Supersonic").AddComponent<AceAdNetwork_Supersonic>();
        Child(services, "Video Sharer").AddComponent<AceVideoSharer>();
        // the store's "Get more?" opens the crystal menu of the scene it is in; the menu starts after the store
        MainMenuScene.BuildCrystalMenu(s_YesNoMenu).transform.position = new Vector3(0.0f, -1000.0f, 0.0f);

        GameObject analytics = SceneKit.Obj("Analytics Tracker");
        AceAnalyticsTracker tracker = analytics.AddComponent<AceAnalyticsTracker>();
        tracker.m_AnalyticsSystems.Add(analytics.AddComponent<AceAnalytics_Google>());
    }

    // Tutorial -----------------------------------------------------------------------------------

    /// <summary>The tutorial of the first level: Flippy's story, then the guided steps (the TutorialController
    /// drives the level through its dialogs: hatch a dragon on the marked spot, kill a footman, strike a
    /// skeleton with lightning, hatch a second dragon), and the menu to skip it.</summary>
    static void BuildTutorial(AceLevelController level)
    {
        level.m_GameMode = AceLevelController.GameMode.Tutorial;

        DialogMenu dialogMenu = SceneKit.Menu<DialogMenu>("DialogMenu", null, false);
        dialogMenu.transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
        WireButtons(dialogMenu, new string[] { "OnContinueDialog" });

        TutorialSkipMenu skip = SceneKit.Menu<TutorialSkipMenu>("TutorialSkipMenu", null, true);
        skip.transform.position = dialogMenu.transform.position;
        skip.m_YesNoMenu = s_YesNoMenu;
        Button(skip, "Skip", "SkipConfirmation");

        GameObject go = SceneKit.Obj("Tutorial");
        DialogSet story = Dialogs(go, "Story", dialogMenu, 1, 3);
        DialogSet tutorial = Dialogs(go, "Tutorial", dialogMenu, 4, 14);

        // Flippy flies in to the dragon, and away when the creeps come
        GameObject flippy = Child(go, "Flippy", new Vector3(GridSize * 0.5f, 6.0f, -6.0f));
        flippy.AddComponent<AceMover_Lerp>();
        Flippy flippyScript = flippy.AddComponent<Flippy>();
        flippyScript.m_TargetPos = Child(go, "Flippy Target", new Vector3(TutorialDragon.x - 1.5f, 1.0f, TutorialDragon.z));
        flippyScript.m_FlyAwayPos = Child(go, "Flippy Away", new Vector3(GridSize * 0.5f, 10.0f, GridSize + 6.0f));
        flippyScript.m_MoveTime = 2.0f;

        // the camera looks around the level, back to where it plays from
        AceCurve curve = Child(go, "Camera Curve").AddComponent<AceCurve>();
        Transform camera = level.m_RTSCamera.transform;
        Vector3[] points = { camera.position, new Vector3(GridSize, camera.position.y, GridSize * 0.5f - 8.0f), camera.position };
        curve.points = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            curve.points[i] = Child(curve.gameObject, "Point" + i, points[i]).transform;
            curve.points[i].rotation = camera.rotation;
        }

        TutorialController controller = go.AddComponent<TutorialController>();
        controller.m_LevelController = level;
        controller.m_MainCamera = level.m_RTSCamera;
        controller.m_Flippy = flippyScript;
        controller.m_DialogSets = new DialogSet[] { story, tutorial };
        controller.m_BuildablePositions = new List<Vector3> { TutorialFirstDragon, TutorialSecondDragon };
        controller.m_CameraCurve = curve;
        controller.m_CameraCurveTime = 5.0f;
        controller.m_EggIcon = s_InGameUI.m_Buttons[0].gameObject;
        controller.m_BottomRightAnchor = s_InGameUI.m_Buttons[2].gameObject;
        controller.m_DeactivatedListed.Add(controller.m_BottomRightAnchor);
        controller.m_BattleMenu = s_BattleMenu.gameObject;
        controller.m_DialogMenu = dialogMenu;
        flippyScript.m_TutorialController = controller;
    }

    /// <summary>Where the tutorial puts the first dragon (TutorialController), and where the player hatches
    /// the next two.</summary>
    public static readonly Vector3 TutorialDragon = new Vector3(9.5f, 0.0f, 9.5f);
    public static readonly Vector3 TutorialFirstDragon = new Vector3(9.5f, 0.0f, 11.5f);
    public static readonly Vector3 TutorialSecondDragon = new Vector3(5.5f, 0.0f, 15.5f);

    static DialogSet Dialogs(GameObject parent, string name, DialogMenu menu, int first, int last)
    {
        DialogSet set = Child(parent, name).AddComponent<DialogSet>();
        set.m_DialogMenu = menu;
        set.m_Dialogs = new DialogSet.Dialog[last - first + 1];
        for (int i = first; i <= last; i++)
        {
            DialogSet.Dialog dialog = new DialogSet.Dialog();
            dialog.portrait = "portrait_flippy";
            dialog.texKey = "Story_Dialog_" + i.ToString("00");
            set.m_Dialogs[i - first] = dialog;
        }
        return set;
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
        WithRenderer<MeshRenderer>(Child(go, "Mesh"));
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
        tower.m_Animation = go.AddComponent<Animation>();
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
                // the flames before the mouth, on while it attacks, hurt the creeps in them at every physics step
                GameObject area = Child(go, "Damage Area");
                BoxCollider areaBox = area.AddComponent<BoxCollider>();
                areaBox.isTrigger = true;
                areaBox.enabled = false;
                areaBox.center = new Vector3(0.0f, 0.5f, 1.0f);
                areaBox.size = new Vector3(1.0f, 1.0f, 2.0f);
                flames.m_DamageArea = areaBox;
                Relay(area, go, null, "InflictDamage", null);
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
            // the event on its idle clip makes the magic, once a loop
            ClipEvent clipEvent = go.AddComponent<ClipEvent>();
            clipEvent.m_FunctionName = "GenerateCurrency";
            clipEvent.m_ClipLength = 5.0f;
        }
        if (type == Tower.TowerType.Aura)
        {
            // the dragons that come within its attack area (a sphere of its attack range) attack faster; the area
            // moves with the dragon's kinematic Rigidbody, so it doesn't take in the dragon itself
            go.AddComponent<GameUnitModifier>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            tower.m_AttackArea = Child(go, "Aura Area");
            tower.m_AttackArea.AddComponent<SphereCollider>().isTrigger = true;
            Relay(tower.m_AttackArea, go, "AddAttackSpeed", null, "SubtractAttackSpeed");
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

    /// <summary>A trigger's relay: the objects that enter, stay in and leave it, as messages to the receiver.</summary>
    static void Relay(GameObject trigger, GameObject receiver, string enter, string stay, string exit)
    {
        TriggerMessenger messenger = trigger.AddComponent<TriggerMessenger>();
        messenger.m_Receiver = receiver;
        messenger.m_EnterMessage = enter;
        messenger.m_StayMessage = stay;
        messenger.m_ExitMessage = exit;
    }

    static GameUnitData DragonData(Tower.TowerType type)
    {
        // damage, range (cells), attack time (seconds)
        float[,] stats = {
            { 20.0f, 3.0f, 1.0f },   // Fire
            { 8.0f, 3.0f, 1.0f },    // Ice
            { 0.4f, 2.0f, 1.0f },    // Flamethrower (a hit at every physics step in its flames)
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
        GameObject mesh = Child(go, "Mesh");
        WithRenderer<MeshRenderer>(mesh);
        Child(go, "Shadow");
        Child(go, "Hit Node", new Vector3(0.0f, 0.5f, 0.0f));

        Creep creep = go.AddComponent<Creep>();
        creep.m_Type = type;
        creep.m_Animation = go.AddComponent<Animation>();
        creep.m_bIsFlyer = type == Creep.CreepType.Gargoyle || type == Creep.CreepType.CreepCrow;
        creep.m_ShowHealthBar = type != Creep.CreepType.CreepCrow;
        creep.m_HealthBarNode = Child(go, "Health Bar Node", new Vector3(0.0f, 1.5f, 0.0f)).transform;
        creep.m_LocalizedName = "Creep_" + type;
        creep.m_Description = "Creep_" + type + "_Description";
        creep.m_DeathSfx = new SoundBank.Sounds[0];

        // health and speed (cells a second) as the level editor shows them, and score
        float[] health = { 20f, 60f, 25f, 80f, 50f, 15f, 30f, 20f, 100f, 40f, 70f, 150f, 45f, GameDefines.StartingCreepCrowHealth };
        float[] speed = { 0.5f, 0.4f, 0.6f, 0.35f, 0.3f, 0.6f, 0.45f, 0.5f, 0.3f, 0.45f, 0.35f, 0.25f, 0.4f, 0.0f };
        int[] score = { 10, 20, 15, 25, 20, 10, 15, 15, 20, 15, 25, 30, 20, 50 };
        int t = (int)type;
        GameUnitData data = new GameUnitData();
        data.m_fHealth = data.m_fMaxHealth = health[t];
        data.m_fMovementSpeed = speed[t];
        data.m_ScoreValue = score[t];
        for (int i = 0; i < data.m_Resitances.Length; i++) data.m_Resitances[i] = 1.0f;
        creep.m_Data = data;

        if (type == Creep.CreepType.Goo) go.AddComponent<Subdivide>();
        if (type == Creep.CreepType.Bomber)
        {
            // a dragon coming within its range (a cell round it) starts its countdown; it explodes, stunning the
            // dragons in range, and dies without costing a life
            Exploder exploder = go.AddComponent<Exploder>();
            exploder.m_Meshes = new GameObject[] { mesh };
            exploder.m_ExplosionMessage = "Destruct";
            exploder.m_DeathMessageToSelf = "BomberExploded";
            GameObject range = Child(go, "Range");
            SphereCollider sphere = range.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 1.0f;
            Relay(range, go, "ObjectInRange", "StartExplosionCountdown", "ObjectOutOfRange");
            range.GetComponent<TriggerMessenger>().m_Layers = 1 << TowerLayer;
        }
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
                WithRenderer<MeshRenderer>(behaviour);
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
                // it hurts the creeps over it at every physics step
                hazard.m_HitData = new HitData(HitData.HitType.Physical, HitData.HitSource.Ability, 0.2f, 0.0f, false);
                BoxCollider spikes = behaviour.AddComponent<BoxCollider>();
                spikes.isTrigger = true;
                spikes.center = new Vector3(0.0f, 0.5f, 0.0f);
                spikes.size = new Vector3(0.8f, 1.0f, 0.8f);
                Relay(behaviour, behaviour, null, "Apply", null);
                ability.m_AbilityBehaviour = hazard;
                break;
        }
        return ability;
    }

    static Egg EggPrefab()
    {
        GameObject go = SceneKit.Prefab("Egg");
        WithRenderer<MeshRenderer>(go);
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

}
