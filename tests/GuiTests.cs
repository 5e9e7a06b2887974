// The GUI's rules: mouse_cursor's shapes, gui_level's fades and credits, gui_speechbubble's clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests : Play
{
    // Runs frames with f called in OnGUI; the button is released on the given frames (1-based).
    static List<(bool done, GUI.Call[] calls)> Run(Func<bool> f, int frames, params int[] releases)
    {
        var log = new List<(bool, GUI.Call[])>();
        bool r = false;
        OnGui(() => r = f());
        for (int k = 1; k <= frames; k++)
        {
            Input.SetButton(releases.Contains(k + 1));
            Engine.Frame();
            log.Add((r, GUI.Calls.ToArray()));
        }
        return log;
    }

    static int First(List<(bool done, GUI.Call[] calls)> log, Func<(bool done, GUI.Call[] calls), bool> p) => log.FindIndex(e => p(e)) + 1;
    static int Last(List<(bool done, GUI.Call[] calls)> log, Func<(bool done, GUI.Call[] calls), bool> p) => log.FindLastIndex(e => p(e)) + 1;

    [Fact]
    public void CursorShapesMoveOnlyWhenTheCursorChanges()
    {
        var mc = Add<mouse_cursor>(Obj("GUI"));
        (mc.rowArrowPrefab, mc.rowIllegalPrefab) = (Prefab("row"), Prefab("rowNo"));
        (mc.columnArrowPrefab, mc.columnIllegalPrefab) = (Prefab("col"), Prefab("colNo"));
        Frames(1);
        var row = GameObject.Find("row(Clone)").transform;
        Transform[] shapes = { row, GameObject.Find("rowNo(Clone)").transform, GameObject.Find("col(Clone)").transform, GameObject.Find("colNo(Clone)").transform };
        // Row shapes move along x, column shapes along z; 1000 is hidden.
        string State() => string.Join(" ", shapes.Select((s, i) => i < 2 ? s.position.x : s.position.z).Select(v => v == 1000 ? "-" : v.ToString()));

        Assert.True(mc.SetCursor(CursorTypes.Passable, 0)); // the first call counts
        mc.SetCursor(CursorTypes.Passable);
        Assert.False(mc.CursorChanged());
        Assert.True(mc.SetCursor(CursorTypes.RotateRow, 1));
        Assert.Equal("1 - - -", State());
        row.position = new Vector3(5, 0, 0);
        Assert.False(mc.SetCursor(CursorTypes.RotateRow, 1));
        Assert.Equal("5 - - -", State());
        Assert.True(mc.SetCursor(CursorTypes.RotateRow, 2));
        Assert.Equal("2 - - -", State());
        Assert.True(mc.SetCursor(CursorTypes.NoRotateCol, 2));
        Assert.Equal("- - - 2", State());
        Assert.True(mc.SetCursor(CursorTypes.RotateCol, -1)); // no place: the arrow stays hidden
        Assert.Equal("- - - -", State());
    }

    static gui_level Level()
    {
        var gui = Add<gui_level>(Obj("GUI"));
        gui.creditsTexture = new Texture2D(64, 32) { name = "credits" };
        gui.fadeOutTexture = new Texture2D(8, 8) { name = "fade" };
        Frames(1);
        return gui;
    }

    [Theory]
    // Out at 0.45 a second: 0.009 a frame, clamped to 1 on the 112th; in at 0.9 of that, 0 on the
    // 124th. A restart fade draws no texture.
    [InlineData(true, true, 112, 0.009f, "")]
    [InlineData(false, false, 124, 0.9919f, "fade")]
    public void FadesEndExactlyAtTheirLimit(bool fadeOut, bool restart, int frames, float firstAlpha, string texture)
    {
        var gui = Level();
        var log = Run(() => fadeOut ? gui.FadeOut(restart) : gui.FadeIn(restart), frames + 2);

        Assert.Equal(frames, First(log, e => e.done));
        Assert.All(log.Skip(frames), e => Assert.True(e.done));
        var box = log[0].calls.Single();
        Assert.Equal(("Box", texture, new Rect(-20, -20, 1064, 808)), (box.Kind, box.Text, box.Rect));
        Assert.Equal(firstAlpha, box.Alpha, 4);
        Assert.Equal(fadeOut ? 1f : 0f, log[frames - 1].calls.Single().Alpha);
    }

    [Theory]
    // A click before the fade out ends is lost; one after it fades back in (124 frames).
    [InlineData(200, 323)]
    // Without one the credits end once their top passes 32 px above the screen: 768 + 32 at 2 px
    // a frame.
    [InlineData(0, 524)]
    public void MenuCreditsEndOnAClickAfterTheFadeOrAtTheirEnd(int click, int done)
    {
        var gui = Level();
        var log = Run(gui.ShowCredits, done + 1, 50, click);

        Assert.Equal(766f, log[0].calls.Single(c => c.Kind == "Label").Rect.y);
        Assert.Equal(done, First(log, e => e.done));
        // Drawn up to the frame the fade in starts on.
        Assert.Equal(done - 123, Last(log.Take(done).ToList(), e => e.calls.Any(c => c.Kind == "Label")));
    }

    [Theory]
    // Reset, fade out (112), scroll to the end (401) or a click, fade in (124), fade out to the
    // fade texture (112), done.
    [InlineData(0, 514, 639, 750)]
    [InlineData(150, 150, 275, 386)]
    public void EndCreditsRunTheirStates(int click, int lastCredits, int firstFadeTexture, int done)
    {
        var gui = Level();
        var log = Run(gui.ShowEndCredits, done, click);

        Assert.Empty(log[0].calls);
        Assert.Equal(114, First(log, e => e.calls.Any(c => c.Kind == "Label")));
        Assert.Equal(lastCredits, Last(log, e => e.calls.Any(c => c.Kind == "Label")));
        Assert.Equal(1f, log[lastCredits - 1].calls.Single(c => c.Kind == "Box").Alpha);
        Assert.Equal(firstFadeTexture, First(log, e => e.calls.Any(c => c.Text == "fade")));
        Assert.Equal(done, First(log, e => e.done));
    }

    [Fact]
    public void BubbleClicksCountAfterItsFadeAndTheLastEndsTheSpeech()
    {
        var settings = Add<localization_reader>(Obj("Settings"));
        settings.LanguageFile = new TextAsset("<localization><language name=\"English\"><flag normal=\"a\" hover=\"b\" active=\"c\"/>" +
            "<icon name=\"gate_bubble\" path=\"en/en_gate_bubble\"/><bubble path=\"en/en_bubble1\"/><bubble path=\"en/en_bubble2\"/></language></localization>");
        var sounds = Add<audio_PersistentSounds>(Obj("audio_PersistentSounds"));
        sounds.GUISource = Add<AudioSource>(sounds.gameObject);
        sounds.GUISource.clip = new AudioClip("bubble", 0.2f);
        Add<Camera>(Obj("Main Camera", new Vector3(0, 0, -10)));
        var bubble = Add<gui_speechbubble>(Obj("GUI"));
        Frames(1);
        int played = 0;
        AudioSource.OnPlay = s => played++;

        // A bubble fades in over 63 frames (0.8 a second); the clicks on frames 40 and 100 are lost.
        var log = Run(() => bubble.ShowBubbles(Vector3.zero), 141, 40, 70, 100, 140);
        GUI.Call Button(int k) => log[k - 1].calls.Single(c => c.Kind == "Button");

        Assert.Equal(0f, Button(1).Alpha);
        Assert.Equal(552f, Button(1).Rect.x); // 40 px right of the monk
        Assert.Equal(1f, Button(64).Alpha);
        Assert.StartsWith("en_bubble1", Button(70).Text);
        Assert.StartsWith("en_bubble2", Button(71).Text);
        Assert.Equal(0f, Button(71).Alpha);
        Assert.Equal(140, First(log, e => e.done));
        Assert.Empty(log[140].calls);
        Assert.True(log[140].done);
        Assert.Equal(2, bubble.CurrentBubbleIndex());
        Assert.Equal(2, played);
    }
}
