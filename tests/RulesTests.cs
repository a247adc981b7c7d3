/*
 * Calls the Grid and Anim components directly under the engine loop: a size-9 hex board is checked
 * for its cell layout and its Empty and Full lists, and a swaying button is stepped frame by
 * frame. Both share static state such as Grid.GRID, so the assembly attribute turns off parallel
 * test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void ResetLaysAHexagonOfEmptyCellsAndInsertAndRemoveKeepEachCellInExactlyOneList()
    {
        Grid.GRID = new GameObject("GRID");
        Grid.GRID.AddComponent<tk2dSlicedSprite>();
        Grid.GRID.AddComponent<Grid>();
        (Grid.Parent, Grid.W, Grid.H) = (new GameObject().transform, 76, 65);
        // Rows hold 5, 6, 7, 8, 9, 8, 7, 6 and 5 cells, 61 in all, in a 9 × 17 array; row r starts
        // at column |r − 4| and uses every other column.
        Grid.Reset(9);
        Assert.Equal((61, 0, 9, 17), (Grid.Empty.Count, Grid.Full.Count, Grid.Grids.GetLength(0), Grid.Grids.GetLength(1)));
        for (int row = 0; row < 9; row++)
        {
            int first = System.Math.Abs(row - 4);
            int[] columns = Enumerable.Range(0, 17).Where(c => Grid.Grids[row, c] != null).ToArray();
            Assert.Equal(Enumerable.Range(0, 9 - first).Select(x => first + 2 * x), columns);
            Assert.All(columns, c => Assert.Equal((row, c), (Grid.Grids[row, c].X, Grid.Grids[row, c].Y)));
        }
        Assert.Equal(3 * 65f, Grid.Grids[1, 3].transform.position.y, 3);
        Grid g = Grid.Grids[2, 4];
        g.colorType = Global.HexColor.Red;
        // Calling Insert and Remove twice checks that a repeat neither duplicates the cell nor
        // removes it twice.
        g.Insert();
        g.Insert();
        Assert.Equal(new[] { g }, Grid.Full);
        Assert.DoesNotContain(g, Grid.Empty);
        g.Remove();
        g.Remove();
        Assert.Equal((0, 61, Global.HexColor.None), (Grid.Full.Count, Grid.Empty.Count, g.colorType));
        Assert.True(Grid.OutIndex(9, 0) && Grid.OutIndex(0, 17) && !Grid.OutIndex(8, 16));
    }

    [Fact]
    public void TheHelpButtonSwaysToBothSides()
    {
        GameObject button = new GameObject("HelpButton");
        button.AddComponent<Anim>().Sway(20);
        float least = 0, most = 0;
        // With amplitude 20, the angle must pass 10 degrees both ways within 400 frames;
        // DeltaAngle turns 350 degrees into −10.
        for (int i = 0; i < 400; i++)
        {
            EngineLoop.Frame();
            float z = Mathf.DeltaAngle(0, button.transform.eulerAngles.z);
            (least, most) = (System.Math.Min(least, z), System.Math.Max(most, z));
        }
        Object.Destroy(button);
        Assert.True(least < -10 && most > 10, least + " " + most);
    }
}
