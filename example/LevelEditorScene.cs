// The host's part: the LevelEditor scene as its scene file would hold it, made from the project's classes:
// the LevelEditor with its LevelSettingsManager, the catalogue of grid objects and themes
// (LevelConstructionData), its menus (editor, level settings, save/load, grid object options, advanced
// options, yes/no, input boxes, variable modifier), uploader, rules, Level_IO, the grid over its terrain,
// the 3d and GUI cameras, the entity factory's creep types, store and play service. Art is blank.
// The catalogue (FillConstructionData) is shared with the Main scene, which loads the levels with it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LevelEditorScene
{
    const int GuiLayer = 8;
    const int TerrainLayer = 10;
    const int CreepLayer = 11;

    /// <summary>Cells of the terrain along x (columns) and z (rows), as in the Main scene.</summary>
    public const int GridSize = 20;

    // the props' transition masks: a kind of prop has the same one in every theme
    const int RockMask = 1, TreeMask = 2, StarMask = 3, StartMask = 4, EndMask = 5, TriggerMask = 6,
                     GateMask = 7, SpikeMask = 8, CrowMask = 9;

    static readonly Color[] ThemeColors = { new Color(0.45f, 0.7f, 0.9f), new Color(0.85f, 0.9f, 1.0f), new Color(0.95f, 0.8f, 0.5f) };

    // made once per engine (prefabs outlive a scene): the catalogue and the creep types
    static GridObject[] s_GridObjects;
    static GameObject[] s_CreepTypes;

    public static void Build()
    {
        // cameras: the 3d one over the terrain (with the editor's RTS camera), the ortho one of the menus
        GameObject cameraObject = SceneKit.Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(GridSize * 0.5f, 22.0f, GridSize * 0.5f - 12.7f);
        cameraObject.transform.rotation = Quaternion.Euler(60.0f, 0.0f, 0.0f);
        Camera mainCamera = cameraObject.AddComponent<Camera>();
        AceRTSCamera rtsCamera = SceneKit.RTSCamera(cameraObject);
        rtsCamera.m_bScrollingEnabled = false;

        GameObject guiCameraObject = SceneKit.Obj("GUI Camera");
        guiCameraObject.layer = GuiLayer;
        guiCameraObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        Camera guiCamera = guiCameraObject.AddComponent<Camera>();
        guiCamera.orthographic = true;
        guiCamera.orthographicSize = 1.0f;
        guiCamera.cullingMask = 1 << GuiLayer;
        guiCamera.depth = 1.0f;

        // the terrain (its corner at the origin) and the grid over it
        GameObject terrain = SceneKit.Obj("Terrain");
        terrain.tag = "Terrain";
        terrain.layer = TerrainLayer;
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(GridSize * 0.5f, -0.05f, GridSize * 0.5f);
        ground.size = new Vector3(GridSize, 0.1f, GridSize);

        GameObject cellPlane = SceneKit.Prefab("Cell Plane");
        cellPlane.AddComponent<MeshRenderer>();
        AceGrid grid = SceneKit.Obj("Grid").AddComponent<AceGrid>();
        grid.m_Terrain = terrain;
        grid.m_CellPlane = cellPlane;
        grid.m_EditorMode = true;

        LevelConstructionData constructionData = SceneKit.Obj("Level Construction Data").AddComponent<LevelConstructionData>();
        FillConstructionData(constructionData);

        Water water = SceneKit.Obj("Water").AddComponent<Water>();
        water.gameObject.AddComponent<MeshRenderer>();

        Level_IO levelIO = SceneKit.Obj("Level IO").AddComponent<Level_IO>();
        levelIO.m_ConstructionData = constructionData;
        levelIO.m_Grid = grid;
        levelIO.m_Camera3d = mainCamera;
        levelIO.m_Water = water;

        GameEntityFactory factory = SceneKit.Obj("Entity Factory").AddComponent<GameEntityFactory>();
        factory.m_CreepTypes = CreepTypes();
        factory.CreepWaveDataTemplates = new CreepData[(int)Creep.CreepType.NUM_CREEP_TYPES];
        for (int i = 0; i < factory.CreepWaveDataTemplates.Length; i++)
        {
            factory.CreepWaveDataTemplates[i] = new CreepData();
            factory.CreepWaveDataTemplates[i].m_Type = (Creep.CreepType)i;
        }
        ScoreCalculator scoreCalculator = SceneKit.Obj("Score Calculator").AddComponent<ScoreCalculator>();

        SceneKit.Obj("Store").AddComponent<EpicDragonsStoreShopper>();
        SceneKit.Obj("Play Service").AddComponent<EpicDragonsPlayServiceGame>();

        // the editor and its helpers
        GameObject editorObject = SceneKit.Obj("Level Editor");
        LevelEditor editor = editorObject.AddComponent<LevelEditor>();
        LevelSettingsManager settingsManager = editorObject.AddComponent<LevelSettingsManager>();

        GridMediator gridMediator = SceneKit.Obj("Grid Mediator").AddComponent<GridMediator>();
        gridMediator.m_Grid = grid;
        AceAStarPathFinder pathFinder = SceneKit.Obj("Path Finder").AddComponent<AceAStarPathFinder>();
        pathFinder.m_Grid = grid;
        LevelRules rules = SceneKit.Obj("Level Rules").AddComponent<LevelRules>();
        rules.m_Grid = grid;
        rules.m_PathFinder = pathFinder;
        rules.m_Editor = editor;
        LevelDispatcher dispatcher = SceneKit.Obj("Level Dispatcher").AddComponent<LevelDispatcher>();
        AceScreenShotTaker photographer = SceneKit.Obj("Screen Shot Taker").AddComponent<AceScreenShotTaker>();
        LevelUploader uploader = SceneKit.Obj("Level Uploader").AddComponent<LevelUploader>();
        uploader.m_LevelDispatcher = dispatcher;
        uploader.m_LevelRules = rules;
        uploader.m_Photographer = photographer;
        uploader.m_Grid = grid;
        SpawnLocationController spawnController = SceneKit.Obj("Spawn Location Controller").AddComponent<SpawnLocationController>();

        GameObject handlerObject = SceneKit.Obj("Advanced Options Rule Handler");
        GridObjectAdvancedOptionsRuleHandler ruleHandler = handlerObject.AddComponent<GridObjectAdvancedOptionsRuleHandler>();
        ruleHandler.m_LevelEditor = editor;
        ruleHandler.m_GridMediator = gridMediator;
        ruleHandler.m_EndPortal = constructionData.GetGridObjectByName("EndPortal");
        ruleHandler.m_Gate = constructionData.GetGridObjectByName("Gate");

        // the menus
        YesNoMenu yesNoMenu = BuildYesNoMenu();
        InputBoxMenu levelNameMenu = BuildInputBoxMenu("LevelNameMenu");
        InputBoxMenu feedbackMenu = BuildInputBoxMenu("FeedbackMenu");
        LevelEditorMenu editorMenu = BuildLevelEditorMenu(editorObject, constructionData, yesNoMenu, feedbackMenu);
        LevelSettingsMenu settingsMenu = BuildLevelSettingsMenu(editorObject, editorMenu, factory);
        editorMenu.m_LevelSettingsMenu = settingsMenu;
        SaveLoadMenu saveLoadMenu = BuildSaveLoadMenu(editorObject, yesNoMenu);
        GridObjectOptionsMenu optionsMenu = BuildGridObjectOptionsMenu(editorObject);
        GridObjectAdvancedOptionsMenu advancedMenu = BuildAdvancedOptionsMenu(handlerObject, guiCamera);
        VariableModifierMenu varModMenu = BuildVariableModifierMenu(editorObject);

        uploader.m_YesNoMenu = yesNoMenu;
        ruleHandler.m_AdvancedOptionsMenu = advancedMenu;
        ruleHandler.m_YesNoMenu = yesNoMenu;

        settingsManager.m_LevelSettingsMenu = settingsMenu;
        settingsManager.m_ConstructionData = constructionData;
        settingsManager.m_ScoreCalculator = scoreCalculator;

        editor.m_Grid = grid;
        editor.m_RTSCamera = rtsCamera;
        editor.m_LevelIO = levelIO;
        editor.m_Camera = mainCamera;
        editor.m_OrthCamera = guiCamera;
        editor.m_LevelEditorMenu = editorMenu;
        editor.m_SaveLoadMenu = saveLoadMenu;
        editor.m_GridObjectOptionsMenu = optionsMenu;
        editor.m_ConstructionData = constructionData;
        editor.m_LevelSettingsManager = settingsManager;
        editor.m_Water = water;
        editor.m_YesNoMenu = yesNoMenu;
        editor.m_LevelNameMenu = levelNameMenu;
        editor.m_SpawnController = spawnController;
        editor.m_AdvancedOptionsRuleHandler = ruleHandler;
        editor.m_VarModMenu = varModMenu;
        editor.m_GridMediator = gridMediator;
        editor.m_LevelDispatcher = dispatcher;
        editor.m_LevelUploader = uploader;
        editor.m_LevelRules = rules;

        SceneKit.Activate();
    }

    // The catalogue ------------------------------------------------------------------------------

    /// <summary>The themes (texture sets, named as the store's themes) and the grid objects: stone, grass and
    /// cliffs of the ground, plateaus (stone of level 1) and their cliffs, one of each transition mask; the
    /// eraser; the props: a rock and a tree of each theme, star, start and end portals, trigger (rune
    /// stone), gate, sinking spike and creep crow.</summary>
    public static void FillConstructionData(LevelConstructionData data)
    {
        data.m_TextureSets = new LevelConstructionData.LevelEditorSkinData[(int)EpicDragonsStoreProductStock.Themes.NUM_THEMES];
        for (int i = 0; i < data.m_TextureSets.Length; i++)
        {
            LevelConstructionData.LevelEditorSkinData skin = new LevelConstructionData.LevelEditorSkinData();
            skin.m_DisplayName = ((EpicDragonsStoreProductStock.Themes)i).ToString();
            skin.m_CameraBgColor = ThemeColors[i];
            skin.m_TerrainMat = new Material(Shader.Find(skin.m_DisplayName + "_terrain"));
            skin.m_PropMat = new Material(Shader.Find(skin.m_DisplayName + "_props"));
            data.m_TextureSets[i] = skin;
        }

        if (s_GridObjects == null || s_GridObjects[0] == null)
        {
            s_GridObjects = MakeGridObjects();
        }
        data.m_GridObjects = s_GridObjects;
    }

    static GridObject[] MakeGridObjects()
    {
        GridCell.CellFlags path = GridCell.CellFlags.Walkable | GridCell.CellFlags.OriginallyWalkable | GridCell.CellFlags.Flyable;
        GridCell.CellFlags floor = path | GridCell.CellFlags.Buildable;
        List<GridObject> objects = new List<GridObject>();

        // the plain tile (mask 0) of each kind comes first: the brushes paint it
        for (int mask = 0; mask <= GridObject.AllTransitionFlagsOnValue(); mask++)
        {
            objects.Add(Tile("Stone_" + mask, "Stone", GridObject.GridObjectType.Stone, 0, mask, floor));
            objects.Add(Tile("Grass_" + mask, "Grass", GridObject.GridObjectType.Grass, 0, mask, floor));
            objects.Add(Tile("Cliff_" + mask, "Cliff", GridObject.GridObjectType.Cliff, 0, mask, GridCell.CellFlags.Flyable));
            objects.Add(Tile("Plateau_" + mask, "Plateau", GridObject.GridObjectType.Stone, 1, mask, GridCell.CellFlags.Buildable | GridCell.CellFlags.Flyable));
            objects.Add(Tile("PlateauCliff_" + mask, "Plateau Cliff", GridObject.GridObjectType.Cliff, 1, mask, GridCell.CellFlags.Flyable));
        }
        objects.Add(Tile("Eraser", "Eraser", GridObject.GridObjectType.Eraser, 0, 0, 0));

        for (int i = 0; i < (int)EpicDragonsStoreProductStock.Themes.NUM_THEMES; i++)
        {
            string theme = ((EpicDragonsStoreProductStock.Themes)i).ToString();
            GridObject rock = Prop("Rock_" + theme, "Rock", RockMask, GridCell.CellFlags.Flyable, GridObject.GridObjectFlags.Rotateable);
            rock.ThemeName = theme;
            objects.Add(rock);
            GridObject tree = Prop("Tree_" + theme, "Tree", TreeMask, GridCell.CellFlags.Flyable, GridObject.GridObjectFlags.Rotateable);
            tree.ThemeName = theme;
            objects.Add(tree);
        }

        // stars: creeps that walk over one take it
        GridObject star = Prop("Star", "Star", StarMask, floor, GridObject.GridObjectFlags.LimitedAmount | GridObject.GridObjectFlags.Immutable_Material);
        star.Limit = 3;
        Interactable collectible = star.gameObject.AddComponent<Interactable>();
        collectible.m_Type = Interactable.InteractableType.Star;
        collectible.m_AllowedColliders = 1 << CreepLayer;
        collectible.m_SetGridCellBuildableAfterInteraction = false;
        TriggerArea(star.gameObject);
        objects.Add(star);

        // portals: a start point chooses its end point's place (advanced options); both take the colour's mesh
        GridObject start = Prop("StartPortal", "Start Point", StartMask, path | GridCell.CellFlags.StartPoint,
                                GridObject.GridObjectFlags.AdvancedOptions | GridObject.GridObjectFlags.Connector |
                                GridObject.GridObjectFlags.LimitedAmount | GridObject.GridObjectFlags.Immutable_Material);
        start.Limit = (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS;
        start.gameObject.AddComponent<GridObjectAdvancedOption>().m_AdvancedType = GridObjectAdvancedOptionsMenu.AdvancedType.Portal;
        GridObject end = Prop("EndPortal", "End Point", EndMask, path | GridCell.CellFlags.EndPoint,
                              GridObject.GridObjectFlags.Connector | GridObject.GridObjectFlags.Immutable_Material);
        foreach (GridObject portal in new GridObject[] { start, end })
        {
            for (int i = 0; i < (int)SpawnLocationController.SpawnLocationColors.MAX_SPAWN_LOCATIONS; i++)
            {
                SceneKit.Obj("Mesh_" + (SpawnLocationController.SpawnLocationColors)i, portal.transform);
            }
            portal.gameObject.AddComponent<SpawnLocation>();
            portal.gameObject.AddComponent<DestroyLink>();
            objects.Add(portal);
        }

        // the trigger (rune stone): a creep stepping on it opens the gate it is linked to
        GridObject trigger = Prop("Trigger", "Rune Stone", TriggerMask, path,
                                  GridObject.GridObjectFlags.AdvancedOptions | GridObject.GridObjectFlags.Connector);
        trigger.gameObject.AddComponent<GridObjectAdvancedOption>().m_AdvancedType = GridObjectAdvancedOptionsMenu.AdvancedType.Switch;
        trigger.gameObject.AddComponent<DestroyLink>();
        trigger.gameObject.AddComponent<Switch>();
        Interactable pressure = trigger.gameObject.AddComponent<Interactable>();
        pressure.m_Type = Interactable.InteractableType.Switch;
        pressure.m_AllowedColliders = 1 << CreepLayer;
        pressure.m_InteractedWithReceiver = trigger.gameObject;
        pressure.m_InteractedWithReceiverFunction = "TurnOn";
        pressure.m_DestroyAfterInteraction = false;
        pressure.m_SetGridCellBuildableAfterInteraction = false;
        TriggerArea(trigger.gameObject);
        trigger.gameObject.AddComponent<LevelEditorFeature>().m_Type = EpicDragonsStoreProductStock.EditorPropType.rune_stone;
        objects.Add(trigger);

        GridObject gate = Prop("Gate", "Gate", GateMask, GridCell.CellFlags.Flyable, GridObject.GridObjectFlags.Connector);
        gate.gameObject.AddComponent<DestroyLink>();
        gate.gameObject.AddComponent<Animator>();
        PathOpener opener = gate.gameObject.AddComponent<PathOpener>();
        opener.m_Animator = gate.GetComponent<Animator>();
        opener.m_OpenPathAnim = "Open";
        objects.Add(gate);

        // the sinking spike blocks its cell until it sinks (its time set in the editor)
        GridObject spike = Prop("SinkingSpike", "Sinking Spike", SpikeMask, GridCell.CellFlags.Flyable,
                                GridObject.GridObjectFlags.AdvancedOptions | GridObject.GridObjectFlags.Rotateable);
        spike.gameObject.AddComponent<Sinker>();
        spike.gameObject.AddComponent<LevelEditorFeature>().m_Type = EpicDragonsStoreProductStock.EditorPropType.sinking_spike;
        objects.Add(spike);

        // the creep crow: a creep that stays where it is and draws the dragons' attacks (its health set in the editor)
        GridObject crow = Prop("CreepCrow", "Creep Crow", CrowMask, GridCell.CellFlags.Flyable, GridObject.GridObjectFlags.AdvancedOptions);
        Creep crowCreep = crow.gameObject.AddComponent<Creep>();
        crowCreep.m_Type = Creep.CreepType.CreepCrow;
        crowCreep.m_Data = CreepData(GameDefines.StartingCreepCrowHealth, 0.0f);
        crowCreep.m_Animation = crow.gameObject.AddComponent<Animation>();
        crowCreep.m_DeathSfx = new SoundBank.Sounds[0];
        crow.gameObject.AddComponent<Animator>();
        crow.gameObject.AddComponent<AudioSource>();
        crow.gameObject.layer = CreepLayer;
        crow.gameObject.AddComponent<BoxCollider>().center = new Vector3(0.0f, 0.5f, 0.0f);
        crow.gameObject.AddComponent<Taunter>();
        crow.gameObject.AddComponent<LevelEditorFeature>().m_Type = EpicDragonsStoreProductStock.EditorPropType.creep_crow;
        objects.Add(crow);

        return objects.ToArray();
    }

    static GridObject Tile(string name, string displayName, GridObject.GridObjectType type, int level, int mask, GridCell.CellFlags flags)
    {
        GameObject go = SceneKit.Prefab(name);
        go.AddComponent<MeshRenderer>();
        GridObject gridObject = go.AddComponent<GridObject>();
        gridObject.DisplayName = displayName;
        gridObject.ObjectType = type;
        gridObject.Level = level;
        gridObject.TransitionMaskFlags = (GridObject.TransitionMask)mask;
        gridObject.CellFlags = flags;
        gridObject.GOFlags = 0;
        return gridObject;
    }

    static GridObject Prop(string name, string displayName, int mask, GridCell.CellFlags flags, GridObject.GridObjectFlags goFlags)
    {
        GridObject gridObject = Tile(name, displayName, GridObject.GridObjectType.Prop, 0, mask, flags);
        gridObject.GOFlags = goFlags;
        return gridObject;
    }

    static void TriggerArea(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0.0f, 0.5f, 0.0f);
        box.size = new Vector3(0.5f, 1.0f, 0.5f);
    }

    // The creep types that the level settings menu shows (base health and speed, name) -------------

    static readonly float[] CreepHealth = { 20f, 60f, 25f, 80f, 50f, 15f, 30f, 20f, 100f, 40f, 70f, 150f, 45f, GameDefines.StartingCreepCrowHealth };
    static readonly float[] CreepSpeed = { 0.5f, 0.4f, 0.6f, 0.35f, 0.3f, 0.6f, 0.45f, 0.5f, 0.3f, 0.45f, 0.35f, 0.25f, 0.4f, 0.0f };

    static GameObject[] CreepTypes()
    {
        if (s_CreepTypes == null || s_CreepTypes[0] == null)
        {
            s_CreepTypes = new GameObject[(int)Creep.CreepType.NUM_CREEP_TYPES];
            for (int i = 0; i < s_CreepTypes.Length; i++)
            {
                Creep.CreepType type = (Creep.CreepType)i;
                GameObject go = SceneKit.Prefab("Creep_" + type);
                Creep creep = go.AddComponent<Creep>();
                creep.m_Type = type;
                creep.m_Data = CreepData(CreepHealth[i], CreepSpeed[i]);
                creep.m_LocalizedName = type.ToString().Replace('_', ' ');
                creep.m_Description = "Creep_" + type;
                creep.m_DeathSfx = new SoundBank.Sounds[0];
                s_CreepTypes[i] = go;
            }
        }
        return s_CreepTypes;
    }

    static GameUnitData CreepData(float health, float speed)
    {
        GameUnitData data = new GameUnitData();
        data.m_fHealth = health;
        data.m_fMaxHealth = health;
        data.m_fMovementSpeed = speed;
        for (int i = 0; i < data.m_Resitances.Length; i++) data.m_Resitances[i] = 1.0f;
        return data;
    }

    // Widgets ------------------------------------------------------------------------------------

    static GameObject Child(Component parent, string name)
    {
        return SceneKit.Obj(name, parent.transform);
    }

    /// <summary>Wires a widget's click to a handler, as the scene's UIButtonMessage does.</summary>
    static void Wire(Component widget, GameObject target, string functionName)
    {
        UIButtonMessage message = widget.gameObject.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
    }

    static MenuItemButton Button(Transform parent, string name, GameObject target, string functionName)
    {
        MenuItemButton button = SceneKit.Add<MenuItemButton>(SceneKit.Obj(name, parent));
        if (functionName != null) Wire(button, target, functionName);
        return button;
    }

    /// <summary>A toggle: the checkbox on its own object (a click toggles it), told to the receiver.</summary>
    static ToggleButton Toggle(Transform parent, string name, Transform radioRoot, GameObject receiver, string functionName)
    {
        GameObject go = SceneKit.Obj(name, parent);
        UICheckbox checkbox = go.AddComponent<UICheckbox>();
        checkbox.radioButtonRoot = radioRoot;
        checkbox.eventReceiver = receiver;
        checkbox.functionName = functionName;
        ToggleButton toggle = go.AddComponent<ToggleButton>();
        toggle.m_ToggleButton = checkbox;
        SceneKit.Fill(toggle);
        return toggle;
    }

    static AceMenuItemComboBox Combo(Transform parent, string name, GameObject receiver, string functionName, string[] items)
    {
        AceMenuItemComboBox combo = SceneKit.Add<AceMenuItemComboBox>(SceneKit.Obj(name, parent));
        combo.m_EventReceiver = receiver;
        combo.m_FunctionName = functionName;
        combo.m_Items.AddRange(items);
        return combo;
    }

    static AceMenuItemText Text(Transform parent, string name)
    {
        return SceneKit.Add<AceMenuItemText>(SceneKit.Obj(name, parent));
    }

    static UIPanel Panel(Transform parent, string name, bool shown)
    {
        UIPanel panel = SceneKit.Obj(name, parent).AddComponent<UIPanel>();
        panel.gameObject.SetActive(shown);
        return panel;
    }

    static string[] Names(Type enumType)
    {
        List<string> names = new List<string>();
        foreach (string name in Enum.GetNames(enumType))
        {
            if (!name.StartsWith("NUM_") && !name.StartsWith("MAX_")) names.Add(name);
        }
        return names.ToArray();
    }

    // Menus --------------------------------------------------------------------------------------

    static YesNoMenu BuildYesNoMenu()
    {
        YesNoMenu menu = SceneKit.Menu<YesNoMenu>("YesNoMenu", null, true);
        menu.gameObject.layer = GuiLayer;
        menu.m_TextItems = new AceMenuItemText[] { Text(menu.m_MainPanel.transform, "Text") };
        string[] handlers = { "OnYesPressed", "OnNoPressed", "OnYesPressed" };
        for (int i = 0; i < menu.m_Buttons.Length; i++)
        {
            menu.m_Buttons[i].transform.parent = menu.m_MainPanel.transform;
            Wire(menu.m_Buttons[i], menu.gameObject, handlers[i]);
        }
        menu.m_MainPanel.gameObject.SetActive(false);
        return menu;
    }

    static InputBoxMenu BuildInputBoxMenu(string name)
    {
        InputBoxMenu menu = SceneKit.Menu<InputBoxMenu>(name, null, false);
        Button(menu.transform, "Submit", menu.gameObject, "OnSubmitPressed");
        return menu;
    }

    static VariableModifierMenu BuildVariableModifierMenu(GameObject world)
    {
        VariableModifierMenu menu = SceneKit.Menu<VariableModifierMenu>("VariableModifierMenu", null, false);
        menu.m_World = world;
        Button(menu.transform, "Increase", menu.gameObject, "OnIncrease");
        Button(menu.transform, "Decrease", menu.gameObject, "OnDecrease");
        Button(menu.transform, "Close", menu.gameObject, "CloseMenu");
        return menu;
    }

    static LevelEditorMenu BuildLevelEditorMenu(GameObject world, LevelConstructionData constructionData, YesNoMenu yesNoMenu, InputBoxMenu feedbackMenu)
    {
        LevelEditorMenu menu = SceneKit.Menu<LevelEditorMenu>("LevelEditorMenu", null, true);
        GameObject go = menu.gameObject;
        go.layer = GuiLayer;
        menu.m_World = world;
        menu.m_YesNoMenu = yesNoMenu;
        menu.m_FeedbackMenu = feedbackMenu;
        Wire(menu.m_Buttons[2], go, "OnShowGridObjectSelection");
        Wire(menu.m_Buttons[3], go, "ShowFeedbackMenu");

        string[] pencilNames = { "Stone", "Grass", "Rock", "Tree", "Plateau", "Start Point", "End Point", "Star" };
        menu.m_ComboBoxes = new AceMenuItemComboBox[] {
            Combo(go.transform, "GridObjectSelection", world, "OnGridObjectSelectionChange", pencilNames),
            Combo(go.transform, "TextureSelection", world, "SetTheme", Names(typeof(EpicDragonsStoreProductStock.Themes))),
            Combo(go.transform, "FileMenu", null, null, new string[0]),
            Combo(go.transform, "GridObjectCategory", null, null, new string[] { "Pencil", "Trigger" }) };

        // the file options pop up from the option toggle
        string[] options = { "Main_Menu", "New", "Open", "Play_Test", "Save", "Theme", "Settings", "Upload" };
        string[] optionHandlers = { "OnMainMenuButtonPressed", "OnNewButtonPressed", "OnOpenButtonPressed", "OnPlayTestButtonPressed",
                                    "OnSaveButtonPressed", "OnThemeButtonPressed", "OnWaveSettingsButtonPressed", "OnUploadLevelButtonPressed" };
        GameObject optionsParent = Child(menu, "Options");
        menu.m_Options = new MenuItemButton[options.Length];
        for (int i = 0; i < options.Length; i++)
        {
            menu.m_Options[i] = PopUpButton(optionsParent.transform, options[i], go, optionHandlers[i], i);
        }
        AddCheckbox(menu.m_OptionToggle, go, "OnOptionsMenu");

        // the brushes
        GameObject brushes = Child(menu, "Brushes");
        menu.m_Brushes = new MenuItemButton[] {
            PopUpButton(brushes.transform, "Pencil", go, "OnPencilSelected", 0),
            PopUpButton(brushes.transform, "Trigger", go, "OnTriggerSelected", 1),
            PopUp(menu.m_Eraser, go, "OnEraserSelected", 2), PopUp(menu.m_CameraPan, go, "OnCameraPanSelected", 3) };
        AddCheckbox(menu.m_SelectedBrush, go, "OnBrushMenu");

        // the grid objects of each brush, chosen by their toggles (a side panel)
        GameObject pencilSet = Child(menu, "PencilSet");
        pencilSet.transform.localPosition = new Vector3(-1.25f, 0.8f, 0.0f);
        string[] pencilObjects = { "Stone", "Grass", "Rock", "Tree", "Plateau", "Start", "End", "Star" };
        menu.m_PropButtons = new ToggleButton[pencilObjects.Length];
        for (int i = 0; i < pencilObjects.Length; i++)
        {
            menu.m_PropButtons[i] = GridObjectToggle(pencilSet.transform, pencilObjects[i], constructionData.GetGridObjectByDisplayName(pencilNames[i]), go, i);
        }
        menu.m_PropButtons[0].IsChecked = true;

        GameObject triggerSet = Child(menu, "TriggerSet");
        triggerSet.transform.localPosition = new Vector3(-1.25f, 0.8f, 0.0f);
        string[] triggerObjects = { "RuneStone", "SinkingSpike", "CreepCrow" };
        string[] triggerNames = { "Trigger", "SinkingSpike", "CreepCrow" };
        EpicDragonsStoreProductStock.EditorPropType[] triggerTypes = { EpicDragonsStoreProductStock.EditorPropType.rune_stone,
            EpicDragonsStoreProductStock.EditorPropType.sinking_spike, EpicDragonsStoreProductStock.EditorPropType.creep_crow };
        for (int i = 0; i < triggerObjects.Length; i++)
        {
            ToggleButton toggle = GridObjectToggle(triggerSet.transform, triggerObjects[i], constructionData.GetGridObjectByName(triggerNames[i]), go, i);

            // a paid prop stays locked until it is bought
            LockedItemUI_Prop locked = toggle.transform.parent.gameObject.AddComponent<LockedItemUI_Prop>();
            locked.m_Type = triggerTypes[i];
            locked.m_PopUpMenu = yesNoMenu;
            locked.m_UnlockedCollider = toggle.collider;
            locked.m_ItemDescriptionKey = "Prop_" + triggerTypes[i];
            locked.m_LockButton = Button(toggle.transform.parent, "Lock", locked.gameObject, "OnLockInteraction");
        }
        triggerSet.SetActive(false);
        menu.m_GridObjectSets = new GameObject[] { pencilSet, triggerSet };

        // the themes
        Transform themePanel = menu.m_ThemeSelectPanel.transform;
        menu.m_ThemeOptions = new ThemeOption[(int)EpicDragonsStoreProductStock.Themes.NUM_THEMES];
        for (int i = 0; i < menu.m_ThemeOptions.Length; i++)
        {
            EpicDragonsStoreProductStock.Themes theme = (EpicDragonsStoreProductStock.Themes)i;
            ThemeOption option = SceneKit.Add<ThemeOption>(SceneKit.Obj(theme.ToString(), themePanel));
            option.m_ThemeType = theme;
            option.m_Receiver = go;
            AddCheckbox(option.m_Toggle, null, null).radioButtonRoot = themePanel;
            option.m_Toggle.IsChecked = (i == 0);
            Wire(option.m_UseButton, option.gameObject, "Use");
            LockedItemUI_Theme locked = option.gameObject.AddComponent<LockedItemUI_Theme>();
            locked.m_Type = theme;
            locked.m_PopUpMenu = yesNoMenu;
            locked.m_LockButton = option.m_BuyButton;
            locked.m_ItemDescriptionKey = new string[] { TextKeys.Theme_Highlands, TextKeys.Theme_Snowlands, TextKeys.Theme_Desert }[i];
            Wire(option.m_BuyButton, option.gameObject, "OnLockInteraction");
            menu.m_ThemeOptions[i] = option;
        }
        Button(themePanel, "Close", go, "HideThemeSelectPanel");
        menu.m_ThemeSelectPanel.gameObject.SetActive(false);
        menu.m_GridObjectPanel.gameObject.SetActive(false);
        return menu;
    }

    /// <summary>A toggle made for a field: its checkbox is the one on its own object (that a click toggles).</summary>
    static UICheckbox AddCheckbox(ToggleButton toggle, GameObject receiver, string functionName)
    {
        UICheckbox checkbox = toggle.GetComponent<UICheckbox>();
        toggle.m_ToggleButton = checkbox;
        checkbox.eventReceiver = receiver;
        checkbox.functionName = functionName;
        return checkbox;
    }

    /// <summary>A button of a pop-up (options, brushes): hidden until the pop-up opens, moved by its tween.</summary>
    static MenuItemButton PopUpButton(Transform parent, string name, GameObject menu, string functionName, int index)
    {
        return PopUp(Button(parent, name, null, null), menu, functionName, index);
    }

    static MenuItemButton PopUp(MenuItemButton button, GameObject menu, string functionName, int index)
    {
        Wire(button, menu, functionName);
        button.m_bShowByDefault = false;
        TweenPosition tween = button.gameObject.AddComponent<TweenPosition>();
        tween.duration = 0.2f;
        tween.to = new Vector3(0.0f, 55.0f + 150.0f * index, 0.0f);
        tween.enabled = false;
        return button;
    }

    /// <summary>A grid object's toggle: its parent names the grid object; a click selects it.</summary>
    static ToggleButton GridObjectToggle(Transform set, string name, GridObject gridObject, GameObject menu, int index)
    {
        GameObject holder = SceneKit.Obj(name, set);
        holder.layer = GuiLayer;
        holder.transform.localPosition = new Vector3(0.0f, -0.12f * index, 0.0f);
        holder.AddComponent<GridObjectReference>().m_GridObject = gridObject;
        ToggleButton toggle = Toggle(holder.transform, name, set, null, null);
        toggle.gameObject.layer = GuiLayer;
        toggle.transform.localPosition = Vector3.zero;
        toggle.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.01f);
        Wire(toggle, menu, "OnObjectSelected");
        return toggle;
    }

    static LevelSettingsMenu BuildLevelSettingsMenu(GameObject world, LevelEditorMenu editorMenu, GameEntityFactory factory)
    {
        LevelSettingsMenu menu = SceneKit.Menu<LevelSettingsMenu>("LevelSettingsMenu", null, false);
        GameObject go = menu.gameObject;
        go.layer = GuiLayer;
        menu.m_World = world;
        menu.m_LevelEditorMenu = editorMenu;
        menu.m_EnityFactory = factory;

        string[] buttonHandlers = { "OnAddCreep", "OnCopyCreep", "OnDeleteCreep", "OnAddWave", "OnDeleteWave", null, null,
                                    "SelectCreepButtonPressed", "OnHealthMinus", "OnHealthPlus", "OnSpeedMinus", "OnSpeedPlus",
                                    "OnSpawnDelayMinus", "OnSpawnDelayPlus" };
        for (int i = 0; i < buttonHandlers.Length; i++)
        {
            if (buttonHandlers[i] != null) Wire(menu.m_Buttons[i], go, buttonHandlers[i]);
        }
        string[] moreButtons = { "OnMinusStartingGold", "OnPlusStartingGold", "OnWeatherChanceMinus", "OnWeatherChancePlus",
                                 "OnInitialWaveDelayMinus", "OnInitialWaveDelayPlus", "OnSaveStoryText", "OnClearStoryText",
                                 "OnStoryDelayMinus", "OnStoryDelayPlus", "OnStoryCreepIndexMinus", "OnStoryCreepIndexPlus", "CloseMenu" };
        foreach (string handler in moreButtons)
        {
            Button(go.transform, handler.StartsWith("On") ? handler.Substring(2) : handler, go, handler);
        }

        menu.m_ComboBoxes = new AceMenuItemComboBox[] {
            Combo(go.transform, "Wave_Selection", go, "OnWaveSelectionChanged", new string[0]),
            Combo(go.transform, "Tab_Selection", go, "OnTabSelectionChanged", new string[] { "Creeps", "Settings", "Storyline", "All Waves" }),
            Combo(go.transform, "File_Menu", null, null, new string[0]),
            Combo(go.transform, "Creep_Type_Selection", null, null, new string[0]),
            Combo(go.transform, "Weather_Type_Selection", go, "OnWeatherSelected", Names(typeof(WeatherController.WeatherType))),
            Combo(go.transform, "Story_ShowTime_Selection", go, "OnStoryTypeSelectionChanged", Names(typeof(StoryData.ShowTime))),
            Combo(go.transform, "Creep_Spawn_Location_Selection", null, null, Names(typeof(SpawnLocationController.SpawnLocationColors))) };

        menu.m_Panels = new UIPanel[] { Panel(go.transform, "CreepsPanel", true), Panel(go.transform, "SettingsPanel", false),
                                        Panel(go.transform, "StorylinePanel", false), Panel(go.transform, "AllWavesPanel", false) };
        menu.m_TextInput = new AceInputBox[] { SceneKit.Add<AceInputBox>(SceneKit.Obj("Story", go.transform)),
                                               SceneKit.Add<AceInputBox>(SceneKit.Obj("Level_Name", go.transform)) };
        menu.m_StoryOptions = Child(menu, "StoryOptions");
        menu.m_StoryCreepIndexOption = Child(menu, "StoryCreepIndexOption");

        // the list items: templates in the scene, copied into their grids
        CreepPortraitTemplate(menu.m_CreepPortraitTemplate.gameObject, menu);
        CreepPortraitTemplate(menu.m_WaveCreepTemplate.gameObject, menu);
        GameObject wave = menu.m_WaveTemplate.gameObject;
        wave.AddComponent<ListItem>();
        WaveStatsUI waveStats = SceneKit.Add<WaveStatsUI>(wave);
        waveStats.m_LevelSettingsMenu = menu;
        waveStats.m_ItemId = wave.GetComponent<ListItem>();
        menu.m_WaveTemplate.draggablePanel = Child(menu, "AllWavesDragPanel").AddComponent<UIDraggablePanel>();
        menu.m_WeatherTypeTemplate.gameObject.AddComponent<ListItem>();
        foreach (UIDragPanelContents template in new UIDragPanelContents[] { menu.m_CreepPortraitTemplate, menu.m_WaveCreepTemplate, menu.m_WaveTemplate, menu.m_WeatherTypeTemplate })
        {
            template.gameObject.SetActive(false);
        }

        // the creep types to choose from
        for (int i = 0; i < (int)Creep.CreepType.CreepCrow; i++)
        {
            Creep.CreepType type = (Creep.CreepType)i;
            ToggleButton toggle = Toggle(menu.m_CreepSelectionPanel.transform, type.ToString(), menu.m_CreepSelectionPanel.transform, null, null);
            toggle.gameObject.AddComponent<CreepTypeSelection>().m_CreepType = type;
            toggle.m_Background.spriteName = "Portrait_" + type;
            Wire(toggle, go, "OnCreepTypeChanged");
            if (i == 0)
            {
                menu.m_CreepTypeSelection = toggle.GetComponent<CreepTypeSelection>();
                toggle.IsChecked = true;
            }
        }
        Button(menu.m_CreepSelectionPanel.transform, "Accept", go, "OnAcceptCreepSelection");
        Button(menu.m_CreepSelectionPanel.transform, "Cancel", go, "OnCancelCreepSelection");
        menu.m_CreepSelectionPanel.gameObject.SetActive(false);
        menu.m_CreepStatsPanel.gameObject.SetActive(false);

        // the spawn portal of the selected creep
        string[] spawnHandlers = { "OnSetCreepSpawnLocation00", "OnSetCreepSpawnLocation01", "OnSetCreepSpawnLocation02" };
        menu.m_CreepSpawnLocationToggles = new ToggleButton[spawnHandlers.Length];
        for (int i = 0; i < spawnHandlers.Length; i++)
        {
            string color = ((SpawnLocationController.SpawnLocationColors)i).ToString();
            menu.m_CreepSpawnLocationToggles[i] = Toggle(go.transform, "Spawn" + color, go.transform, null, null);
            Wire(menu.m_CreepSpawnLocationToggles[i], go, spawnHandlers[i]);
        }
        return menu;
    }

    static void CreepPortraitTemplate(GameObject go, LevelSettingsMenu menu)
    {
        ListItem item = go.AddComponent<ListItem>();
        CreepPortrait portrait = SceneKit.Add<CreepPortrait>(go);
        portrait.m_PortraitId = item;
        portrait.m_LevelSettingsMenu = menu;
        Wire(portrait.m_MinusLinePosButton, go, "OnLinePositionMinus");
        Wire(portrait.m_PlusLinePosButton, go, "OnLinePositionPlus");
        AddCheckbox(portrait.m_Portrait, null, null);
        Wire(portrait.m_Portrait, menu.gameObject, "OnCreepSelected");
    }

    static SaveLoadMenu BuildSaveLoadMenu(GameObject world, YesNoMenu yesNoMenu)
    {
        SaveLoadMenu menu = SceneKit.Menu<SaveLoadMenu>("SaveLoadMenu", null, false);
        GameObject go = menu.gameObject;
        go.layer = GuiLayer;
        menu.m_World = world;
        menu.m_YesNoMenu = yesNoMenu;
        string[] handlers = { "OnCancelPressed", "OnOpenPressed", "OnSavePressed" };
        for (int i = 0; i < handlers.Length; i++)
        {
            MainScene.Clickable(menu.m_Buttons[i], go, handlers[i]);
        }
        Button(go.transform, "Delete", go, "OnDeletePressed");

        // a file of the list: a toggle of the list's radio group, its label the file's name
        GameObject item = menu.m_ListItemPrefab.gameObject;
        UICheckbox checkbox = item.AddComponent<UICheckbox>();
        checkbox.radioButtonRoot = menu.m_Grid.transform;
        checkbox.eventReceiver = go;
        checkbox.functionName = "FileSelected";
        ToggleButton toggle = item.AddComponent<ToggleButton>();
        toggle.m_ToggleButton = checkbox;
        SceneKit.Fill(toggle);
        item.SetActive(false);
        return menu;
    }

    static GridObjectOptionsMenu BuildGridObjectOptionsMenu(GameObject world)
    {
        GridObjectOptionsMenu menu = SceneKit.Menu<GridObjectOptionsMenu>("GridObjectOptionsMenu", null, false);
        menu.m_World = world;
        UIPanel spawnPanel = Panel(menu.m_MainPanel.transform, "SpawnPanel", false);
        menu.m_Panels = new UIPanel[] { spawnPanel };
        menu.m_ComboBoxes = new AceMenuItemComboBox[] { Combo(spawnPanel.transform, "SpawnColor", null, null, Names(typeof(SpawnLocationController.SpawnLocationColors))) };
        Button(menu.transform, "Apply", menu.gameObject, "ApplyButtonPressed");
        return menu;
    }

    static GridObjectAdvancedOptionsMenu BuildAdvancedOptionsMenu(GameObject handler, Camera guiCamera)
    {
        GridObjectAdvancedOptionsMenu menu = SceneKit.Menu<GridObjectAdvancedOptionsMenu>("GridObjectAdvancedOptionsMenu", null, false);
        GameObject go = menu.gameObject;
        go.layer = GuiLayer;
        menu.m_World = handler;
        menu.m_OrthoCamera = guiCamera;
        string[] handlers = { "OnPressedCancel", "OnPressedDelete", "OnPressedEndPortalPurple", "OnPressedEndPortalOrange", "OnPressedEndPortalGreen", "OnPressedGate" };
        for (int i = 0; i < handlers.Length; i++)
        {
            menu.m_Buttons[i].m_bShowByDefault = false;
            Wire(menu.m_Buttons[i], go, handlers[i]);
        }
        menu.m_SpawnButtons = new MenuItemButton[] { menu.m_Buttons[2], menu.m_Buttons[3], menu.m_Buttons[4] };
        return menu;
    }
}
