// The main menu, played through the host with the mouse.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : HostPlay
{
    static audio_PersistentSounds Sounds => Find<audio_PersistentSounds>("audio_PersistentSounds");
    static gui_store Store => Find<gui_store>("Settings");
    /// <summary>
    /// The menu field is read by name, and the tests compare its value with MenuItems.
    /// </summary>
    static object Menu => Get(Find<gui_mainmenu>("GUI"), "menu");

    [Fact]
    public void MenuDrawsAndIntroLoops()
    {
        Start();
        Run("wait 1");
        Assert.Contains(GUI.Calls, c => c.Kind == "Label" && c.Text == "title");
        // The starting language is English, so its flag is drawn active while the Deutsch flag is
        // drawn normal.
        foreach (string b in new[] { "en_flag_active", "de_flag_normal", "en_start_normal", "en_settings_normal", "en_credits_normal" })
            Assert.True(Shows("Button", b), b);
        var intro = GameObject.Find("IntroScene").animation;
        Assert.True(intro.IsPlaying("part1"));
        Assert.True(Sounds.introThemeSource.isPlaying);
        Assert.Contains("audio_PersistentSounds:introClip1", Played);
        // The intro loop spawns five karma clones, which are gone by part7 and are spawned again
        // when part1 comes round.
        Assert.Equal(5, Named("intro_karma(Clone)"));
        Assert.True(WaitFor(() => intro.IsPlaying("part7"), 20));
        Assert.Equal(0, Named("intro_karma(Clone)"));
        foreach (string s in new[] { "introClip2", "introPortalAppearClip" })
            Assert.Contains("audio_PersistentSounds:" + s, Played);
        Played.Clear();
        Assert.True(WaitFor(() => intro.IsPlaying("part1"), 16));
        Assert.Contains("audio_PersistentSounds:introPortalDisappearClip", Played);
        Assert.Equal(5, Named("intro_karma(Clone)"));
        Assert.Equal(1, Named("portal_opening(Clone)"));
        Run("wait 0.5");
        Assert.Contains("audio_PersistentSounds:introClip1", Played);
        Assert.True(Sounds.introThemeSource.isPlaying);
    }

    [Fact]
    public void OptionsToggleSettingsAndSounds()
    {
        Start();
        // The main menu's buttons are at y 566 (start), 500 (settings) and 434 (credits). One
        // second after the click the menu is in main_out.
        Run("wait 0.5", "click 512 500", "wait 1");
        Assert.Equal(MenuItems.main_out, Menu);
        // Partway through the transition, the options buttons are already drawn right of the
        // centre and still on screen.
        Assert.Contains(GUI.Calls, c => c.Text.StartsWith("en_sound_on_") && c.Rect.x > 512 && c.Rect.x < Screen.width);
        Run("wait 1.5");
        Assert.Equal(MenuItems.options, Menu);
        foreach (string b in new[] { "en_sound_on_", "en_music_on_", "en_shadows_on_", "en_main_menu_" })
            Assert.True(Shows("Button", b), b);

        Assert.True(Sounds.introSoundSource.volume > 0.4f);
        // The options screen reuses the same rows: 566 sound, 500 music, 434 shadows, 368 main
        // menu. Turning sound off fades the intro sound source to near silence within 2.1 s.
        Run("click 512 566", "wait 2.1");
        Assert.False(Store.sound_on);
        Assert.True(Shows("Button", "en_sound_off_"));
        Assert.True(Sounds.introSoundSource.volume < 0.01f);

        var theme = Sounds.introThemeSource;
        Run("click 512 500", "wait 1");
        Assert.False(Store.music_on);
        Assert.True(Shows("Button", "en_music_off_"));
        Assert.True(theme.isPlaying && theme.volume < 0.4f);
        Run("wait 2.1");
        Assert.False(theme.isPlaying);
        // Turning the music off fades the theme and stops it, but its time stays above zero.
        // Turning it back on resumes from a later time instead of restarting.
        float at = theme.time;
        Assert.True(at > 0);
        Run("click 512 500", "wait 0.5");
        Assert.True(Store.music_on);
        Assert.True(theme.isPlaying && theme.time > at);
        Run("wait 2");
        Assert.True(theme.volume > 0.7f);

        Run("click 512 434", "wait 0.1");
        Assert.False(Store.shadows_on);
        Assert.True(Shows("Button", "en_shadows_off_"));

        Run("click 512 368", "wait 2.5");
        Assert.Equal(MenuItems.main, Menu);
        Assert.True(Shows("Button", "en_start_"));
        Assert.False(Shows("Button", "en_sound_"));
    }

    [Fact]
    public void FlagSwitchesEveryButtonToItsLanguage()
    {
        Start();
        // The flags sit at the bottom right: 992, 748 selects Deutsch and 928, 748 selects
        // English.
        Run("wait 0.5", "click 992 748", "wait 0.1");
        Assert.Equal("Deutsch", Find<localization_reader>("Settings").GetCurrentLanguageName());
        foreach (string b in new[] { "de_start_", "de_settings_", "de_credits_", "de_flag_", "en_flag_normal" })
            Assert.True(Shows("Button", b), b);
        // Once Deutsch is chosen, no English button remains except the English flag.
        Assert.DoesNotContain(GUI.Calls, c => c.Text.StartsWith("en_") && !c.Text.StartsWith("en_flag"));
        Run("click 512 500", "wait 2.5");
        foreach (string b in new[] { "de_sound_on_", "de_music_on_", "de_shadows_on_", "de_main_menu_" })
            Assert.True(Shows("Button", b), b);
        Run("click 928 748", "wait 0.1");
        Assert.True(Shows("Button", "en_sound_on_"));
    }

    [Fact]
    public void CreditsScrollAndFadeBack()
    {
        Start();
        Run("wait 0.5", "click 512 434", "wait 1");
        // A fade box wider than the screen is drawn one second into the transition, at an alpha
        // between 0.3 and 0.6.
        var fade = GUI.Calls.Single(c => c.Kind == "Box" && c.Rect.width > Screen.width);
        Assert.InRange(fade.Alpha, 0.3f, 0.6f);
        float y = Credits().y;
        Run("wait 1.5");
        Assert.Equal(MenuItems.credits, Menu);
        // The credits scroll up 150 pixels in 1.5 s, which is 100 pixels per second. Left alone
        // for 17 s they pass y = -900 and then return to the main menu by themselves.
        Assert.Equal(y - 150, Credits().y, 1f);
        Run("click 512 300", "wait 0.5");
        // A click removes the credits label at once, and the main menu comes back within 3 s.
        Assert.Null(GUI.Calls.FirstOrDefault(c => c.Text == "credits"));
        Assert.True(WaitFor(() => (MenuItems)Menu == MenuItems.main, 3));
        Run("wait 0.1");
        Assert.True(Shows("Button", "en_start_"));

        Run("click 512 434", "wait 17");
        Assert.Equal(MenuItems.credits, Menu);
        Assert.True(Credits().y < -900);
        Assert.True(WaitFor(() => (MenuItems)Menu == MenuItems.main, 4));
    }

    static Rect Credits() => GUI.Calls.Single(c => c.Kind == "Label" && c.Text == "credits").Rect;

    [Fact]
    public void StartFadesOutAndLoadsLevel1()
    {
        Start();
        Run("wait 0.5", "click 512 566", "wait 1.5");
        // Level 0 is still loaded at 1.5 s while the white box fades in above half alpha, and
        // level 1 loads within 1.5 s more.
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains(GUI.Calls, c => c.Kind == "Box" && c.Text == "white" && c.Alpha > 0.5f);
        Assert.True(WaitFor(() => Application.loadedLevel == 1, 1.5f));
        Assert.Null(GameObject.Find("IntroScene"));
        var s = Sounds;
        // The intro theme keeps playing into level 1 and stops within 3.1 s. play_credits_theme is
        // set by then.
        Assert.True(s.introThemeSource.isPlaying);
        Run("wait 3.1");
        Assert.False(s.introThemeSource.isPlaying);
        Assert.False(s.introSoundSource.isPlaying);
        Assert.True(Store.play_credits_theme);
    }
}
