using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The board's own rules, on a bare cell prefab, with no scene.</summary>
public class RulesTests
{
    static void Board(int dia)
    {
        GameObject cell = new GameObject("GRID");
        cell.AddComponent<tk2dSlicedSprite>();
        cell.AddComponent<Grid>();
        Grid.GRID = cell;
        Grid.Parent = new GameObject("Board").transform;
        Grid.W = 76;
        Grid.H = 65;
        Grid.Reset(dia);
    }

    [Fact]
    public void ResetLaysAHexagonOfEmptyCellsWithNullSlotsBetween()
    {
        Board(9);
        Assert.Equal(61, Grid.Empty.Count);
        Assert.Empty(Grid.Full);
        Assert.Equal(new[] { 9, 17 }, new[] { Grid.Grids.GetLength(0), Grid.Grids.GetLength(1) });
        for (int row = 0; row < 9; row++)
        {
            int first = System.Math.Abs(row - 4);
            int[] columns = Enumerable.Range(0, 17).Where(c => Grid.Grids[row, c] != null).ToArray();
            Assert.Equal(Enumerable.Range(0, 9 - first).Select(x => first + 2 * x), columns);
            Assert.All(columns, c => Assert.Equal((row, c), (Grid.Grids[row, c].X, Grid.Grids[row, c].Y)));
        }
        Assert.Equal(Grid.Grids[4, 8].transform.position.y, Grid.Grids[4, 0].transform.position.y);
        Assert.Equal(3 * 65f, Grid.Grids[1, 3].transform.position.y, 3);
    }

    [Fact]
    public void InsertAndRemoveKeepEachCellInExactlyOneList()
    {
        Board(5);
        Grid g = Grid.Grids[2, 4];
        g.colorType = Global.HexColor.Red;
        g.Insert();
        g.Insert();
        Assert.Equal(new[] { g }, Grid.Full);
        Assert.DoesNotContain(g, Grid.Empty);
        g.Remove();
        g.Remove();
        Assert.Empty(Grid.Full);
        Assert.Single(Grid.Empty, g);
        Assert.Equal(Global.HexColor.None, g.colorType);
        Assert.True(Grid.OutIndex(5, 0) && Grid.OutIndex(0, 9) && !Grid.OutIndex(4, 8));
        Assert.Null(Grid.Grids[0, 0]);
    }
}
