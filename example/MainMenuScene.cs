// The host's part: the MainMenu scene as its scene file would hold it, made from the project's classes.
// The menus are root objects named after their classes; a button is an object with its collider, UIButton
// and MenuItemButton, wired by a UIButtonMessage to the handler that it sends when clicked, so a button can
// be pressed by its path (press MainMenu/Play) or its handler sent to its menu (press MainMenu PlayButtonPressed).
using UnityEngine;

public static class MainMenuScene
{
    const int LevelsPerWorld = 20;
    const int NumPages = 5;
    const int NumRatingToggles = 5;

    public static void Build()
    {
        // the objects that the menus find with FindObjectOfType come first, so they start first
        EpicDragonsStoreShopper shopper = SceneKit.Obj("Store").AddComponent<EpicDragonsStoreShopper>();
        SceneKit.Obj("PlayService").AddComponent<EpicDragonsPlayServiceGame>();
        SceneKit.Obj("AdNetwork").AddComponent<AceAdNetwork_UnityAds>().m_AppKey = "EpicDragons";
        EpicDragonsUserStats userStats = SceneKit.Obj("UserStats").AddComponent<EpicDragonsUserStats>();
        LevelCache levelCache = SceneKit.Obj("LevelCache").AddComponent<LevelCache>();

        GameObject distribution = SceneKit.Obj("LevelDistribution");
        LevelDispatcher dispatcher = distribution.AddComponent<LevelDispatcher>();
        LevelDownloader downloader = distribution.AddComponent<LevelDownloader>();
        downloader.m_LevelDispatcher = dispatcher;
        downloader.m_LevelIO = distribution.AddComponent<Level_IO>();

        AudioSource music = SceneKit.Obj("Music").AddComponent<AudioSource>();
        music.loop = true;

        Camera uiCamera = SceneKit.Obj("UI Camera").AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = 1.0f;
        uiCamera.depth = 1.0f;
        uiCamera.cullingMask = 1 << 8;
        uiCamera.gameObject.layer = 8;

        YesNoMenu yesNo = BuildYesNoMenu();
        TutorialMenu tutorialMenu = BuildTutorialMenu();
        MenuCamera menuCamera = BuildMenuCamera(tutorialMenu);

        MainMenu mainMenu = SceneKit.Menu<MainMenu>("MainMenu", null, true);
        mainMenu.m_MenuCamera = menuCamera;
        mainMenu.m_OptionsMenu = BuildOptionsMenu(music);
        mainMenu.m_CreditsMenu = SceneKit.Menu<CreditsMenu>("CreditsMenu", null, false);
        Text("Title", mainMenu.m_CreditsMenu.transform, "Epic Dragons");
        Button("Back", mainMenu.m_CreditsMenu.transform, mainMenu.m_CreditsMenu.gameObject, "CloseMenu");
        mainMenu.m_CrystalMenu = BuildCrystalMenu(yesNo);
        mainMenu.m_UserStatsMenu = BuildUserStatsMenu(userStats, yesNo);
        mainMenu.m_DebugMenu = BuildDebugMenu();
        mainMenu.m_ThemeSelectionMenu = BuildThemeSelectionMenu(mainMenu, menuCamera, yesNo, levelCache);
        mainMenu.m_CommunityMenu = BuildCommunityMenu(dispatcher, downloader, yesNo);

        string[] mainButtons = { "Play", "Community", "LevelEditor", "Options", "Credits", "Crystals", "UserStats", "Debug" };
        for (int i = 0; i < mainButtons.Length; i++)
        {
            Button(mainButtons[i], mainMenu.transform, mainMenu.gameObject, mainButtons[i] + "ButtonPressed");
        }

        MainMenuController controller = SceneKit.Obj("MainMenuController").AddComponent<MainMenuController>();
        controller.m_MainMenu = mainMenu;
        controller.m_OptionsMenu = mainMenu.m_OptionsMenu;
        controller.m_CreditsMenu = mainMenu.m_CreditsMenu;

        SceneKit.Activate();
    }

    //-----------------
    // The menus
    //-----------------
    static YesNoMenu BuildYesNoMenu()
    {
        YesNoMenu menu = SceneKit.Menu<YesNoMenu>("YesNoMenu", null, true);
        Transform panel = menu.m_MainPanel.transform;
        menu.m_TextItems = new AceMenuItemText[] { Text("Text", panel, string.Empty) };
        string[] handlers = { "OnYesPressed", "OnNoPressed", "OnYesPressed" };
        for (int i = 0; i < menu.m_Buttons.Length; i++)
        {
            menu.m_Buttons[i].transform.parent = panel;
            Clickable(menu.m_Buttons[i], menu.gameObject, handlers[i]);
        }
        panel.gameObject.SetActive(false);
        return menu;
    }

    static TutorialMenu BuildTutorialMenu()
    {
        TutorialMenu menu = SceneKit.Menu<TutorialMenu>("TutorialMenu", null, false);
        menu.m_Tutorials = new GameObject[(int)TutorialDisplayer.TutorialType.Tutorial_BattleMenu_Drop + 1];

        TutorialDisplayer.TutorialType type = TutorialDisplayer.TutorialType.Tutorial_MainMenu_Community;
        GameObject page = SceneKit.Obj(type.ToString(), menu.transform);
        TutorialUI tutorial = page.AddComponent<TutorialUI>();
        tutorial.m_Type = type;
        tutorial.m_Listener = menu.gameObject;
        page.SetActive(false);
        menu.m_Tutorials[(int)type] = page;

        Clickable(menu.m_Buttons[0], page, "ReadTutorial");
        menu.m_Buttons[0].transform.parent = page.transform;
        menu.m_TextItems[0].transform.parent = page.transform;
        return menu;
    }

    static MenuCamera BuildMenuCamera(TutorialMenu tutorialMenu)
    {
        GameObject go = SceneKit.Obj("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        MenuCamera menuCamera = go.AddComponent<MenuCamera>();
        menuCamera.m_Mover = go.AddComponent<AceMover_Lerp>();

        GameObject markers = SceneKit.Obj("CameraMarkers");
        string[] names = System.Enum.GetNames(typeof(MenuCamera.MarkerNames));
        menuCamera.m_PositionMarkers = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject marker = SceneKit.Obj(names[i], markers.transform);
            marker.transform.position = new Vector3(i * 20.0f, 10.0f, -10.0f);
            menuCamera.m_PositionMarkers[i] = marker;
        }
        go.transform.position = menuCamera.m_PositionMarkers[(int)MenuCamera.MarkerNames.Main].transform.position;

        TutorialDisplayer displayer = SceneKit.Obj("TutorialDisplayer").AddComponent<TutorialDisplayer>();
        displayer.m_Menu = tutorialMenu;
        menuCamera.m_TutorialDisplayer = displayer;
        return menuCamera;
    }

    static OptionsMenu BuildOptionsMenu(AudioSource music)
    {
        OptionsMenu menu = SceneKit.Menu<OptionsMenu>("OptionsMenu", null, false);
        menu.m_InMainMenu = true;
        menu.m_LevelMusic = music;
        Clickable(menu.m_Buttons[0], menu.gameObject, "CancelButtonPressed");
        Clickable(menu.m_Buttons[1], menu.gameObject, "ApplyButtonPressed");
        for (int i = 0; i < menu.m_Toggles.Length; i++)
        {
            Checkable(menu.m_Toggles[i]);
        }
        return menu;
    }

    public static CrystalMenu BuildCrystalMenu(YesNoMenu yesNo)
    {
        CrystalMenu menu = SceneKit.Menu<CrystalMenu>("CrystalMenu", null, true);
        menu.m_YesNoMenu = yesNo;
        Transform anchor = menu.m_Anchor.transform;
        AceMenuItemText total = menu.m_TextItems[0];
        total.transform.parent = anchor;
        menu.m_HeaderTextTween = total.gameObject.AddComponent<TweenPosition>();
        menu.m_HeaderTextTween.duration = 0.5f;

        menu.m_PriceTexts = new AceMenuItemText[5];
        menu.m_AmountTexts = new AceMenuItemText[5];
        for (int i = 0; i < 5; i++)
        {
            Button("Buy" + (i + 1), anchor, menu.gameObject, "BuyButtonPressed0" + i);
            menu.m_AmountTexts[i] = Text("Amount" + (i + 1), anchor, string.Empty);
            menu.m_PriceTexts[i] = Text("Price" + (i + 1), anchor, string.Empty);
        }
        Button("Back", anchor, menu.gameObject, "CloseMenu");
        anchor.gameObject.SetActive(false);
        return menu;
    }

    static UserStatsMenu BuildUserStatsMenu(EpicDragonsUserStats userStats, YesNoMenu yesNo)
    {
        UserStatsMenu menu = SceneKit.Menu<UserStatsMenu>("UserStatsMenu", null, false);
        menu.m_UserStats = userStats;
        menu.m_YesNoMenu = yesNo;
        menu.m_StatTexts = SceneKit.Obj("StatTexts", menu.transform);

        string[] captions = { "Average difficulty", "Average price", "Average rating", "Levels created", "Downloads",
                              null, "Player", "Crystals from sharing" };
        for (int i = 0; i < menu.m_TextItems.Length; i++)
        {
            AceMenuItemText text = menu.m_TextItems[i];
            if (captions[i] == null)
            {
                text.Text = "Loading...";
                continue;
            }
            Label(text.name + "Caption", menu.m_StatTexts.transform, captions[i]);
            text.transform.parent = menu.m_StatTexts.transform;
        }
        Button("Back", menu.transform, menu.gameObject, "CloseMenu");
        return menu;
    }

    static DebugMenu BuildDebugMenu()
    {
        DebugMenu menu = SceneKit.Menu<DebugMenu>("DebugMenu", null, false);
        for (int i = 0; i < menu.m_Buttons.Length; i++)
        {
            Clickable(menu.m_Buttons[i], menu.gameObject, menu.m_Buttons[i].name);
        }
        Button("ResetTutorials", menu.transform, menu.gameObject, "ResetTutorials");
        Button("Apply", menu.transform, menu.gameObject, "ApplyChanges");
        Button("Back", menu.transform, menu.gameObject, "CloseMenu");

        // the toggle that each flag's toggle is copied from: a ToggleButton that tells its DebugToggle
        GameObject template = SceneKit.Obj("DebugToggle", menu.transform);
        DebugToggle debugToggle = template.AddComponent<DebugToggle>();
        debugToggle.m_Toggle = Checkable(template);
        debugToggle.m_Toggle.m_ToggleButton.functionName = "Toggled";
        debugToggle.m_DebugMenu = menu;
        template.SetActive(false);
        menu.m_DebugToggle = debugToggle;
        return menu;
    }

    static ThemeSelectionMenu BuildThemeSelectionMenu(MainMenu mainMenu, MenuCamera menuCamera, YesNoMenu yesNo, LevelCache levelCache)
    {
        ThemeSelectionMenu menu = SceneKit.Menu<ThemeSelectionMenu>("ThemeSelectionMenu", null, false);
        menu.m_MainMenu = mainMenu;
        menu.m_MenuCamera = menuCamera;

        // a world opens when the player has collected the stars it asks for
        string[] worlds = { "Highlands", "Snow", "Desert" };
        int[] starsRequired = { 0, 45, 90 };
        menu.m_ThemeImages = new UISlicedSprite[worlds.Length];
        for (int i = 0; i < worlds.Length; i++)
        {
            MenuItemButton world = Button(worlds[i], menu.transform, menu.gameObject, "OnSelected" + worlds[i]);
            menu.m_ThemeImages[i] = Widget<UISlicedSprite>("Image", world.transform);
            menu.m_ThemeImages[i].spriteName = ((EpicDragonsStoreProductStock.Themes)i).ToString();
            if (starsRequired[i] == 0)
            {
                continue;
            }

            LockedItemUI_World locked = world.gameObject.AddComponent<LockedItemUI_World>();
            locked.m_StarsRequired = starsRequired[i];
            locked.m_PopUpMenu = yesNo;
            locked.m_UnlockedCollider = world.collider;
            locked.m_LockButton = Button("Lock", world.transform, world.gameObject, "OnLockInteraction");
            locked.m_Star = SceneKit.Add<AceMenuItemSlicedSprite>(SceneKit.Obj("Star", world.transform));
            locked.m_Star.m_Sprite = Widget<UISlicedSprite>("Sprite", locked.m_Star.transform);
        }
        Button("Back", menu.transform, menu.gameObject, "CloseMenu");

        menu.m_LevelSelectionMenu = BuildLevelSelectionMenu(menu, levelCache);
        return menu;
    }

    static LevelSelectionMenu BuildLevelSelectionMenu(ThemeSelectionMenu themeSelection, LevelCache levelCache)
    {
        LevelSelectionMenu menu = SceneKit.Menu<LevelSelectionMenu>("LevelSelectionMenu", null, false);
        menu.m_LevelCache = levelCache;
        menu.m_ThemeSelectionMenu = themeSelection;

        menu.m_Levels = new LevelUI[LevelsPerWorld];
        for (int i = 0; i < LevelsPerWorld; i++)
        {
            GameObject go = SceneKit.Obj("Level" + (i + 1), menu.transform);
            LevelUI level = go.AddComponent<LevelUI>();
            level.m_LevelSelectionMenu = menu;
            level.m_PlayButtons = Button("Play", go.transform, go, "PlayButtonPressed");
            level.m_LockIcon = Widget<UISlicedSprite>("LockIcon", go.transform);
            level.m_StarsEarned = new ToggleButton[3];
            for (int star = 0; star < 3; star++)
            {
                level.m_StarsEarned[star] = Checkable(SceneKit.Obj("Star" + (star + 1), go.transform));
            }
            menu.m_Levels[i] = level;
        }
        Button("Back", menu.transform, menu.gameObject, "CloseMenu");
        return menu;
    }

    // The community menus: their jobs belong to the community levels, the objects are built here.
    static CommunityMenu BuildCommunityMenu(LevelDispatcher dispatcher, LevelDownloader downloader, YesNoMenu yesNo)
    {
        CommunityMenu menu = SceneKit.Menu<CommunityMenu>("CommunityMenu", null, false);
        menu.m_LevelDispatcher = dispatcher;
        menu.m_LevelDownloader = downloader;
        Clickable(menu.m_Buttons[0], menu.gameObject, "PageLeftPressed");
        Clickable(menu.m_Buttons[1], menu.gameObject, "PageRightPressed");
        menu.m_TextItems[0].Text = "Loading...";

        string[] buttons = { "SortById", "SortByName", "SortByRating", "SortByDifficulty", "Search", "Downloadable", "Owned", "Back" };
        string[] handlers = { "FilterByID", "FilterByName", "FilterByRating", "FilterByDifficulty", "SearchButtonPressed",
                              "ShowDownloadableLevels", "ShowOwnedLevels", "CloseMenu" };
        for (int i = 0; i < buttons.Length; i++)
        {
            Button(buttons[i], menu.transform, menu.gameObject, handlers[i]);
        }

        GameObject pages = SceneKit.Obj("Pages", menu.transform);
        menu.m_Pages = new PageButtonUI[NumPages];
        for (int i = 0; i < NumPages; i++)
        {
            GameObject go = SceneKit.Obj("Page" + (i + 1), pages.transform);
            PageButtonUI page = go.AddComponent<PageButtonUI>();
            page.m_PageIndex = i;
            page.m_ToggleButton = Checkable(go);
            page.m_ToggleButton.m_ToggleButton.radioButtonRoot = pages.transform;
            Wire(go, menu.gameObject, "PageButtonPressed");
            menu.m_Pages[i] = page;
        }

        GameObject blocker = SceneKit.Obj("MenuBlocker", menu.transform);
        menu.m_MenuBlocker = blocker.AddComponent<BoxCollider>();
        menu.m_MenuBlocker.enabled = false;

        // the list item that each level of the list is copied from
        GameObject item = SceneKit.Obj("LevelListItem", menu.transform);
        item.AddComponent<BoxCollider>();
        CommunityLevelListItem listItem = SceneKit.Add<CommunityLevelListItem>(item);
        listItem.m_CommunityMenu = menu;
        listItem.m_RatingToggles = Toggles("Rating", item.transform, NumRatingToggles);
        listItem.m_DifficultyToggles = Toggles("Difficulty", item.transform, NumRatingToggles);
        item.SetActive(false);
        menu.m_LevelListItem = listItem;

        menu.m_LevelDetails = BuildLevelDetailsMenu(menu, dispatcher, downloader, yesNo);
        return menu;
    }

    static LevelDetailsMenu BuildLevelDetailsMenu(CommunityMenu community, LevelDispatcher dispatcher, LevelDownloader downloader, YesNoMenu yesNo)
    {
        LevelDetailsMenu menu = SceneKit.Menu<LevelDetailsMenu>("LevelDetails", null, false);
        menu.m_CommunityMenu = community;
        menu.m_LevelDispatcher = dispatcher;
        menu.m_Downloader = downloader;
        menu.m_YesNoMenu = yesNo;

        menu.m_BuyOption = SceneKit.Obj("BuyOption", menu.transform);
        menu.m_PlayOption = SceneKit.Obj("PlayOption", menu.transform);
        menu.m_Buttons[0].transform.parent = menu.m_BuyOption.transform;
        menu.m_Buttons[1].transform.parent = menu.m_PlayOption.transform;
        Clickable(menu.m_Buttons[0], menu.gameObject, "BuyButtonPressed");
        Clickable(menu.m_Buttons[1], menu.gameObject, "PlayButtonPressed");
        Button("Report", menu.transform, menu.gameObject, "ReportLevel");
        Button("Back", menu.transform, menu.gameObject, "CloseMenu");

        MeshRenderer thumbnail = SceneKit.Obj("Thumbnail", menu.transform).AddComponent<MeshRenderer>();
        thumbnail.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
        menu.m_LevelThumbnail = thumbnail;
        menu.m_DifficultyToggles = Toggles("Difficulty", menu.transform, NumRatingToggles);
        menu.m_RatingToggles = Toggles("Rating", menu.transform, NumRatingToggles);
        menu.m_StarsCollected = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            menu.m_StarsCollected[i] = Widget<UISprite>("Star" + (i + 1), menu.transform);
        }

        InputBoxMenu inputBox = SceneKit.Menu<InputBoxMenu>("InputBoxMenu", null, false);
        Button("Submit", inputBox.transform, inputBox.gameObject, "OnSubmitPressed");
        menu.m_InputboxMenu = inputBox;
        return menu;
    }

    //-----------------
    // Widgets
    //-----------------
    /// <summary>A button: its collider and UIButton on its own object, wired to the handler.</summary>
    static MenuItemButton Button(string name, Transform parent, GameObject target, string handler)
    {
        MenuItemButton button = SceneKit.Obj(name, parent).AddComponent<MenuItemButton>();
        Clickable(button, target, handler);
        SceneKit.Fill(button);
        return button;
    }

    static void Clickable(MenuItemButton button, GameObject target, string handler)
    {
        GameObject go = button.gameObject;
        go.AddComponent<BoxCollider>();
        UIButton old = button.m_Button;
        button.m_Button = go.AddComponent<UIButton>();
        if (old != null)
        {
            Object.Destroy(old.gameObject);
        }
        Wire(go, target, handler);
    }

    static void Wire(GameObject go, GameObject target, string handler)
    {
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = handler;
    }

    /// <summary>A toggle: its checkbox (which the ToggleButton requires) and collider on its own object.</summary>
    static ToggleButton Checkable(GameObject go)
    {
        go.AddComponent<BoxCollider>();
        ToggleButton toggle = go.AddComponent<ToggleButton>();
        toggle.m_ToggleButton = go.GetComponent<UICheckbox>();
        SceneKit.Fill(toggle);
        toggle.m_ToggleButton.checkSprite = toggle.m_CheckMark;
        return toggle;
    }

    static void Checkable(ToggleButton toggle)
    {
        UICheckbox old = toggle.m_ToggleButton;
        toggle.gameObject.AddComponent<BoxCollider>();
        toggle.m_ToggleButton = toggle.GetComponent<UICheckbox>();
        toggle.m_ToggleButton.checkSprite = toggle.m_CheckMark;
        if (old != null && old != toggle.m_ToggleButton)
        {
            Object.Destroy(old.gameObject);
        }
    }

    static ToggleButton[] Toggles(string name, Transform parent, int count)
    {
        GameObject group = SceneKit.Obj(name, parent);
        ToggleButton[] toggles = new ToggleButton[count];
        for (int i = 0; i < count; i++)
        {
            toggles[i] = Checkable(SceneKit.Obj(name + (i + 1), group.transform));
        }
        return toggles;
    }

    static AceMenuItemText Text(string name, Transform parent, string text)
    {
        AceMenuItemText item = SceneKit.Add<AceMenuItemText>(SceneKit.Obj(name, parent));
        item.Text = text;
        return item;
    }

    static UILabel Label(string name, Transform parent, string text)
    {
        UILabel label = Widget<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static T Widget<T>(string name, Transform parent) where T : Component
    {
        return SceneKit.Obj(name, parent).AddComponent<T>();
    }
}
