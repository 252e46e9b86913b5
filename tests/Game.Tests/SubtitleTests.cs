using UnityEngine;
using Xunit;

public class SubtitleTests : BookSceneTest
{
	Subtitles m_subtitles;
	SpriteAnimation m_jacob;

	void Scene(System.Action more)
	{
		DeclareState();
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			MakeLocalText(LocalizationMode.Development);
			m_subtitles = MakeSubtitles(new SubtitleCharacter { characterName = "Jacob", subtitleColour = Color.red, isJacob = true });
			m_jacob = new GameObject("BookJacob", typeof(SpriteAnimation)).GetComponent<SpriteAnimation>();
			m_jacob.m_sequence = Sequence("jacob", 4);
			m_jacob.m_loop = true;
			m_subtitles.m_bookJacob = m_jacob.gameObject;
			if (more != null) more();
		});
		Player.Step();
	}

	[Fact]
	public void VoiceLinesShowInTheirTimesAndEnd()
	{
		Scene(null);
		StateManager.Set("maus_1_hasBook", true);
		SubtitledAudio voice = ScriptableObject.CreateInstance<SubtitledAudio>();
		voice.audioClip = new AudioClip("voice", 2f);
		voice.lines = new[] {
			new SubtitleLine { speaker = "Jacob", startTime = 0f, endTime = 1f, text = "Hello there." },
			new SubtitleLine { speaker = "Empress", startTime = 1.5f, endTime = 2.5f, text = "Who speaks?" } };
		Assert.Equal(2.5f, voice.Duration());

		Subtitles.PlaySubtitle(voice);
		Player.Run(0.5f);
		Assert.True(Subtitles.IsPlaying);
		Assert.Equal(new[] { "Hello there." }, Player.Screen);
		Assert.Equal(0.5f, m_subtitles.m_subtitleBacking.renderer.material.color.a);
		Assert.NotNull(m_jacob.GetComponent<Sprite>().GetSpriteUV());

		Player.Run(0.7f);
		Assert.Equal(0f, m_subtitles.m_subtitleBacking.renderer.material.color.a);
		Assert.Null(m_jacob.GetComponent<Sprite>().GetSpriteUV());
		Player.Run(0.5f);
		Assert.Equal(new[] { "Who speaks?" }, Player.Screen);

		Player.Run(1f);
		Assert.False(Subtitles.IsPlaying);
		Assert.Equal(0f, m_subtitles.m_subtitleBacking.renderer.material.color.a);

		// A halt ends a line at once.
		Subtitles.PlaySubtitle(voice);
		Player.Run(0.5f);
		Subtitles.HaltSubtitle();
		Player.Step();
		Assert.Empty(Player.Screen);
		Assert.False(Subtitles.IsPlaying);
		Assert.False(GameObject.Find("AudioManager").GetComponents<AudioSource>()[2].isPlaying);
	}

	[Fact]
	public void PopupShowsUntilATapAfterItsOpeningDelay()
	{
		PopupMessageDisplay display = null;
		Scene(() => display = MakePopup<PopupMessageDisplay>());
		PopupMessage message = ScriptableObject.CreateInstance<PopupMessage>();
		message.key = "The gate is locked.";
		message.image = new Texture2D(32, 32);
		PopupMessageDisplay.ShowMessage(message);
		Player.Step();
		Assert.Contains("The gate is locked.", Player.Screen);
		Assert.Equal(0, display.gameObject.layer);
		Assert.Same(message.image, display.text.Image);

		// A second message while one shows is dropped; a tap in the opening delay does not dismiss.
		PopupMessage other = ScriptableObject.CreateInstance<PopupMessage>();
		other.key = "Other";
		PopupMessageDisplay.ShowMessage(other);
		Tap(Vector3.zero);
		Assert.Equal(new[] { "The gate is locked." }, Player.Screen);

		Player.Run(0.4f);
		Tap(Vector3.zero);
		Player.Step();
		Assert.Empty(Player.Screen);
		Assert.Equal(2, display.gameObject.layer);
		Assert.False(display.m_emitters[0].emit);
	}

	[Fact]
	public void SummaryShowsItsTextWithAContinuePromptUntilATap()
	{
		SummaryDisplay display = null;
		Scene(() => display = MakePopup<SummaryDisplay>());
		PopupMessage message = ScriptableObject.CreateInstance<PopupMessage>();
		message.key = "You found\\nthe blossom.";
		PopupMessageDisplay.ShowMessage(message);
		Player.Step();
		Assert.Equal(new[] { "You found\nthe blossom." }, Player.Screen);

		Player.Run(0.4f);
		Assert.Equal(new[] { "You found\nthe blossom.", SummaryDisplay.m_continueTextKey }, Player.Screen);
		Tap(Vector3.zero);
		Player.Step();
		Assert.Empty(Player.Screen);
	}
}
