// camera_Clicker's key buffer, events_game's turns, and the audio scripts' settings.
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    [Theory]
    [InlineData("amlvl", 2, 5)]
    [InlineData("kamlvl", 2, 5)]   // a full buffer drops its oldest key
    [InlineData("amxlvl", 2, 5)]   // a key outside the letters adds nothing
    [InlineData("amkma", -1, 1)]   // the next pickup wins: the quota is the count (0) plus one
    public void KeyBufferCheats(string keys, int level, int quota)
    {
        for (int i = 0; i < 4; i++) Engine.RegisterScene(i, () => { });
        int loaded = -1;
        Engine.OnSceneLoaded = i => loaded = i;
        Cube();
        Add<gui_level>(Obj("GUI")).creditsTexture = new Texture2D(8, 8);
        var cam = Obj("Main Camera");
        var kk = Add<tiles_karmekubes>(cam);
        var click = Add<camera_Clicker>(cam);
        click.playerCharacterPrefab = Prefab("Monk");
        // Awake finds what the keys act on; Start, Update and OnGUI need the whole level, so the
        // script stays disabled and OnGUI's DoKeyboard is called as its OnGUI calls it.
        click.enabled = false;
        Frames(1);
        cam.GetComponent<events_game>().ResetLevels();
        OnGui(click.DoKeyboard);

        Type(keys[..^1]);
        Assert.Equal((-1, 5), (loaded, kk.GetAmountOfKarmaToWinLevel()));
        Type(keys[^1..]);
        Assert.Equal((level, quota), (loaded, kk.GetAmountOfKarmaToWinLevel()));
    }

    [Fact]
    public void TurnsComeBackLastFirst()
    {
        var events = Add<events_game>(Obj("Main Camera"));
        Frames(1);
        events.AddCharacterMove(1, 2);
        events.AddSideTurn(3);
        events.AddCharacterMove(0, 1);
        string Last() { Hashtable h = events.GetAndRemoveLastTurn(); return $"{h["side"]}/{h["characterX"]}/{h["characterY"]}"; }

        Assert.Equal(new[] { "/0/1", "3//", "/1/2" }, new[] { Last(), Last(), Last() });
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => events.GetAndRemoveLastTurn());

        // A level load's events_game starts a new history.
        events.AddSideTurn(1);
        Add<events_game>(Obj("Main Camera"));
        Frames(1);
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => events.GetAndRemoveLastTurn());
    }

    [Theory]
    [InlineData(typeof(audio_KarmaCube_Pickup))]
    [InlineData(typeof(audio_Monk))]
    [InlineData(typeof(audio_PersistentSounds))]
    [InlineData(typeof(audio_PortalSound))]
    [InlineData(typeof(audio_Props))]
    [InlineData(typeof(audio_RotateRows))]
    [InlineData(typeof(audio_Soldier))]
    [InlineData(typeof(audio_Soundscape))]
    public void AudioIsOnWithoutSettings(Type type)
    {
        var script = Obj("sound").AddComponent(type);
        string Read()
        {
            type.GetField("sound_on").SetValue(script, false);
            type.GetField("music_on").SetValue(script, false);
            type.GetMethod("GetSettings").Invoke(script, null);
            return $"{type.GetField("sound_on").GetValue(script)} {type.GetField("music_on").GetValue(script)}";
        }

        Assert.Equal("True True", Read());
        var settings = Obj("Settings");
        Assert.Equal("True True", Read()); // no gui_store on it
        var store = Add<gui_store>(settings);
        (store.sound_on, store.music_on) = (false, true);
        Assert.Equal("False True", Read());
    }
}
