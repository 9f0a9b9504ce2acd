using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Playing a level in the Main scene as the example host builds it (the first shipped level on a fresh data
// folder): the battle menu, waves, hatching, upgrading and selling dragons, through the buttons the scene
// wires (press Menu/Button), taps on the ground and the controller's rules.
public class LevelPlayTests
{
    internal static AceLevelController Level
    {
        get { return UnityEngine.Object.FindObjectOfType<AceLevelController>(); }
    }

    internal static GameEntityFactory Factory
    {
        get { return AceLevelController.EntityFactory; }
    }

    internal static string Tap(Vector3 point)
    {
        return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", point.x, point.z);
    }

    internal static string Announcement()
    {
        return Level.InGameUI.Announcement.Text;
    }

    /// <summary>The first level with the battle menu's choice as it stands and no boost: the egg can be placed.</summary>
    internal static Player Play()
    {
        Player player = TestGame.Start("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue");
        return player;
    }

    /// <summary>The centres of the buildable cells beside the first walking path, from its start on.</summary>
    internal static List<Vector3> CellsBesidePath()
    {
        AceGrid grid = Level.m_Grid;
        AcePath path = Level.WalkingPaths[0];
        List<Vector3> points = Level.FindPath(path.StartPoint, path.EndPoint, false);
        List<Vector3> cells = new List<Vector3>();
        foreach (Vector3 point in points)
        {
            foreach (Vector3 side in new Vector3[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
            {
                GridCell cell = grid.GetCellDataFromPos(point + side);
                Vector3 centre = grid.GetPosFromCellData(cell) + AceGrid.CenterOffset;
                centre.y = 0.0f;
                if (cell.IsBuildable && !cells.Contains(centre) && !points.Exists(delegate(Vector3 p) { return grid.IsSameCell(p, centre); }))
                {
                    cells.Add(centre);
                }
            }
        }
        return cells;
    }

    /// <summary>Lets the frames run until the condition holds (at most the seconds given).</summary>
    internal static void WaitFor(Player player, Func<bool> condition, float seconds)
    {
        for (float waited = 0.0f; !condition() && waited < seconds; waited += Player.FrameTime)
        {
            player.Step(1);
        }
        Assert.True(condition());
    }

    internal static Tower Hatch(Player player, Vector3 cell, string dragonButton)
    {
        TestGame.Do(player, "press InGameUI/Egg", Tap(cell), "press CreateTowerMenu/" + dragonButton, "wait 2");
        return Factory.Towers[Factory.Towers.Count - 1];
    }

    [Fact]
    public void BattleMenuChoiceAndBoostLeadToWavesThatWalkToTheEndPortalAndCostLives()
    {
        Player player = TestGame.Start("Main");
        PersistentData.Get().UnlockDragon(Tower.TowerType.Lightning);
        PersistentData.Get().DepositCrystals(300);
        player.Load("Main");
        Assert.Equal(Level.LoadedLevelData.LevelSettings.StartingGold, Level.Currency);
        Assert.Equal(GameDefines.NumStartingLives, Level.Lives);

        // an unlocked dragon goes into the free slot; a locked one can't be dragged
        TestGame.Do(player, "drag BattleMenu/Dragon_Lightning BattleMenu/DragonSlot2");
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "drag BattleMenu/Dragon_Sniper BattleMenu/DragonSlot2"); });
        TestGame.Do(player, "press BattleMenu/Battle");
        Assert.Equal(new List<Tower.TowerType> { Tower.TowerType.Fire, Tower.TowerType.Ice, Tower.TowerType.Lightning },
                     PersistentData.Get().GetLastSelectedDragons());
        Assert.False(Level.CreateTowerMenu.m_Buttons[5].m_Button.isEnabled);     // the hatching menu's slots left empty are off

        TestGame.Do(player, "press BoostMenu/BoostLives");
        Assert.Equal(GameDefines.NumStartingLives + 3, Level.Lives);
        Assert.Equal(0ul, Level.Food);
        Assert.Null(GameObject.Find("BoostMenu/BoostLives"));

        TestGame.Do(player, "press BoostMenu/Continue", "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count > 0; }, 15.0f);
        Creep creep = Factory.Creeps[0];
        AcePath path = Level.WalkingPaths[0];
        Assert.True(Level.m_Grid.IsSameCell(creep.transform.position, path.StartPoint));
        TestGame.Do(player, "wait 10");
        Assert.True(Level.FindPath(creep.transform.position, path.EndPoint, false).Count < Level.FindPath(path.StartPoint, path.EndPoint, false).Count - 3);

        WaitFor(player, delegate() { return Level.Lives < GameDefines.NumStartingLives + 3; }, 120.0f);
        Assert.Equal(GameDefines.NumStartingLives + 2, Level.Lives);
        Assert.True(creep == null || creep.IsDead);
    }

    [Fact]
    public void HatchedDragonKillsCreepsForMagicCrystalsAndScore()
    {
        Player player = Play();
        int gold = Level.Currency - GameDefines.GetTowerPrice(Tower.TowerType.Fire);
        Vector3 cell = CellsBesidePath()[1];
        TestGame.Do(player, "press InGameUI/Egg", Tap(cell));
        Assert.True(Level.HasPlacedEgg);
        Assert.Null(GameObject.Find("CreateTowerMenu/Dragon_3"));

        TestGame.Do(player, "press CreateTowerMenu/Dragon_1", "wait 2");
        Tower dragon = Factory.Towers[0];
        Assert.Equal(Tower.TowerType.Fire, dragon.m_Type);
        Assert.True(Level.m_Grid.IsSameCell(dragon.transform.position, cell));
        Assert.False(Level.m_Grid.GetCellDataFromPos(cell).IsWalkable);
        Assert.Equal(gold, Level.Currency);

        TestGame.Do(player, "press StartGameMenu/StartButton", "wait 30");
        Assert.True(Level.Score >= 10);
        Assert.True(Level.Currency > gold);
        Assert.True(Level.Food > 0ul);
    }

    [Fact]
    public void EggIsRefusedWhereItBlocksThePathOrWithoutMagic()
    {
        Player player = Play();
        AceGrid grid = Level.m_Grid;

        // close a column that the path crosses straight, but for the path's cell, with dragons
        List<Vector3> points = Level.FindPath(Level.WalkingPaths[0].StartPoint, Level.WalkingPaths[0].EndPoint, false);
        int i = 2;
        while (points[i - 1].z != points[i].z || points[i + 1].z != points[i].z) i++;
        Vector3 gap = new Vector3(points[i].x, 0.0f, points[i].z);
        for (int row = 0; row < grid.NumRows; row++)
        {
            Vector3 centre = new Vector3(gap.x, 0.0f, row + 0.5f);
            if (grid.GetCellDataFromPos(centre).IsWalkable && !grid.IsSameCell(centre, gap))
            {
                Level.CreateTower(Tower.TowerType.Fire, centre, Quaternion.identity);
            }
        }
        Assert.NotEmpty(Level.FindPath(Level.WalkingPaths[0].StartPoint, Level.WalkingPaths[0].EndPoint, false));
        TestGame.Do(player, "press InGameUI/Egg", Tap(gap));
        Assert.False(Level.HasPlacedEgg);
        Assert.Equal("CANNOT HATCH THERE", Announcement());
        Assert.True(grid.GetCellDataFromPos(gap).IsWalkable);

        // a dragon too dear can't be chosen; without magic for any, the egg isn't placed
        Level.Currency = 10;
        TestGame.Do(player, "press InGameUI/Egg", Tap(CellsBesidePath()[0]));
        Assert.True(Level.HasPlacedEgg);
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press CreateTowerMenu/Dragon_2"); });
        TestGame.Do(player, "press CreateTowerMenu/Cancel");
        Assert.True(grid.GetCellDataFromPos(CellsBesidePath()[0]).IsBuildable);

        TestGame.Do(player, "wait 3");
        Assert.Equal("", Announcement());                                                   // gone in its time, though hidden meanwhile
        Level.Currency = 5;
        TestGame.Do(player, "press InGameUI/Egg", Tap(CellsBesidePath()[0]));
        Assert.False(Level.HasPlacedEgg);
        Assert.Equal(Translation.NOT_ENOUGH_MONEY, Announcement());
    }

    [Fact]
    public void DragonIsUpgradedTwiceAtMostAndSoldForItsValue()
    {
        Player player = Play();
        Vector3 cell = CellsBesidePath()[0];
        Tower dragon = Hatch(player, cell, "Dragon_1");
        int gold = Level.Currency;
        int upgradePrice = GameDefines.GetTowerUpgradePrice(Tower.TowerType.Fire);

        TestGame.Do(player, Tap(cell));
        Assert.NotNull(GameObject.Find("TowerMenu/Sell"));
        TestGame.Do(player, "press TowerMenu/Upgrade", "wait 1");
        Assert.Equal(1, dragon.Level);
        Assert.Equal(gold - upgradePrice, Level.Currency);
        Assert.Equal(200, Level.Score);

        // without the magic the upgrade is off; at the last level it's gone
        Level.Currency = upgradePrice - 1;
        TestGame.Do(player, Tap(cell));
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press TowerMenu/Upgrade"); });
        Level.Currency = 100;
        TestGame.Do(player, "press TowerMenu/Cancel", "wait 1", Tap(cell), "press TowerMenu/Upgrade", "wait 1", Tap(cell));
        Assert.Equal(Tower.MaxLevel, dragon.Level);
        Assert.Null(GameObject.Find("TowerMenu/Upgrade"));

        TestGame.Do(player, "press TowerMenu/Sell", "wait 1");
        Assert.Empty(Factory.Towers);
        Assert.Equal(100 - upgradePrice + dragon.MoneyValue, Level.Currency);
        Assert.True(Level.m_Grid.GetCellDataFromPos(cell).IsWalkable);
        Assert.True(Level.m_Grid.GetCellDataFromPos(cell).IsBuildable);
    }

    [Fact]
    public void GoldDragonMakesMagicOnceTheLevelHasStarted()
    {
        Player player = Play();
        List<Vector3> cells = CellsBesidePath();
        CurrencyGenerator generator = Level.CreateTower(Tower.TowerType.Gold, cells[cells.Count - 1], Quaternion.identity).GetComponent<CurrencyGenerator>();
        int magic = Level.Currency;
        TestGame.Do(player, "wait 6");
        Assert.Equal(magic, Level.Currency);

        TestGame.Do(player, "press StartGameMenu/StartButton", "wait 15");                      // before a creep comes near
        Assert.True(generator.NumGenerations > 0);
        Assert.Equal(magic + generator.m_GoldGenerated * generator.NumGenerations, Level.Currency);
    }

    [Fact]
    public void BomberReachingADragonStopsExplodesStunsItAndCostsNoLife()
    {
        Player player = TestGame.Start("Main");
        WaveData wave = TutorialAndServicesTests.Wave(0.5f, Creep.CreepType.Bomber);
        wave.m_CreepData[0].m_Health = 100.0f;                                                  // it outlives the dragon's hits
        PersistentData.Get().SetLevelToLoadPath(TutorialAndServicesTests.SnakeLevel(wave), false, false);
        player.Load("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue");
        Tower dragon = Level.CreateTower(Tower.TowerType.Fire, new Vector3(4.5f, 0.0f, 16.5f), Quaternion.identity);
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count > 0; }, 20.0f);
        Creep bomber = Factory.Creeps[0];

        // a cell from the dragon it stops, and after its countdown it explodes
        TestGame.Do(player, "wait 1");
        Vector3 held = bomber.transform.position;
        TestGame.Do(player, "wait 1");
        Assert.Equal(held, bomber.transform.position);
        Assert.True(dragon.IsAllowedToAttack);
        TestGame.Do(player, "wait 1");
        Assert.True(bomber == null || bomber.IsDead);
        Assert.False(dragon.IsAllowedToAttack);
        Assert.Equal(GameDefines.NumStartingLives, Level.Lives);
        TestGame.Do(player, "wait 3");
        Assert.True(dragon.IsAllowedToAttack);
    }

    /// <summary>The level again (or the one saved at the path), with these abilities unlocked (and the slots
    /// for them) and crystals.</summary>
    internal static Player PlayWith(Player player, Ability.AbilityType[] abilities, int crystals, string level)
    {
        if (level != null) PersistentData.Get().SetLevelToLoadPath(level, false, false);
        PersistentData data = PersistentData.Get();
        foreach (Ability.AbilityType ability in abilities) data.UnlockAbility(ability);
        data.UnlockSlot(EpicDragonsStoreProductStock.Slots.AbilitySlot1);
        data.UnlockSlot(EpicDragonsStoreProductStock.Slots.AbilitySlot2);
        data.DepositCrystals(crystals);
        player.Load("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue");
        return player;
    }

    internal static string ThreeFootmenTwice()
    {
        Creep.CreepType footman = Creep.CreepType.Footman;
        WaveData wave = TutorialAndServicesTests.Wave(0.5f, footman, footman, footman);
        return TutorialAndServicesTests.SnakeLevel(wave, TutorialAndServicesTests.Wave(0.5f, footman, footman, footman));
    }

    [Fact]
    public void AbilitiesAreAimedPaidWithCrystalsAndHitTheCreeps()
    {
        Player player = PlayWith(TestGame.Start("Main"), new Ability.AbilityType[] { Ability.AbilityType.Lightning_Bolt,
            Ability.AbilityType.Meteor_Strike, Ability.AbilityType.Ice_Prison }, 100, ThreeFootmenTwice());
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count == 3; }, 15.0f);
        TestGame.Do(player, "wait 2");

        // lightning strikes the creep touched
        Creep struck = Factory.Creeps[0];
        TestGame.Do(player, "press InGameUI/Ability_1");
        Assert.True(Level.IsUsingAbility);
        TestGame.Do(player, Tap(struck.transform.position), "wait 1");
        Assert.False(Level.IsUsingAbility);
        Assert.True(struck == null || struck.IsDead);
        Assert.True(Level.Food <= 100ul - 15ul + 1ul);
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press InGameUI/Ability_1"); });

        // the meteor falls where the ground is touched and hits the creeps around
        ulong food = Level.Food;
        int score = Level.Score;
        TestGame.Do(player, "press InGameUI/Ability_2", Tap(Factory.Creeps[1].transform.position), "wait 2");
        Assert.True(Factory.Creeps.TrueForAll(delegate(Creep c) { return c.IsDead; }));
        ulong killed = (ulong)(Level.Score - score) / 10ul;
        Assert.Equal(2ul, killed);
        Assert.Equal(food - 20ul + killed * (ulong)Level.m_ScoreCalculator.GetCreepCrystalValue(20.0f, 0.5f), Level.Food);

        // the ice prison freezes the creeps of the next wave where they stand
        WaitFor(player, delegate() { return Factory.Creeps.Exists(delegate(Creep c) { return !c.IsDead; }); }, 15.0f);
        TestGame.Do(player, "wait 2");
        Creep frozen = Factory.Creeps.Find(delegate(Creep c) { return !c.IsDead; });
        TestGame.Do(player, "press InGameUI/Ability_3", Tap(frozen.transform.position), "wait 1");
        Vector3 held = frozen.transform.position;
        TestGame.Do(player, "wait 2");
        Assert.Equal(0.0f, frozen.MovementSpeed);
        Assert.Equal(held, frozen.transform.position);
    }

    [Fact]
    public void PathBlockerClosesACellCaltropsHurtAndThePotionHastensADragon()
    {
        Player player = PlayWith(TestGame.Start("Main"), new Ability.AbilityType[] { Ability.AbilityType.Dragon_Potion }, 100, null);
        List<Vector3> cells = CellsBesidePath();
        Tower dragon = Hatch(player, cells[cells.Count - 1], "Dragon_1");
        AceGrid grid = Level.m_Grid;
        AcePath path = Level.WalkingPaths[0];

        // Path_Blocker, Dragon_Potion, Caltrops: the blocker closes a cell of the path, which the creeps go round
        Vector3 blocked = Level.FindPath(path.StartPoint, path.EndPoint, false)[6];
        TestGame.Do(player, "press InGameUI/Ability_1", Tap(blocked));
        Assert.False(grid.GetCellDataFromPos(blocked).IsWalkable);
        Assert.False(grid.GetCellDataFromPos(blocked).IsBuildable);
        Assert.False(Level.FindPath(path.StartPoint, path.EndPoint, false).Exists(delegate(Vector3 p) { return grid.IsSameCell(p, blocked); }));

        TestGame.Do(player, "press InGameUI/Ability_2", Tap(dragon.transform.position), "press TowerMenu/Cancel");
        Assert.Equal(1.0f - 0.3f, dragon.AttackSpeed, 3);

        Vector3 spikes = Level.FindPath(path.StartPoint, path.EndPoint, false)[2];
        TestGame.Do(player, "press InGameUI/Ability_3", Tap(spikes));
        Assert.Equal(100ul - 5ul - 10ul - 5ul, Level.Food);
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count > 0 && Factory.Creeps[0].Health < Factory.Creeps[0].MaxHealth; }, 30.0f);
        Assert.False(dragon.InAttackRange(Factory.Creeps[0].transform.position));
    }

    [Fact]
    public void AuraHastensTheDragonBesideItAndTheFlamesHurtTheCreepInThem()
    {
        Player player = Play();
        List<Vector3> cells = CellsBesidePath();
        Tower aura = Level.CreateTower(Tower.TowerType.Aura, cells[3], Quaternion.identity);
        Tower flamethrower = Level.CreateTower(Tower.TowerType.Flamethrower, cells[2], Quaternion.identity);
        player.Step(1);
        Assert.Equal(1.0f - 0.1f, flamethrower.AttackSpeed, 3);
        Assert.Equal(1.0f, aura.AttackSpeed, 3);
        TestGame.Do(player, Tap(cells[3]), "press TowerMenu/Sell", "wait 1");
        Assert.Equal(1.0f, flamethrower.AttackSpeed, 3);

        // a creep in the flames is hurt at every physics step (the cone of the attack only every 0.25 seconds)
        Collider flames = flamethrower.GetComponent<AttackBehaviour_ProjectilePersistent>().m_DamageArea;
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return flames.enabled; }, 20.0f);
        Creep creep = Factory.Creeps[0];
        creep.transform.position = flames.bounds.center - Vector3.up * 0.5f;
        float health = creep.Health;
        player.Step(6);
        Assert.True(creep.Health < health - 2.0f);
    }

    [Fact]
    public void WaveStoryIsShownWhenItsCreepSpawns()
    {
        Player player = TestGame.Start("Main");
        WaveData wave = TutorialAndServicesTests.Wave(1.0f, Creep.CreepType.Footman, Creep.CreepType.Footman);
        StoryData story = new StoryData(StoryData.ShowTime.Creep_Spawn, "Here comes the captain");
        story.m_CreepIndex = 1;
        wave.m_Stories.Add(story);
        PersistentData.Get().SetLevelToLoadPath(TutorialAndServicesTests.SnakeLevel(wave), false, false);
        player.Load("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue", "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count == 1; }, 15.0f);
        Assert.DoesNotContain("Here comes the captain", player.Look());
        WaitFor(player, delegate() { return Factory.Creeps.Count == 2; }, 5.0f);
        TestGame.Do(player, "wait 1");
        Assert.Contains("\"Here comes the captain\"", player.Look());

        // a wave's warning gives the magic and the crystals that it names
        CreepWave warned = new CreepWave(Creep.CreepType.Footman, 1, 1.0f, 0, Level, 0);
        warned.SetWarning("Reinforcements!", 5, 20);
        int magic = Level.Currency;
        ulong crystals = Level.Food;
        warned.StartWave();
        Assert.Equal(magic + 5, Level.Currency);
        Assert.Equal(crystals + 20ul, Level.Food);
    }

    [Fact]
    public void AbilityNeedsCrystalsAndItsTarget()
    {
        Player player = Play();
        // with no crystals the abilities are switched off; the path blocker with too few is refused
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press InGameUI/Ability_1"); });
        Level.Food = 1;
        TestGame.Do(player, "press InGameUI/Ability_1");
        Assert.False(Level.IsUsingAbility);
        Assert.Equal("NOT ENOUGH CRYSTALS", Announcement());

        // lightning needs a creep: touching the ground gives up without paying
        player = PlayWith(TestGame.Start("Main"), new Ability.AbilityType[] { Ability.AbilityType.Lightning_Bolt, Ability.AbilityType.Ice_Prison }, 50, null);
        TestGame.Do(player, "press InGameUI/Ability_1", Tap(CellsBesidePath()[0]));
        Assert.False(Level.IsUsingAbility);
        Assert.Equal(50ul, Level.Food);
        Assert.Equal("Touch an enemy", Announcement());

        // the ice prison with no creep in reach is gone
        TestGame.Do(player, "press InGameUI/Ability_2", Tap(CellsBesidePath()[0]), "wait 1");
        Assert.Equal(40ul, Level.Food);
        Assert.True(Level.ActiveAbility == null);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<IcePrison>());
    }

    [Fact]
    public void PauseFastForwardOptionsRestartAndBackToTheMainMenu()
    {
        Player player = Play();
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count > 0; }, 15.0f);
        Creep creep = Factory.Creeps[0];
        Level.Food = 50;

        TestGame.Do(player, "press InGameUI/Pause");
        Vector3 held = creep.transform.position;
        TestGame.Do(player, "wait 1");
        Assert.Equal(0.0f, Time.timeScale);
        Assert.Equal(held, creep.transform.position);
        Assert.False(GameObject.Find("InGameUI/Egg").collider.enabled);
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press InGameUI/Ability_1"); });
        TestGame.Do(player, "press InGameUI/Pause", "press InGameUI/FastForward", "wait 1");
        Assert.Throws<ArgumentException>(delegate() { TestGame.Do(player, "press InGameUI/Ability_2"); });   // an empty slot stays off
        Assert.Equal(2.0f, Time.timeScale);
        Assert.True((creep.transform.position - held).magnitude > 1.5f * 0.5f);

        // the options stop the level; the music is switched off and the level goes on as fast as before
        TestGame.Do(player, "press InGameUI/Options");
        Assert.Equal(0.0f, Time.timeScale);
        TestGame.Do(player, "press PauseMenu/Options", "press OptionsMenu/Music", "press OptionsMenu/Ok");
        Assert.True(AceSound.IsVolumeOff(false));
        Assert.False(Level.GetComponent<AudioSource>().isPlaying);
        TestGame.Do(player, "press PauseMenu/Options", "press OptionsMenu/Music", "press OptionsMenu/Ok", "press PauseMenu/Resume");
        Assert.False(AceSound.IsVolumeOff(false));
        Assert.Equal(2.0f, Time.timeScale);

        // restart: the same level from the battle menu; the main menu gives back the crystals spent
        TestGame.Do(player, "press InGameUI/Options", "press PauseMenu/Restart");
        Assert.Equal("Main", player.Scene);
        Assert.Equal(1.0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("BattleMenu/Battle"));
        Assert.Empty(Factory.Creeps);
        PersistentData.Get().DepositCrystals(20);
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue", "press StartGameMenu/StartButton");
        Level.Food = 5;
        TestGame.Do(player, "press InGameUI/Options", "press PauseMenu/MainMenu");
        Assert.Equal("MainMenu", player.Scene);
        Assert.Equal(20ul, PersistentData.Get().NumCrystals);
    }

    [Fact]
    public void CameraPansWithAHeldKeyUpToTheLevelsBoundsAndZoomsWithinItsLimits()
    {
        Player player = Play();
        Transform camera = Level.m_RTSCamera.transform;
        Vector3 start = camera.position;
        TestGame.Do(player, "key RightArrow 2");
        Assert.True(camera.position.x > start.x + 1.0f);
        Assert.Equal(start.z, camera.position.z, 3);
        // the terrain's far edge holds it; the drag brings it to rest there
        TestGame.Do(player, "key RightArrow 10", "wait 2");
        Assert.InRange(camera.position.x, 20.0f, 20.01f);

        TestGame.Do(player, "wheel 5");
        Assert.InRange(camera.position.y, start.y - 2.9f, start.y - 0.5f);
        TestGame.Do(player, "wheel 50");
        Assert.Equal(start.y - Level.m_RTSCamera.m_fMinZoomOffset, camera.position.y, 3);
        TestGame.Do(player, "pinch -400");
        Assert.Equal(start.y + Level.m_RTSCamera.m_fMaxZoomOffset, camera.position.y, 3);
    }

    [Fact]
    public void WinningRanksTheLevelByLivesLeftKeepsCrystalsAndUnlocksTheNextLevel()
    {
        Player player = Play();
        List<Vector3> cells = CellsBesidePath();
        foreach (Vector3 cell in new Vector3[] { cells[1], cells[cells.Count / 2], cells[cells.Count - 2] })
        {
            Hatch(player, cell, "Dragon_1");
        }
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Level.LevelState is LevelControllerShowResultsState; }, 150.0f);

        Assert.Equal(GameDefines.NumStartingLives, Level.Lives);
        string results = player.Look();
        Assert.Contains("[ResultsMenu] <MainMenu> <Next_Level> <Restart>", results);
        Assert.Contains("\"Gold\" \"x1.5\"", results);
        int earned = int.Parse(Level.ResultsMenu.m_TextItems[0].Text);
        Assert.True(earned > 0);
        Assert.Equal(Level.Food + (ulong)earned, PersistentData.Get().NumCrystals);
        Assert.Equal(1u, PersistentData.Get().GetHighestUnlockedLevelByWorld("highlands"));

        // kept across runs; the next level comes after the ad
        TestGame.Restart("MainMenu");
        Assert.Equal(1u, PersistentData.Get().GetHighestUnlockedLevelByWorld("highlands"));
        player = new Player();
        PersistentData.Get().SetLevelToLoad(Resources.Load("Levels/Level_0", typeof(TextAsset)) as TextAsset, 0);
        player.Load("Main");
        Level.ResultsMenu.Show();
        TestGame.Do(player, "press ResultsMenu/Next_Level");
        Assert.Equal(1, PersistentData.Get().CurrentLevelId);
        Assert.Equal(Level.m_LevelCache.GetLevel(1).bytes, PersistentData.Get().LevelToLoad.bytes);
    }

    [Fact]
    public void LosingEveryLifeEndsTheLevelWithoutStarsOrTheNextLevel()
    {
        Player player = Play();
        TestGame.Do(player, "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Level.LevelState is LevelControllerShowResultsState; }, 150.0f);
        Assert.Equal(0, Level.Lives);
        Assert.Contains("[ResultsMenu] <MainMenu> <Restart>", player.Look());
        Assert.Equal(GameDefines.CrystalsEarnedFromLosing.ToString(), Level.ResultsMenu.m_TextItems[0].Text);
        Assert.Equal((ulong)GameDefines.CrystalsEarnedFromLosing, PersistentData.Get().NumCrystals);
        Assert.Equal(0u, PersistentData.Get().GetHighestUnlockedLevelByWorld("highlands"));

        // losing more lives at once than are left ends it too
        Play();
        Level.SendMessage("OnLostLife", GameDefines.NumStartingLives + 2);
        Assert.True(Level.LevelState is LevelControllerShowResultsState);
        Assert.Equal(0, Level.Lives);

        Assert.Equal(AceLevelController.LevelRanking.Gold, AceLevelController.GetLevelRanking(3, 3));
        Assert.Equal(AceLevelController.LevelRanking.Silver, AceLevelController.GetLevelRanking(5, 6));
        Assert.Equal(AceLevelController.LevelRanking.Bronze, AceLevelController.GetLevelRanking(2, 3));
        Assert.Equal(AceLevelController.LevelRanking.None, AceLevelController.GetLevelRanking(0, 3));
    }

    [Fact]
    public void FlyersFlyStraightToTheEndPortalOverWhatWalkersGoRound()
    {
        Player player = TestGame.Start("Main");
        string level = TutorialAndServicesTests.SnakeLevel(TutorialAndServicesTests.Wave(0.5f, Creep.CreepType.Gargoyle, Creep.CreepType.Footman));
        PersistentData.Get().SetLevelToLoadPath(level, false, false);
        player.Load("Main");
        TestGame.Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue", "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count == 2; }, 15.0f);
        Creep footman = Factory.Creeps.Find(delegate(Creep c) { return c.m_Type == Creep.CreepType.Footman; });

        WaitFor(player, delegate() { return Level.Lives < GameDefines.NumStartingLives; }, 20.0f);
        Assert.Equal(GameDefines.NumStartingLives - 1, Level.Lives);
        Assert.False(footman.IsDead);
        Assert.True(Level.m_Grid.GetCellDataFromPos(footman.transform.position).IsWalkable);
        Assert.True(footman.transform.position.z > 16.0f);
    }
}
