// algorithms_pathfinding: the shortest path over the top grid, and the cell type read from the
// face that a cell's rotation brings up.
using System.Linq;
using UnityEngine;
using Xunit;
using UArray = UnityScript.Lang.Array;

public class PathfindingTests : Play
{
    // Map rows are x, characters z: '.' ground, 'S' soldiers, 'K' karma, '#' a tree. A tree's cell
    // is turned a row, so its front face (tile2, Impassable) is up while its tile1 stays Passable.
    static (UArray grid, Transform[][] cells) Grid(string map)
    {
        var grid = new UArray();
        var cells = map.Split('|').Select((row, x) => row.Select((c, z) =>
        {
            var cell = c == '#' ? Cell(new Vector3(x, 2, z), null, tileTypes.Passable, tileTypes.Impassable)
                : Cell(new Vector3(x, 2, z), null, c == 'S' ? tileTypes.Enemy : c == 'K' ? tileTypes.Karma : tileTypes.Passable);
            if (c == '#') Turn(cell, "X");
            return cell;
        }).ToArray()).ToArray();
        foreach (var row in cells) grid.Add(new UArray(row));
        return (grid, cells);
    }

    [Theory]
    // Around the tree by the shorter side; two routes tie and the first found (z before x) is kept.
    [InlineData("..S|.#K|...", 0, 0, 2, 2, "00 01 02 12 22")]
    // The start's own cell.
    [InlineData("...|...|...", 1, 1, 1, 1, "11")]
    // An open end walled in: no way, empty.
    [InlineData(".#.|#..|...", 2, 2, 0, 0, "")]
    // A walled end is never queued: empty.
    [InlineData("...|.#.|...", 0, 0, 1, 1, "")]
    public void FindPath(string map, int sx, int sy, int ex, int ey, string expected)
    {
        var (grid, cells) = Grid(map);
        var pf = Add<algorithms_pathfinding>(Obj("Main Camera"));

        UArray path = pf.FindPath(grid, sx, sy, ex, ey);

        var at = cells.SelectMany((row, x) => row.Select((t, z) => (t, key: $"{x}{z}"))).ToDictionary(p => p.t, p => p.key);
        Assert.Equal(expected, string.Join(" ", path.Cast<Transform>().Select(t => at[t])));
    }

    [Theory]
    [InlineData("", 1)]
    [InlineData("X", 2)]      // a row turn brings the front face up
    [InlineData("XZ", 3)]     // then a column turn brings the right face up: angles (0, 90, 90)
    [InlineData("ZZZ", 4)]
    [InlineData("XXX", 5)]
    [InlineData("XX", 6)]     // read as (0, 180, 180)
    [InlineData("h", 0)]      // half way through a turn: no face is up
    public void CellTypeFollowsTheFaceUp(string turns, int tile)
    {
        var pf = Add<algorithms_pathfinding>(Obj("Main Camera"));
        var faces = Enumerable.Range(1, 6).Select(i => i == tile || tile == 0 ? tileTypes.Karma : tileTypes.Passable).ToArray();
        var cell = Cell(new Vector3(0, 2, 0), null, faces);
        if (turns == "h") cell.rotation = Quaternion.AngleAxis(45, Vector3.right);
        else Turn(cell, turns);

        Assert.Equal(tile == 0 ? 0 : (int)tileTypes.Karma, pf.GetCellType(cell));
        Assert.Equal(0, pf.SetCellType(cell, (int)tileTypes.Enemy));

        var a = cell.GetComponent<tiles_attributes>();
        var after = new[] { a.tile1, a.tile2, a.tile3, a.tile4, a.tile5, a.tile6 }.Select(t => t.tileType);
        Assert.Equal(faces.Select((f, i) => i + 1 == tile ? tileTypes.Enemy : f), after);
    }

    [Fact]
    public void NullCell()
    {
        var pf = Add<algorithms_pathfinding>(Obj("Main Camera"));

        Assert.Equal(-1, pf.GetCellType(null));
        Assert.Equal(-1, pf.SetCellType(null, 1));
    }
}
