/*
 * Exercises the localization layer through Unity labels and through the Arabic shaping helper.
 * Localization.Instance is shared by every test in the "game" collection, so the constructor and
 * Dispose both reset it to English; otherwise a language switched by one test would carry into the
 * next. Label builds a label whose id is in place before its components wake. Tests then let a few
 * frames run with Seconds before reading text or sprites.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("game")]
public class LocalizationTests : System.IDisposable
{
    public LocalizationTests(GameFixture _fixture)
    {
        Localization.Instance.Language = Localization.LanguageType.English;
    }

    public void Dispose() => Localization.Instance.Language = Localization.LanguageType.English;

    /// <summary>A label whose id is set before it wakes, as a prefab's field would be.</summary>
    private static T Label<T, TLabel>(string _languageId) where T : Behaviour where TLabel : LocalizedBase
    {
        var go = new GameObject("Label");
        // Unity defers Awake on an inactive GameObject until it is activated, so the label only
        // wakes after languageId is assigned two lines below.
        go.SetActive(false);
        T view = go.AddComponent<T>();
        go.AddComponent<TLabel>().languageId = _languageId;
        go.SetActive(true);
        return view;
    }

    [Fact]
    public void LabelsTakeTheirTextOrSpriteAndFollowTheLanguage()
    {
        Text text = Label<Text, LocalizedTextUI>("play_level");
        TextMesh mesh = Label<TextMesh, LocalizedText3D>("ys_ok");
        Image image = Label<Image, LocalizedImage>("ys_title");
        Text unknown = Label<Text, LocalizedTextUI>("no_such_id");
        // Labels are checked only after frames have run, so this wait lets them apply their first
        // text and sprite.
        Seconds(0.04f);
        Assert.Equal("Level", text.text);
        Assert.Equal("OK", mesh.text);
        Assert.Equal("title_english", image.sprite.name);
        // The assertion expects an id with no entry to fall back to showing the id itself.
        Assert.Equal("no_such_id", unknown.text);

        // The hidden label is expected to keep its English text through the switch. It should pick
        // up the new text as soon as it is reactivated, with no frame wait in between.
        mesh.gameObject.SetActive(false);
        Localization.Instance.Language = Localization.LanguageType.Chinese;
        Seconds(0.04f);
        Assert.Equal("关卡", text.text);
        Assert.Equal("OK", mesh.text);
        Assert.Equal("title_chinese", image.sprite.name);
        mesh.gameObject.SetActive(true);
        Assert.Equal("确定", mesh.text);
    }

    [Fact]
    public void DestroyingOneLabelKeepsTheOthersOfItsIdFollowingTheLanguage()
    {
        Text kept = Label<Text, LocalizedTextUI>("play_level");
        Text gone = Label<Text, LocalizedTextUI>("play_level");
        // Destroy takes effect at the end of the frame, so the short wait lets the destruction
        // finish before the language changes.
        Object.Destroy(gone.gameObject);
        Seconds(0.02f);
        // No wait follows, so the assertions expect the surviving label to update at once. The
        // destroyed label keeps the text it had and raises nothing.
        Localization.Instance.Language = Localization.LanguageType.Chinese;
        Assert.Equal("关卡", kept.text);
        Assert.Equal("Level", gone.text);
        Object.Destroy(kept.gameObject);
    }

    [Fact]
    public void ArabicIsShapedForDisplayAndKeptAsSource()
    {
        // In English a source string is expected back unchanged. In Arabic, GetText and
        // LocalizedText return the shaped form, while GetSrcText keeps the unshaped source. An
        // unknown id or Latin text passes through as given.
        Assert.Equal("حسنا", Localization.LocalizedText("حسنا"));
        Localization.Instance.Language = Localization.LanguageType.Arabic;
        Assert.Equal("\uFE8E\uFEE8\uFEB4\uFEA3", Localization.Instance.GetText("ys_ok"));
        Assert.Equal("حسنا", Localization.Instance.GetSrcText("ys_ok"));
        Assert.Equal("no_such_id", Localization.Instance.GetSrcText("no_such_id"));
        Assert.Equal("\uFE8E\uFEE8\uFEB4\uFEA3", Localization.LocalizedText("حسنا"));
        Assert.Equal("ok", Localization.LocalizedText("ok"));
    }

    [Fact]
    public void ArabicFixerShapesLettersLigaturesDigitsAndLines()
    {
        // Each expectation pins Fix's output for one argument combination. Digits stay as given
        // with the shown flags but change with the defaults. A number ends up ahead of the word,
        // and '\n' becomes Environment.NewLine.
        Assert.Equal("\uFEE2\uFEE0\uFEB3", ArabicFixer.Fix("سلم", true, false));
        Assert.Equal("\uFEFB", ArabicFixer.Fix("لا", true, false));
        Assert.Equal("12 \uFEE2\uFEE0\uFEB3", ArabicFixer.Fix("سلم 12", true, false));
        Assert.Equal("\u0661\u0662 \uFEE2\uFEE0\uFEB3", ArabicFixer.Fix("سلم 12"));
        Assert.Equal("\uFEE2\uFEE0\uFEB3" + System.Environment.NewLine + "\uFEFB", ArabicFixer.Fix("سلم\nلا", true, false));
        Assert.Equal("\uFE94\uFEE4\uFEE0\uFEDB", ArabicFixer.Fix("كَلِمَة", false, false));
    }

    [Fact]
    public void LeftToRightSplitKeepsLatinWordsInOrder()
    {
        // With false as the second argument, Latin words stay in reading order and each gets a
        // trailing space. An empty word between two spaces adds its own space, so the doubled gap
        // survives.
        Assert.Equal("hello  \uFEE2\uFEE0\uFEB3", ArabicFixer.Fix("hello سلم", false));
        Assert.Equal("ok bye ", ArabicFixer.Fix("ok bye", false));
        Assert.Equal("ok  bye ", ArabicFixer.Fix("ok  bye", false));
    }
}
