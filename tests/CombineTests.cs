// performance_Combine (the level cube's) and performance_Combine_outro (the outro cube's): a cube
// of two materials combined, its back hidden, and un-combined.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cube's setup and the combine script's calls are shared by both script types, so each type
/// must keep the same public method names and produce the same child object names.
/// </summary>
public class CombineTests : Play
{
    [Theory]
    [InlineData(typeof(performance_Combine))]
    [InlineData(typeof(performance_Combine_outro))]
    public void BackHiddenAndUncombinedAfterTwoMaterials(Type script)
    {
        var root = Obj("Cube");
        // One single-triangle mesh is shared by all 27 cells, so the combined meshes take their
        // geometry only from it and from each cell's position.
        var mesh = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
        var stone = new Material { name = "stone" };
        var moss = new Material { name = "moss" };
        // Even x + y + z gets stone and odd gets moss, which gives 14 stone cells and 13 moss
        // cells, so two materials and two combined meshes.
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
                for (int z = 0; z < 3; z++)
                {
                    var cell = Obj("cell", new Vector3(x, y, z), root.transform);
                    Add<MeshFilter>(cell).sharedMesh = mesh;
                    Add<MeshRenderer>(cell).sharedMaterial = (x + y + z) % 2 == 0 ? stone : moss;
                    // Each tile sits half a unit above its cell, with a renderer but no material;
                    // the backface assertion checks only these tiles.
                    Add<MeshRenderer>(Obj("tile", new Vector3(x, y + 0.5f, z), cell.transform));
                }
        var combine = root.AddComponent(script);
        // The method is looked up by name through reflection and called with no arguments, so a
        // renamed or non-public method fails here.
        void Call(string method) => script.GetMethod(method).Invoke(combine, null);
        Frames(1); // Start: the outro's combines
        if (script == typeof(performance_Combine)) Call("DoCombine");
        Transform[] Named(string name) => root.GetComponentsInChildren(typeof(Transform)).Cast<Transform>().Where(t => t.name == name).ToArray();
        Assert.Equal(2, Named("Combined mesh").Length);

        // The front (z 0), the top (y 2) and the right (x 2) stay shown.
        Call("HideBackface");
        // The y test reads the parent cell because the tile itself sits at y + 0.5; the tile of
        // cell (1,1,1) meets none of the three tests, so it must be disabled.
        Assert.All(Named("tile"), t => Assert.Equal(t.position.z == 0 || t.parent.position.y == 2 || t.position.x == 2, t.renderer.enabled));

        Call("DoUnCombine");
        Frames(1);
        Assert.Empty(Named("Combined mesh"));
        // Un-combining has to switch every cell's own renderer back on after the combined meshes
        // go.
        Assert.All(Named("cell"), c => Assert.True(c.renderer.enabled));
    }
}
