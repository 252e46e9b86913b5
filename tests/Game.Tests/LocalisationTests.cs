/*
 * Tests LocalText. It pairs each line of a keys file with the same line of a language dictionary
 * under Application.dataPath/TextAssets, interpreting escapes on both sides. The constructor
 * points dataPath at a test folder and writes a "Local" dictionary there. Tests create LocalText
 * in a chosen LocalizationMode, look keys up, rewrite dictionaries and reload. They read the
 * player log for errors and click through LocalTextTester's screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalisationTests : GameTest
{
	/// <summary>
	/// Paired by line with the Local dictionary: greeting to Hello, popup_hi to Hi there, sub_1 to
	/// Mind the step, Shell to Seashell, Lamp to Oil lamp, and the escaped two\nlines to Tab\there.
	/// </summary>
	const string Keys = "greeting\npopup_hi\nsub_1\nShell\nLamp\ntwo\\nlines";

	public LocalisationTests()
	{
		Application.dataPath = Path.Combine(DataPath, "Assets");
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "TextAssets"));
		// The tests below expect this Local dictionary to serve English and to be the fallback for
		// a language without a dictionary of its own.
		Dictionary("Local", "Hello", "Hi there", "Mind the step", "Seashell", "Oil lamp", "Tab\\there");
	}


	[Fact]
	public void TesterScreenListsAndShowsPopupsSubtitlesAndObjectLabelsInTheSystemLanguage()
	{
		LocalTextTester tester = null;
		HiddenObjectLabel label = null;
		Player.Load(() =>
		{
			Text(LocalizationMode.Development);
			Object.Instantiate(Player.Prefab(() => new GameObject(" Summary Display", typeof(MeshCollider))));
			MakePopup<PopupMessageDisplay>();
			MakeSubtitles();
			label = new GameObject("Label").AddComponent<HiddenObjectLabel>();
			new GameObject("Text", typeof(TextMesh)).transform.parent = label.transform;

			tester = new GameObject("Tester").AddComponent<LocalTextTester>();
			PopupMessage popup = ScriptableObject.CreateInstance<PopupMessage>();
			popup.key = "popup_hi";
			tester.m_popups = new[] { popup };
			SubtitledAudio voice = ScriptableObject.CreateInstance<SubtitledAudio>();
			voice.lines = new[] { new SubtitleLine { text = "sub_1", startTime = 0f, endTime = 3f } };
			tester.m_subtitles = new[] { voice };
			// Shell is listed twice, and the tester is expected to show it once, labelled with a
			// count of two.
			tester.m_hoKeys = new[] { new HOSceneKeys { keys = new[] { "Shell", "Lamp", "Shell" } } };
			tester.m_hoLabel = label;
		});
		Player.Step(2);
		// Entries in the tester's list appear in square brackets; clicking one shows its text.
		Assert.Contains("[Hi there]", Player.Screen);
		Player.Click("Hi there");
		Player.Step(2);
		Assert.Contains("Hi there", Player.Screen);

		Player.Click("Subtitles");
		Player.Click("Mind the step");
		Player.Step(3);
		Assert.Contains("Mind the step", Player.Screen);

		Player.Click("Objects");
		Player.Step(2);
		Assert.Equal(new[] { "[Seashell]", "[Oil lamp]" }, Player.Screen.FindAll(s => s == "[Seashell]" || s == "[Oil lamp]").ToArray());
		Player.Click("Seashell");
		Player.Step(2);
		Assert.Equal("Seashell (2)", label.GetComponentInChildren<TextMesh>().text);
		Player.Click("Next");
		Player.Step(2);
		Assert.Equal("Oil lamp", label.GetComponentInChildren<TextMesh>().text);

		// The filter narrows the list; Reload reads the changed dictionary.
		Player.Type("Sea");
		Player.Step(2);
		Assert.DoesNotContain("[Oil lamp]", Player.Screen);
		Dictionary("Local", "Hello", "Hi there", "Mind the step", "Sea shell", "Oil lamp", "");
		Player.Click("Reload");
		Player.Step(2);
		Assert.Contains("[Sea shell]", Player.Screen);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void KeysGiveTheirValuesWithEscapesAndMissingKeysShowAsSuch()
	{
		LocalText text = Text(LocalizationMode.On);
		Assert.Equal("Hello", LocalText.Get("greeting"));
		// Both the key's escaped \n and the value's \t are interpreted, so the lookup uses a real
		// newline.
		Assert.Equal("Tab\there", LocalText.Get("two\nlines"));
		// On mode marks a missing key, while Development mode returns the key itself.
		Assert.Equal("<key not found>", LocalText.Get("nothing"));
		text.m_mode = LocalizationMode.Development;
		Assert.Equal("nothing", LocalText.Get("nothing"));
		Assert.Equal("Hello", LocalText.Get("greeting"));

		// Off: keys come back as they are, and nothing can be reloaded.
		text.m_mode = LocalizationMode.Off;
		// Rewritten while Off, so the reloads below show that Off refuses to reload and On picks
		// up Bonjour.
		Dictionary("Local", "Bonjour");
		Assert.Equal("greeting", LocalText.Get("greeting"));
		LocalText.RequestReload();
		Assert.Contains("Error: Dictionary can't be reloaded because localization is disabled", Player.Log);
		text.m_mode = LocalizationMode.On;
		Assert.Equal("Hello", LocalText.Get("greeting"));
		LocalText.RequestReload();
		Assert.Equal("Bonjour", LocalText.Get("greeting"));
	}

	[Fact]
	public void TheShippedDictionaryHoldsTheKeysTheGameScreensAskFor()
	{
		Application.dataPath = null;
		// With dataPath cleared and On mode, each key used by the game screens and by FakeHO is
		// expected back unchanged from a lookup.
		MakeLocalText(LocalizationMode.On).m_keysFile = Shipped("Local Keys.txt");
		string[] keys = { NodeCompleteBadge.kTextKey, SummaryDisplay.m_continueTextKey, MapHover.m_unexploredName, SpotPuzzle.kTextKey, AmazonStoreKit.kReceiptError };
		foreach (string key in keys.Concat(FakeHO.kNameKeys))
			Assert.Equal(key, LocalText.Get(key));
	}

	[Theory]
	[InlineData(SystemLanguage.French, "Salut", false)]
	[InlineData(SystemLanguage.German, "Hello", true)]
	[InlineData(SystemLanguage.English, "Hello", false)]
	public void TheSystemLanguageChoosesTheDictionaryAndEnglishIsTheFallback(SystemLanguage language, string greeting, bool fellBack)
	{
		// Only a French dictionary is added. German therefore falls back to Local and logs the
		// fallback; English reads Local with no fallback message.
		Dictionary("FR", "Salut");
		Application.systemLanguage = language;
		Text(LocalizationMode.On);
		Assert.Equal(greeting, LocalText.Get("greeting"));
		Assert.Equal(fellBack, Player.Log.Contains("Error: Attempting fallback to English dictionary..."));
	}

	[Fact]
	public void WithoutAnyDictionaryEveryKeyIsMissing()
	{
		// Removing the Local dictionary leaves nothing to fall back to.
		File.Delete(Path.Combine(Application.dataPath, "TextAssets", "Local Dictionary.txt"));
		Text(LocalizationMode.On);
		Assert.Equal("<key not found>", LocalText.Get("greeting"));
		Assert.Contains(Player.Log, l => l.StartsWith("Error: Fallback failed:"));
	}

	[Theory]
	[InlineData("a\\qb", "a?b")]
	[InlineData("end\\", "end")]
	[InlineData("\\\\ \\' \\\" \\t \\n", "\\ ' \" \t \n")]
	public void EscapesAreInterpreted(string raw, string interpreted)
	{
		// An unknown escape such as \q becomes '?', a lone trailing backslash is dropped, and the
		// known escapes become their characters.
		Assert.Equal(interpreted, raw.InterpretEscapeStrings());
	}

	static LocalText Text(LocalizationMode mode)
	{
		LocalText text = MakeLocalText(mode);
		// Keys come from the constant above rather than from the shipped keys file.
		text.m_keysFile = new TextAsset("Local Keys", Keys);
		return text;
	}

	static void Dictionary(string language, params string[] values)
	{
		// One value per line, so line n of the file pairs with key n.
		File.WriteAllLines(Path.Combine(Application.dataPath, "TextAssets", language + " Dictionary.txt"), values);
	}
}
