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

    internal static void Do(Player player, params string[] lines)
    {
        foreach (string line in lines)
        {
            player.Do(line, Console.Out);
        }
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
        Do(player, "press BattleMenu/Battle", "press BoostMenu/Continue");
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
        Do(player, "press InGameUI/Egg", Tap(cell), "press CreateTowerMenu/" + dragonButton, "wait 2");
        return Factory.Towers[Factory.Towers.Count - 1];
    }

    [Fact]
    public void BattleMenuChoiceAndBoostLeadToWavesThatWalkToTheEndPortalAndCostLives()
    {
        Player player = TestGame.Start("Main");
        PersistentData.Get().UnlockDragon(Tower.TowerType.Lightning);
        PersistentData.Get().DepositCrystals(300);
        player.Load("Main");
        Assert.Equal(30, Level.Currency);
        Assert.Equal(GameDefines.NumStartingLives, Level.Lives);

        // an unlocked dragon goes into the free slot; a locked one can't be dragged
        Do(player, "drag BattleMenu/Dragon_Lightning BattleMenu/DragonSlot2");
        Assert.Throws<ArgumentException>(delegate() { Do(player, "drag BattleMenu/Dragon_Sniper BattleMenu/DragonSlot2"); });
        Do(player, "press BattleMenu/Battle");
        Assert.Equal(new List<Tower.TowerType> { Tower.TowerType.Fire, Tower.TowerType.Ice, Tower.TowerType.Lightning },
                     PersistentData.Get().GetLastSelectedDragons());

        Do(player, "press BoostMenu/BoostLives");
        Assert.Equal(GameDefines.NumStartingLives + 3, Level.Lives);
        Assert.Equal(0ul, Level.Food);
        Assert.Null(GameObject.Find("BoostMenu/BoostLives"));

        Do(player, "press BoostMenu/Continue", "press StartGameMenu/StartButton");
        WaitFor(player, delegate() { return Factory.Creeps.Count > 0; }, 15.0f);
        Creep creep = Factory.Creeps[0];
        AcePath path = Level.WalkingPaths[0];
        Assert.True(Level.m_Grid.IsSameCell(creep.transform.position, path.StartPoint));
        Do(player, "wait 10");
        Assert.True((creep.transform.position - path.EndPoint).magnitude < (path.StartPoint - path.EndPoint).magnitude - 3.0f);

        WaitFor(player, delegate() { return Level.Lives < GameDefines.NumStartingLives + 3; }, 60.0f);
        Assert.Equal(GameDefines.NumStartingLives + 2, Level.Lives);
        Assert.True(creep == null || creep.IsDead);
    }

    [Fact]
    public void HatchedDragonKillsCreepsForMagicCrystalsAndScore()
    {
        Player player = Play();
        Vector3 cell = CellsBesidePath()[1];
        Do(player, "press InGameUI/Egg", Tap(cell));
        Assert.True(Level.HasPlacedEgg);
        Assert.Null(GameObject.Find("CreateTowerMenu/Dragon_3"));

        Do(player, "press CreateTowerMenu/Dragon_1", "wait 2");
        Tower dragon = Factory.Towers[0];
        Assert.Equal(Tower.TowerType.Fire, dragon.m_Type);
        Assert.True(Level.m_Grid.IsSameCell(dragon.transform.position, cell));
        Assert.False(Level.m_Grid.GetCellDataFromPos(cell).IsWalkable);
        Assert.Equal(30 - GameDefines.GetTowerPrice(Tower.TowerType.Fire), Level.Currency);

        Do(player, "press StartGameMenu/StartButton", "wait 30");
        Assert.True(Level.Score >= 10);
        Assert.True(Level.Currency > 20);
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
        Do(player, "press InGameUI/Egg", Tap(gap));
        Assert.False(Level.HasPlacedEgg);
        Assert.Equal("CANNOT HATCH THERE", Announcement());
        Assert.True(grid.GetCellDataFromPos(gap).IsWalkable);

        // a dragon too dear can't be chosen; without magic for any, the egg isn't placed
        Level.Currency = 10;
        Do(player, "press InGameUI/Egg", Tap(CellsBesidePath()[0]));
        Assert.True(Level.HasPlacedEgg);
        Assert.Throws<ArgumentException>(delegate() { Do(player, "press CreateTowerMenu/Dragon_2"); });
        Do(player, "press CreateTowerMenu/Cancel");
        Assert.True(grid.GetCellDataFromPos(CellsBesidePath()[0]).IsBuildable);

        Level.Currency = 5;
        Do(player, "wait 3", "press InGameUI/Egg", Tap(CellsBesidePath()[0]));
        Assert.False(Level.HasPlacedEgg);
        Assert.Equal(Translation.NOT_ENOUGH_MONEY, Announcement());
    }

    [Fact]
    public void DragonIsUpgradedTwiceAtMostAndSoldForItsValue()
    {
        Player player = Play();
        Vector3 cell = CellsBesidePath()[0];
        Tower dragon = Hatch(player, cell, "Dragon_1");
        int upgradePrice = GameDefines.GetTowerUpgradePrice(Tower.TowerType.Fire);

        Do(player, Tap(cell));
        Assert.NotNull(GameObject.Find("TowerMenu/Sell"));
        Do(player, "press TowerMenu/Upgrade", "wait 1");
        Assert.Equal(1, dragon.Level);
        Assert.Equal(20 - upgradePrice, Level.Currency);
        Assert.Equal(200, Level.Score);

        // without the magic the upgrade is off; at the last level it's gone
        Level.Currency = upgradePrice - 1;
        Do(player, Tap(cell));
        Assert.Throws<ArgumentException>(delegate() { Do(player, "press TowerMenu/Upgrade"); });
        Level.Currency = 100;
        Do(player, "press TowerMenu/Cancel", "wait 1", Tap(cell), "press TowerMenu/Upgrade", "wait 1", Tap(cell));
        Assert.Equal(Tower.MaxLevel, dragon.Level);
        Assert.Null(GameObject.Find("TowerMenu/Upgrade"));

        Do(player, "press TowerMenu/Sell", "wait 1");
        Assert.Empty(Factory.Towers);
        Assert.Equal(100 - upgradePrice + dragon.MoneyValue, Level.Currency);
        Assert.True(Level.m_Grid.GetCellDataFromPos(cell).IsWalkable);
        Assert.True(Level.m_Grid.GetCellDataFromPos(cell).IsBuildable);
    }
}
