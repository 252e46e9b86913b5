using System;
using System.IO;
using System.Linq;
using JavaClasses;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	// ---- platform services ----

	[Fact]
	public void MenuAdsAnalyticsMailSupportRatingTeaserAndExitToTitleReachThePlatform()
	{
		// The shipped support URL is what both the support web view and ShowSupport must open.
		Settings.Ship<BFGLibSettings>("BFGLibSettings", "m_supportUrl", "http://support.test/");
		Title(() => new GameObject("Rating Teaser", typeof(MeshRenderer)).AddComponent<RatingTeaser>().m_skin = ScriptableObject.CreateInstance<GUISkin>());
		// Building the title alone records these three adapter calls, so later checks use Skip(3).
		Assert.Equal(new[] { "setCallbackNames( SystemGUI, ShowRatingTeaser)", "flurryEvent(Opened Main Menu)", "showAds()" }, BFGLibAdapter.Calls);

		Click(SystemGUI.kOptionsKey);
		Click(SystemGUI.kSupportKey);
		Click(SystemGUI.kOkKey);
		Assert.Equal(new[] { "showWebView(Support, http://support.test/)" }, EtceteraAndroid.Calls);
		// Skip(3) leaves the two calls made around the support view: ads are hidden while it is
		// open and shown again after OK, which makes five calls in all.
		Assert.Equal(new[] { "hideAds()", "showAds()" }, BFGLibAdapter.Calls.Skip(3));

		BFGLib.RatingOpportunity();
		// One second of frames lets the rating teaser show its Rate button in place of Play.
		Player.Run(1);
		Assert.Contains("[Rate]", Player.Screen);
		Assert.DoesNotContain("[" + SystemGUI.kPlayButtonKey + "]", Player.Screen);
		Click("Rate");
		Assert.DoesNotContain("[Rate]", Player.Screen);
		Assert.Contains("[" + SystemGUI.kPlayButtonKey + "]", Player.Screen);
		// Skip(5) starts at the rating call; after Rate, the main menu event and showAds come
		// again before the rating request, which makes ten calls in all.
		Assert.Equal(new[] { "ratingOpportunity()", "hideAds()", "flurryEvent(Opened Main Menu)", "showAds()", "rateGameImmediately()" }, BFGLibAdapter.Calls.Skip(5));

		BFGLib.SendNewsletterRequest();
		BFGLib.SendFeedback();
		BFGLib.SendFriendTell();
		BFGLib.ShowMoreGames();
		BFGLib.ShowSupport();
		// Exactly three of these five calls show an alert with an empty title, an empty message
		// and an OK button, and ShowSupport must be the last binding call, opening the shipped
		// URL.
		Assert.Equal(3, EtceteraBinding.Calls.Count(c => c == "showAlertWithTitleMessageAndButton(, , OK)"));
		Assert.Equal("showWebPage(http://support.test/)", EtceteraBinding.Calls.Last());
		// Skip(10) leaves only the two events logged here, one for more games and one for support.
		Assert.Equal(new[] { "flurryEvent(Free Games)", "flurryEvent(Support)" }, BFGLibAdapter.Calls.Skip(10));

		// ExitToTitle is called the way the platform callback would call it, and a second of
		// frames lets the Title level load.
		BFGLibAdapter.ExitToTitle(" SystemGUI");
		Player.Run(1);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	/// <summary>
	/// The two cases are no library with ads allowed, and the library with ads disabled. showAds
	/// must be absent in both, while the menu event, the teaser particles and the Support button
	/// follow the library flag.
	/// </summary>
	[Theory]
	[InlineData(false, false)]
	[InlineData(true, true)]
	public void WithoutTheLibraryOrWithAdsDisabledTheMenuShowsNoAds(bool library, bool adsDisabled)
	{
		Settings.Ship<BFGLibSettings>("BFGLibSettings", "m_enableBFGLib", library, "m_disableAds", adsDisabled);
		TeaserParticlePosition particles = null;
		Title(() => particles = new GameObject("Teaser Particles", typeof(MeshRenderer)).AddComponent<TeaserParticlePosition>());
		Assert.DoesNotContain("showAds()", BFGLibAdapter.Calls);
		Assert.Equal(library, BFGLibAdapter.Calls.Contains("flurryEvent(Opened Main Menu)"));
		// The cast uses Unity's object truth test, which is false for a destroyed component.
		Assert.Equal(library, (bool)particles);
		Click(SystemGUI.kOptionsKey);
		Assert.Equal(library, Player.Screen.Contains("[" + SystemGUI.kSupportKey + "]"));
	}

	// ---- sideloading ----

	[Fact]
	public void DownloadScreenFetchesTheBundlesRetriesAfterAnErrorAndNodeUsesTheGameInitPrefabs()
	{
		string server = SideloadingTitle();
		Assert.Contains("[" + Sideloader.kInitialButton + "]", Player.Screen);
		Assert.DoesNotContain("[" + SystemGUI.kPlayButtonKey + "]", Player.Screen);

		Player.Click(Sideloader.kInitialButton);
		// Two frames are enough for the downloading text to appear before the failure.
		Player.Step(2);
		Assert.Contains(Sideloader.kDownloadingBody, Player.Screen);
		Assert.True(Player.RunUntil(() => Player.Screen.Contains("[" + Sideloader.kErrorButton + "]"), 2));
		Assert.Contains("Error: Couldn't connect to server", Player.Log);

		// Pointing WWW at the folder lets the retry succeed.
		WWW.ServerFolder = server;
		Player.Click(Sideloader.kErrorButton);
		// The screen must show 25 percent, formatted with the current culture's P0 pattern, before
		// Play appears; the two bundles are 100 and 300 bytes, 400 in all.
		Assert.True(Player.RunUntil(() => Player.Screen.Contains(0.25f.ToString("P0")), 2));
		Assert.True(Player.RunUntil(() => Player.Screen.Contains("[" + SystemGUI.kPlayButtonKey + "]"), 2));
		// The scene bundle is cached under the root URL plus its name, at version 0.
		Assert.True(Caching.IsVersionCached("http://bundles.test/scene1.unity3d", 0));

		Player.Run(1);
		Click(SystemGUI.kPlayButtonKey);
		// Play loads the start scene, and the "In-Game GUI" prefab registered for the gameinit
		// bundle is instantiated as a clone.
		Assert.Equal(FirstScene.StartScene, Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("In-Game GUI(Clone)"));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ARetryAfterASceneBundleFailedLoadsTheBundlesThatHadLoadedAgain()
	{
		string server = SideloadingTitle();
		// Without scene1 the gameinit bundle still downloads, but the scene bundle gets a 404, as
		// the log check shows.
		File.Delete(Path.Combine(server, "scene1.unity3d"));
		WWW.ServerFolder = server;
		Player.Click(Sideloader.kInitialButton);
		Assert.True(Player.RunUntil(() => Player.Screen.Contains("[" + Sideloader.kErrorButton + "]"), 2));
		Assert.Contains("Error: 404 Not Found", Player.Log);

		// Restoring the file lets the retry reach Play even though gameinit had already loaded on
		// the failed attempt.
		File.WriteAllBytes(Path.Combine(server, "scene1.unity3d"), new byte[300]);
		Player.Click(Sideloader.kErrorButton);
		Assert.True(Player.RunUntil(() => Player.Screen.Contains("[" + SystemGUI.kPlayButtonKey + "]"), 2));
	}

	/// <summary>The title of a build that sideloads gameinit and scene1 from a server folder with both files, not yet reachable.</summary>
	string SideloadingTitle()
	{
		string server = Path.Combine(DataPath, "server");
		Directory.CreateDirectory(server);
		File.WriteAllBytes(Path.Combine(server, "gameinit.unity3d"), new byte[100]);
		File.WriteAllBytes(Path.Combine(server, "scene1.unity3d"), new byte[300]);
		// A null server folder keeps the bundles unreachable until a test sets it.
		WWW.ServerFolder = null;
		Settings.Ship<SideloadSettings>("SideloadSettings", "m_enableSideloading", true, "m_rootURL", "http://bundles.test/",
			"m_gameInitBundleName", "gameinit.unity3d", "m_gameInitPrefabNames", new[] { "In-Game GUI" }, "m_sceneBundleNames", new[] { "scene1.unity3d" });
		Title(null);
		// This runs after the title is built and gives the gameinit bundle its "In-Game GUI"
		// prefab from Resources.
		AssetBundle.Register("gameinit.unity3d", "In-Game GUI", Resources.Load("GameInitPrefabs/In-Game GUI"));
		return server;
	}

	/// <summary>The start (FirstScene) with a profile, what the test adds to the title scene, then a second of frames.</summary>
	static void Title(System.Action extra)
	{
		// Creating the profile and naming it in last.txt lets the title start with that profile.
		ProfileManager.CreateProfile("Ann");
		File.WriteAllText(ProfileManager.ProfilesPath + "last.txt", "Ann");
		FirstScene.Build();
		// A null extra builds the bare title.
		if (extra != null)
			Player.Load(extra);
		Player.Run(1);
	}
}
