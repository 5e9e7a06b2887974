// karma_score's slots and tiles_karmekubes' quota.
using System.Linq;
using UnityEngine;
using Xunit;

public class KarmaTests : Play
{
    [Fact]
    public void PickupsPastTheSlotsAreIgnored()
    {
        Cube();
        var cam = Obj("Main Camera", new Vector3(1, 1, -10));
        Add<Camera>(cam);
        Add<transformations_rotate>(cam);
        var kk = Add<tiles_karmekubes>(cam);
        kk.karmaKubesToWinThisLevel = 2;
        kk.karmeKubeExplosionPrefab = Prefab("explosion");
        var score = Add<karma_score>(Obj("KarmaScore"));
        (score.karmaPrefab, score.karmaEmptyPrefab) = (Prefab("full"), Prefab("empty"));
        Frames(1);
        var empties = new[] { score.GetKarma(0), score.GetKarma(1) };

        for (int i = 0; i < 3; i++) score.AddKarma();
        Frames(1);

        // Two slots, -1 and -0.75 left of the anchor (2 / 2 * -0.25 - 3 * 0.25), both filled in place.
        Assert.Equal(new[] { "full(Clone)", "full(Clone)" }, new[] { score.GetKarma(0).name, score.GetKarma(1).name });
        Assert.Equal(new[] { -1f, -0.75f }, new[] { score.GetKarma(0).transform.localPosition.x, score.GetKarma(1).transform.localPosition.x });
        Assert.All(empties, e => Assert.True(e == null));
        Assert.Equal(2, Live("full(Clone)").Count());
        Assert.Equal(2, Live("explosion(Clone)").Count());
    }

    // Pickups on the example's first level, each of a karma cube placed on the top as the cube's
    // definitions place them; a win bursts every karma cube still on the cube (here one put on
    // the bottom). 'T' marks the pickups that win. The score has the level's two slots.
    [Theory]
    [InlineData(5, 1, "FT")]   // the cheat after one pickup: the next meets the quota
    [InlineData(1, 1, "TF")]   // met; the cheat then changes nothing, and a pickup past it never wins
    public void QuotaIsMetByEquality(int quota, int cheatAfter, string wins)
    {
        Level(1);
        var kk = GameObject.Find("Main Camera").GetComponent<tiles_karmekubes>();
        var root = GameObject.Find("Cube");
        var defs = root.GetComponent<tiles_cubeDefinitions>();
        var cells = root.transform.Cast<Transform>().ToList();
        Transform At(int x, int y, int z) => cells.Single(c => Mathf.Round(c.position.x) == x && Mathf.Round(c.position.y) == y && Mathf.Round(c.position.z) == z);
        kk.karmaKubesToWinThisLevel = quota;

        string won = "";
        for (int i = 0; i < wins.Length; i++)
        {
            if (i == cheatAfter) kk.DoCheat();
            var top = At(1, 2, i);
            defs.InstantiateObject(3, 0, new Vector3(0, defs.tileOffset, 0), Vector3.zero, top);
            defs.InstantiateObject(3, 0, new Vector3(0, -defs.tileOffset, 0), new Vector3(0, 180, 180), At(1, 0, i));
            var sentinel = At(1, 0, i).Cast<Transform>().Single(t => t.name == "tile_Karmakube");

            Assert.True(kk.PickUp(top));
            Frames(1);
            won += sentinel == null ? "T" : "F";
        }
        Assert.Equal(wins, won);
    }
}
