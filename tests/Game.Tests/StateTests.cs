using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Counts the OnMetaStateChange messages its object hears.</summary>
public class MetaStateRecorder : MonoBehaviour
{
	public int Heard;
	void OnMetaStateChange() { Heard++; }
}

public class StateTests : GameTest
{
	[Fact]
	public void EachProfileSavesAndLoadsItsOwnStateAndResetsDependents()
	{
		DeclareState();
		InventoryTab tab = null;
		MetaStateRecorder heard = null;
		Player.Load(() =>
		{
			tab = new GameObject("InventoryTab").AddComponent<InventoryTab>();
			tab.m_tabParent = new GameObject("TabParent").transform;
			tab.m_labelSprite = new GameObject("Label").AddComponent<Sprite>();
			tab.m_inventoryLabelUV = MakeFrame("inventory", 64, 32);
			tab.m_closeLabelUV = MakeFrame("close", 64, 32);
			MetaState book = new GameObject("BookIcon").AddComponent<MetaState>();
			book.m_stateVars = new[] { "maus_1_hasBook" };
			heard = book.gameObject.AddComponent<MetaStateRecorder>();
		});
		Player.Step();

		UserProfile ann = ProfileManager.CreateProfile("Ann");
		ProfileManager.SetCurrentProfile(ann);
		StateManager.Set("maus_1_hasBook", true);
		StateManager.Set("science_01_ladderPos", 2);
		StateManager.Set("profile_currentLocation", "maus_3");
		// One message comes at start-up and one for the book. The ladder and location are not
		// watched.
		Assert.Equal(2, heard.Heard);
		ann.Save();
		// The first profile made gets folder 0.
		Assert.Contains("bool maus_1_hasBook true", File.ReadAllLines(ProfileManager.ProfilesPath + "0/vars.txt"));

		InventoryTab.ForceUpInventory();
		Player.Run(1);
		// Forcing the tab up puts its parent at 0. A profile switch drops it back to -100.
		Assert.Equal(0f, tab.m_tabParent.position.y, 3);

		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Bob"));
		Assert.False(StateManager.GetBool("maus_1_hasBook"));
		Assert.Equal(0, StateManager.GetInt("science_01_ladderPos"));
		// A new profile gets each declared default, "" for this string.
		Assert.Equal("", StateManager.GetString("profile_currentLocation"));
		// Bob's book is false, a change from Ann's true, so one more message.
		Assert.Equal(3, heard.Heard);
		Assert.Equal(-100f, tab.m_tabParent.position.y, 3);

		ProfileManager.SetCurrentProfile(ProfileManager.Profiles.Single(p => p.Name == "Ann"));
		Assert.True(StateManager.GetBool("maus_1_hasBook"));
		Assert.Equal(2, StateManager.GetInt("science_01_ladderPos"));
		Assert.Equal("maus_3", StateManager.GetString("profile_currentLocation"));
		Assert.Equal(4, heard.Heard);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ChallengeGraphHintsTheNextOpenChallengeAndCompletesFromState()
	{
		DeclareState();
		ChallengeGraph.Initialize(Shipped("ChallengeGraph.txt"));
		Assert.Equal("mend_journal", ChallengeGraph.Root.Name);
		Assert.Equal("mend_journal", ChallengeGraph.GetChallenge("maus_3").Name);
		Assert.Null(ChallengeGraph.GetChallengeForLocation("maus_3", true));

		StateManager.Set("maus_1_hasBook", true);
		Assert.True(ChallengeGraph.Root.Complete);
		// With the root complete, the hint for maus_3 moves on to lift_plate.
		Assert.Equal("lift_plate", ChallengeGraph.GetChallenge("maus_3").Name);
		Assert.Null(ChallengeGraph.GetChallengeForLocation("maus_1", false));

		ChallengeNode orbs = ChallengeGraph.GetAllChallengesForLocation("art_07").Single();
		Assert.False(orbs.PrerequisitesComplete());
		StateManager.Set("art_07_has_green_orb", true);
		// One orb is not enough while the prerequisites are open.
		Assert.False(orbs.Complete);
		Assert.Equal("lift_plate", ChallengeGraph.GetChallenge("art_07").Name);

		orbs.ForceComplete();
		Assert.True(orbs.Complete);
		// ForceComplete writes the state it depends on, here the golden orb.
		Assert.True(StateManager.GetBool("art_07_has_golden_orb"));
		Assert.Equal("lift_plate", ChallengeGraph.GetChallenge("art_07").Name);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void UndeclaredNamesMissingFilesAndCorruptProfilesAreRefused()
	{
		// no data file: nothing declared, the graph is empty
		StateManager.LoadStateVariables(null);
		ChallengeGraph.Initialize(null);
		// A null file declares nothing, so state counts as not loaded and the graph has no root.
		Assert.False(StateManager.Loaded);
		Assert.Null(ChallengeGraph.Root);
		Assert.Null(ChallengeGraph.GetChallenge("maus_1"));

		DeclareState("int custom_count 4");
		Assert.True(StateManager.Loaded);
		Assert.Equal(4, StateManager.GetInt("custom_count"));
		StateManager.Set("no_such_var", true);
		// A value of the wrong type for a declared name is ignored, and the int keeps 4.
		StateManager.Set("custom_count", true);
		Assert.False(StateManager.Contains("no_such_var"));
		Assert.False(StateManager.GetBool("no_such_var"));
		Assert.Equal(4, StateManager.GetInt("custom_count"));
		Assert.Contains(Player.Log, l => l.Contains("\"no_such_var\" is not a declared bool"));

		// a listener hears each change once, and nothing when the value stays the same
		MetaStateRecorder heard = null;
		Player.Load(() =>
		{
			MetaState m = new GameObject("M").AddComponent<MetaState>();
			m.m_stateVars = new[] { "war_02_solved" };
			heard = m.gameObject.AddComponent<MetaStateRecorder>();
		});
		Player.Step();
		StateManager.Set("war_02_solved", true);
		StateManager.Set("war_02_solved", true);
		// The first of the two counted messages is the one at start-up.
		Assert.Equal(2, heard.Heard);

		// a profile folder without id.txt is dropped and deleted
		ProfileManager.CreateProfile("Ann");
		Directory.CreateDirectory(ProfileManager.ProfilesPath + "5");
		File.WriteAllText(ProfileManager.ProfilesPath + "5/vars.txt", "");
		ProfileManager.RefreshProfiles();
		Assert.Equal(new[] { "Ann" }, ProfileManager.Profiles.Select(p => p.Name));
		// A folder without id.txt is deleted from disk, not just skipped.
		Assert.False(Directory.Exists(ProfileManager.ProfilesPath + "5"));
	}
}
