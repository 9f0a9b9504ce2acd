using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathFinderTests
{
    // A 5x5 AceGrid over a terrain whose corner is at the origin (cell row r, col c has its centre at c+0.5, r+0.5),
    // every cell walkable, a portal pair (id 0) from row 0 to row 4 in column 0, and a wall along row 2 open in column 4.
    private static AceAStarPathFinder MakeLevel(out AceGrid grid)
    {
        GameObject terrain = new GameObject("Terrain");
        terrain.transform.position = new Vector3(2.5f, -0.5f, 2.5f);
        terrain.AddComponent<BoxCollider>().size = new Vector3(5.0f, 1.0f, 5.0f);

        GameObject gridObj = new GameObject("Grid");
        gridObj.SetActive(false);
        grid = gridObj.AddComponent<AceGrid>();
        grid.m_Terrain = terrain;
        grid.m_CellPlane = new GameObject("Cell Plane");
        gridObj.SetActive(true);

        for (int row = 0; row < grid.NumRows; row++)
            for (int col = 0; col < grid.NumCols; col++)
                grid.GetCellData(row, col).IsWalkable = (row != 2 || col == 4);
        grid.GetCellData(0, 0).ID = 0;
        grid.GetCellData(0, 0).IsStartPoint = true;
        grid.GetCellData(4, 0).ID = 0;
        grid.GetCellData(4, 0).IsEndPoint = true;

        AceAStarPathFinder finder = new GameObject("Path Finder").AddComponent<AceAStarPathFinder>();
        finder.m_Grid = grid;
        return finder;
    }

    [Fact]
    public void WalkingPathGoesAroundBlockedCells()
    {
        AceGrid grid;
        AceAStarPathFinder finder = MakeLevel(out grid);
        AceWayPointPair wp = grid.GetWayPoints()[0];

        List<Vector3> path = finder.FindPath(wp.StartPoint + AceAStarPathFinder.CellCenterOffset, wp.EndPoint + AceAStarPathFinder.CellCenterOffset, false);

        Assert.Equal(5, grid.NumRows);
        Assert.Equal(13, path.Count); // over to column 4, through the gap, back to column 0
        Assert.Equal(grid.GetCellData(0, 0), grid.GetCellDataFromPos(path[0]));
        Assert.Equal(grid.GetCellData(4, 0), grid.GetCellDataFromPos(path[path.Count - 1]));
        for (int i = 0; i < path.Count; i++)
        {
            Assert.True(grid.GetCellDataFromPos(path[i]).IsWalkable);
            if (i > 0)
                Assert.Equal(1.0f, (path[i] - path[i - 1]).magnitude, 3);
        }
        Assert.Equal(2, finder.FindPath(wp.StartPoint, wp.EndPoint, true).Count); // flyers go straight
    }
}
