/*
 * Tests localisation: labels that render a key with arguments, language toggles that switch and
 * save the locale, loading a locale again under each merge mode, random variants, escape decoding,
 * removing a locale, and comparers that sort locale files. Build creates the object inactive, adds
 * the needed component and then T, sets the fields and activates the object, so Awake sees both
 * the fields and the component. Variants collects the distinct results of many lookups in the xx
 * locale, sorted and comma-joined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaNor.Platypus.Localisation;
using JalvaNor.Raccoon.Apps.Instructions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubLocalisationTests
{
    /// <summary> A component built as a scene holds it: its fields set before Awake, next to the component it needs. </summary>
    static T Build<T>(Type needs, string field, object value, params string[] args) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Components added to an inactive object do not run Awake until SetActive(true), which
        // leaves room to set the fields first.
        go.SetActive(false);
        go.AddComponent(needs);
        var component = go.AddComponent<T>().Set(field, value);
        if (args.Length > 0) component.Set("_args", args);
        go.SetActive(true);
        return component;
    }

    static Text Label(string key)
    {
        return Build<LocalisableText>(typeof(Text), "_key", key).GetComponent<Text>();
    }

    /// <summary> Every variant a key of the "xx" locale gives over many lookups. </summary>
    static string Variants(string key)
    {
        // With three variants picked evenly, the chance that 30 lookups miss one is about 3 ×
        // (2/3)^30 ≈ 1.6e-5.
        return string.Join(",", Enumerable.Range(0, 30).Select(i => LanguageManager.Instance.GetLocalisedString(key, new Locale("xx"))).Distinct().OrderBy(s => s));
    }

    [Fact]
    public void LabelsShowTheTextOfTheirKeyFormattedWithTheirArgsAndAMissingKeyShowsTheKey()
    {
        TestHost.Fresh();

        // The args fill the key's placeholders: "3" gives "Player 3".
        Assert.Equal("Player 3", Build<LocalisableText>(typeof(Text), "_key", "gameOfLife.pName", "3").GetComponent<Text>().text);
        Assert.Equal("Everyone draws 2 cards", Build<LocalisableTMP>(typeof(TextMeshPro), "_key", "uno.game.action.00.plural", "2").GetComponent<TMP_Text>().text);
        Assert.Equal("Yes", Build<LocalisableTMProUGUI>(typeof(TextMeshProUGUI), "_key", "msgYes").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("no.such.key", Label("no.such.key").text);
    }

    [Fact]
    public void SwitchingALanguageToggleOnChangesSavesAndRendersTheLocaleAndTheSavedLocaleIsUsedNextStart()
    {
        TestHost.Fresh();
        var yes = Label("msgYes");
        var en = Build<LocalisationToggle>(typeof(Toggle), "_locale", "en_gb").GetComponent<Toggle>();
        var nl = Build<LocalisationToggle>(typeof(Toggle), "_locale", "nl").GetComponent<Toggle>();
        // en_gb starts on and nl off, so tapping nl switches the locale.
        Assert.True(en.isOn && !nl.isOn);

        TestHost.Tap(nl);

        Assert.Equal("nl", LanguageManager.CurrentLocale.ToString());
        Assert.Equal("Ja", yes.text);
        Assert.True(nl.isOn && !en.isOn);
        var saved = PlayerPrefs.GetString(LanguageManager.PREFS_SAVED_LOCALE, "");
        TestHost.Fresh();
        // The saved locale is copied across a fresh start, so a new label renders the Dutch "Nee".
        PlayerPrefs.SetString(LanguageManager.PREFS_SAVED_LOCALE, saved);
        Assert.Equal("Nee", Label("msgNo").text);
    }

    [Theory]
    [InlineData(Language.MergeEnum.Keep, "a", true)]
    [InlineData(Language.MergeEnum.Override, "b", true)]
    [InlineData(Language.MergeEnum.Merge, "a,b", true)]
    [InlineData(Language.MergeEnum.Clear, "b", false)]
    [InlineData(Language.MergeEnum.NONE, "a", true)]
    public void LoadingALocaleAgainMergesItsKeysByTheMergeMode(Language.MergeEnum mode, string shared, bool oldKeyKept)
    {
        TestHost.Fresh();
        LanguageManager.Instance.LoadLanguage("{\"locale\":\"xx\",\"localisation\":{\"k\":\"a\",\"old\":\"o\"}}", mode);

        // The upper-case XX is loaded into the same xx locale: Keep keeps a, Override takes b,
        // Merge keeps both, Clear also drops old, NONE logs an error, and new is added in every
        // mode.
        LanguageManager.Instance.LoadLanguage("{\"locale\":\"XX\",\"localisation\":{\"k\":\"b\",\"new\":\"n\"}}", mode);

        Assert.Equal(shared, Variants("k"));
        Assert.Equal(oldKeyKept, LanguageManager.Instance.HasLocalisedString("old", new Locale("xx")));
        Assert.Equal("n", Variants("new"));
        Assert.Equal(mode == Language.MergeEnum.NONE, Debug.Logged.Any(l => l.StartsWith("Error: Invalid merge enum")));
    }

    [Fact]
    public void ALocaleGivesRandomVariantsDecodesEscapePairsAndIsGoneOnceRemoved()
    {
        TestHost.Fresh();
        // The verbatim string holds JSON escapes for newline, quote, tab and backslash, which must
        // come back decoded.
        LanguageManager.Instance.LoadLanguage(@"{""locale"":""xx"",""localisation"":{""v"":[""p"",""q"",""r""],""e"":""a\nb \""c\""\t\\d""}}", Language.MergeEnum.Keep);

        Assert.Equal("p,q,r", Variants("v"));
        // A key whose variant list is empty returns the key itself.
        Assert.Equal("z", Language.Parse(@"{""locale"":""xx"",""localisation"":{""z"":[]}}").GetLocalisedString("z"));
        Assert.Equal("a\nb \"c\"\t\\d", Variants("e"));

        LanguageManager.Instance.RemoveLanguage("xx");
        // Once xx is removed, the lookup falls back to the key and xx is no longer listed.
        Assert.Equal("v", Variants("v"));
        Assert.DoesNotContain(new Locale("xx"), LanguageManager.Locales);
    }

    [Theory]
    [InlineData(typeof(LocaleTextAssetAlphabeticalSort), true, "DCAB")]
    [InlineData(typeof(LocaleTextAssetKeyCountSort), true, "DACB")]
    [InlineData(typeof(LocaleTextAssetLanguageSort), true, "DCBA")]
    [InlineData(typeof(LocaleTextAssetVersionSort), false, "BADC")]
    public void LocaleFileComparersOrderTheFiles(Type comparer, bool ascending, string order)
    {
        var files = new List<TextAsset>
        {
            new TextAsset(@"{""locale"":""nl"",""version"":""1.2"",""metadata"":{""editor_display_name"":""Nederlands""},""localisation"":{""a"":""1""}}") {name = "A"},
            new TextAsset(@"{""locale"":""en_gb"",""version"":""1.10"",""localisation"":{""a"":""1"",""b"":""2"",""c"":""3""}}") {name = "Zulu"},
            new TextAsset(@"{""locale"":""de"",""metadata"":{""editor_display_name"":""Deutsch""},""localisation"":{""a"":""1"",""b"":""2""}}") {name = "C"},
            new TextAsset(@"{""version"":""0.1""}") {name = "D"}
        };

        // Each comparer is built with a constructor that takes the ascending flag.
        files.Sort((IComparer<TextAsset>) Activator.CreateInstance(comparer, new object[] {ascending}));

        // Key counts 0, 1, 2 and 3 give DACB; locales "", de, en_gb and nl give DCBA; versions
        // 1.10, 1.2, 0.1 and none, descending, give BADC. The name Zulu keeps name order (ACDB)
        // apart from every expected order.
        Assert.Equal(order, string.Concat(files.Select(f => f.name == "Zulu" ? "B" : f.name)));
    }
}
