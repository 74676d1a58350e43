/*
 * Switches the language, reloads the table, and checks that a key's text follows the language,
 * that German keeps the English text and the same keys as Russian, and that a LocalizeUILabel
 * writes its key's text into the label on Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizeTests
{
	[Fact]
	public void LoadLocalesFillsTheTableOfTheSetLanguageAndLabelsShowIt()
	{
		Localize.SystemLanguage = SystemLanguage.Russian;
		Localize.LoadLocales();
		string[] russianKeys = Localize.Locales.Keys.OrderBy(k => k).ToArray();
		Assert.Equal("Выход", Localize.Locales["Quit"]);

		Localize.SystemLanguage = SystemLanguage.German;
		Localize.LoadLocales();
		Assert.Equal("Quit", Localize.Locales["Quit"]);
		// Under German, Quit keeps its English text and the key set equals the Russian one.
		Assert.Equal(russianKeys, Localize.Locales.Keys.OrderBy(k => k).ToArray());

		GameObject go = new GameObject("Label");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<LocalizeUILabel>().LocalizeKey = "Cancel";
		go.SendMessage("Start");
		Assert.Equal(Localize.Locales["Cancel"], label.text);
		Object.DestroyImmediate(go);
	}
}
