// transformations_rotate: the top grid's order, the slices it groups, and the snap that ends a turn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using UArray = UnityScript.Lang.Array;

public class RotateTests : Play
{
    readonly Transform[,,] cells;
    readonly transformations_rotate rotate;

    public RotateTests()
    {
        cells = Cube();
        var cam = Obj("Main Camera");
        rotate = Add<transformations_rotate>(cam);
        rotate.groundInsidePrefab = Prefab("groundInside");
        Frames(1);
    }

    string Origin(Transform t)
    {
        foreach (int x in new[] { 0, 1, 2 })
            foreach (int y in new[] { 0, 1, 2 })
                foreach (int z in new[] { 0, 1, 2 })
                    if (cells[x, y, z] == t) return $"{x}{y}{z}";
        return "?";
    }

    static Vector3 Round(Vector3 p) => new Vector3(Mathf.Round(p.x) + 0f, Mathf.Round(p.y) + 0f, Mathf.Round(p.z) + 0f);

    // Turns the grouped slice in steps as DoRotating does; returns the number of steps to the snap.
    int TurnSide(float step)
    {
        int n = 1;
        while (!rotate.RotateSide(step)) n++;
        return n;
    }

    [Fact]
    public void TopGridRowsFollowXAndCellsZ()
    {
        // Cells a little off the grid lines, and the cube's children out of order.
        var all = cells.Cast<Transform>().ToList();
        for (int i = 0; i < all.Count; i++)
            all[i].localPosition += new Vector3((i % 3 - 1) * 0.03f, (i % 5 - 2) * 0.02f, (i % 7 - 3) * 0.01f);
        foreach (var t in all.Select((t, i) => (t, k: i * 11 % 27)).OrderBy(p => p.k).Select(p => p.t))
        {
            var root = t.parent;
            t.parent = null;
            t.parent = root;
        }

        UArray grid = rotate.GetTopGrid();

        Assert.Equal(3, grid.length);
        for (int x = 0; x < 3; x++)
            Assert.Equal(new[] { cells[x, 2, 0], cells[x, 2, 1], cells[x, 2, 2] }, ((UArray)grid[x]).Cast<Transform>());
    }

    [Theory]
    // The game's step (105 degrees a second at 0.02 s): the 43rd passes 90. On X that reads
    // (89.7, 180, 180), which the z = 180 rule sends to the row's snap.
    // A row turn takes the top front cell to the top back; a column turn the top left to the
    // bottom left.
    [InlineData(true, 2.1f, 43, 90, 0, "120>122")]
    [InlineData(false, 2.1f, 43, 0, 90, "021>001")]
    // Landing on 90 exactly.
    [InlineData(true, 10f, 9, 90, 0, "120>122")]
    public void QuarterTurnSnaps(bool row, float step, int steps, float ex, float ez, string moved)
    {
        Assert.False(rotate.RotateSide(step)); // nothing grouped
        if (row) rotate.GroupRow(1, false); else rotate.GroupColumn(1, false);
        var side = GameObject.Find("Side").transform;
        var slice = side.Cast<Transform>().Where(t => t.name == "cube_Box").ToList();
        var before = slice.Select(t => Round(t.position)).OrderBy(p => (p.x, p.y, p.z)).ToList();

        Assert.Equal(steps, TurnSide(step));

        var e = side.eulerAngles;
        Assert.Equal((ex, 0f, ez), (Mathf.Round(e.x), Mathf.Round(e.y) % 360, Mathf.Round(e.z)));
        rotate.UnGroupSide();
        // The slice's cells sit on whole coordinates again, on the places the slice held.
        foreach (var t in slice)
        {
            Assert.Same(cells[0, 0, 0].parent, t.parent);
            Assert.True((t.position - Round(t.position)).magnitude < 1e-4f, t.position.ToString());
        }
        Assert.Equal(before, slice.Select(t => Round(t.position)).OrderBy(p => (p.x, p.y, p.z)).ToList());
        var m = moved.Select(c => c - '0').ToArray();
        Assert.Equal(new Vector3(m[4], m[5], m[6]), Round(cells[m[0], m[1], m[2]].position));
    }

    [Theory]
    [InlineData(true, 1, false, "100 101 102 110 111 112 120 121 122", 1, 1, 1)]
    // After row 0 turns (front face up), column 0 holds row 0's former bottom layer.
    [InlineData(false, 0, true, "000 001 002 100 110 120 200 210 220", 1, 1, 0)]
    public void SlicesGroupByRoundedPosition(bool row, int index, bool turnRow0First, string expected, float px, float py, float pz)
    {
        if (turnRow0First)
        {
            rotate.GroupRow(0, false);
            TurnSide(2.1f);
            rotate.UnGroupSide();
            Frames(1);
        }

        if (row) rotate.GroupRow(index, false); else rotate.GroupColumn(index, false);

        var side = GameObject.Find("Side").transform;
        var group = side.Cast<Transform>().Where(t => t.name == "cube_Box").Select(Origin).OrderBy(s => s);
        Assert.Equal(expected, string.Join(" ", group));
        Assert.True(side.position == new Vector3(px, py, pz), side.position.ToString());
    }
}
