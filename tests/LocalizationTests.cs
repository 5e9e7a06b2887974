// localization_reader: languages in the file's order, icons in any case, and a language without a flag.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalizationTests : Play
{
    static string Language(string name, bool flag = true) =>
        $"<language name=\"{name}\">" +
        (flag ? $"<flag normal=\"{name}/flag_n\" hover=\"{name}/flag_h\" active=\"{name}/flag_a\"/>" : "") +
        $"<icon name=\"Start_NORMAL\" path=\"{name}/start\"/><bubble path=\"{name}/b1\"/><bubble path=\"{name}/b2\"/>" +
        $"<cube active=\"{name}/c_a\" inactive=\"{name}/c_i\" hover=\"{name}/c_h\"/></language>";

    static localization_reader Reader(params string[] languages)
    {
        var reader = Add<localization_reader>(Obj("Settings"));
        // The language elements are joined in the order given, so the order of the arguments is
        // the order of the file the reader parses. The reader is returned only after one frame,
        // and the assertions expect the file to be loaded by then.
        reader.LanguageFile = new TextAsset("<?xml version=\"1.0\"?><localization>" + string.Concat(languages) + "</localization>");
        Frames(1);
        return reader;
    }

    [Fact]
    public void LanguagesInFileOrderAndIconsInAnyCase()
    {
        // Svenska is placed first on purpose, so that neither alphabetical order nor a default of
        // English could pass the order and current-language checks.
        var reader = Reader(Language("Svenska"), Language("English"), Language("Deutsch"));

        Assert.Equal(new object[] { "Svenska", "English", "Deutsch" }, reader.GetLanguageNames().Cast<object>());
        Assert.Equal("Svenska", reader.GetCurrentLanguageName());
        // The file defines "Start_NORMAL", so "START_normal" shows the lookup ignores case.
        // "start_hover" is never defined, so it gives null rather than a fallback.
        Assert.Equal("Svenska/start", reader.GetIcon("START_normal"));
        Assert.Null(reader.GetIcon("start_hover"));

        reader.SetLanguage("Deutsch");
        Assert.Equal("Deutsch/start", reader.GetIcon("start_normal"));
        Assert.Equal(new object[] { "Deutsch/b1", "Deutsch/b2" }, reader.GetBubbles().Cast<object>());
        // After SetLanguage, the bubbles and cube 0 come from Deutsch. The flags table is keyed by
        // language name and still holds English's entry, so flags are not limited to the current
        // language.
        Assert.Equal("Deutsch/c_h", ((Hashtable)reader.GetCube(0))["hover"]);
        Assert.Equal("English/flag_h", ((Hashtable)reader.GetFlags()["English"])["hover"]);
    }

    [Fact]
    public void LanguageWithoutAFlagEndsTheLoading()
    {
        // Its missing flag throws in Awake: the languages before it stay, it and those after are lost.
        var reader = Reader(Language("English"), Language("Deutsch", flag: false), Language("Svenska"));

        // Deutsch is built with flag: false. English is the only language left, both in the names
        // and in the flag keys, and Svenska, which comes after the failure, is gone too.
        Assert.Equal(new object[] { "English" }, reader.GetLanguageNames().Cast<object>());
        Assert.Equal(new object[] { "English" }, reader.GetFlags().Keys.Cast<object>());
        Assert.Equal("English/start", reader.GetIcon("start_normal"));
    }
}
