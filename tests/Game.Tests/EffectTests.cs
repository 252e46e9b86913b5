/*
 * Each test builds a single effect component on bare objects, runs the fake player for some frames
 * or seconds, and checks what the effect drives: sprite material colours, shader floats,
 * transforms, particles, audio or a renderer's visibility. Glow makes the sprite objects whose
 * material colour the flashing effects set. NodeCamera is checked without running frames, because
 * enabling and disabling the camera is enough to change NodeCamera.Current.
 */
using UnityEngine;
using Xunit;

/// <summary>Each effect runs for some frames and is seen to change what it drives.</summary>
public class EffectTests : GameTest
{
	[Fact]
	public void BombGlowFlashesItsSpritesThenFadesThemToBlack()
	{
		Sprite[] glows = { Glow("g1"), Glow("g2") };
		BombGlow bomb = new GameObject("Bomb").AddComponent<BombGlow>();
		bomb.m_sprites = glows;
		bomb.m_expectedPeriod = 1e6f;	// one flash in this test's time
		Player.Step();
		// On the first frame every sprite is at full flash.
		Assert.All(glows, g => Assert.Equal(Color.white, g.renderer.material.color));
		Player.Run(0.12f);
		// 0.12 s into the flash the sprites are part way through the fade.
		Assert.All(glows, g => Assert.InRange(g.renderer.material.color.r, 0.3f, 0.7f));
		Player.Run(0.2f);
		// By 0.32 s the fade has finished at black and, given the long period, no new flash
		// starts.
		Assert.All(glows, g => Assert.Equal(Color.black, g.renderer.material.color));
	}

	[Fact]
	public void LightningFlashesOnlyWhileItsStateVariableIsSet()
	{
		DeclareState("bool storm");
		Sprite[] bolts = { Glow("b1"), Glow("b2"), Glow("b3") };
		// Building inside Load makes the component start as part of a scene load, after the state
		// variables are declared.
		Player.Load(() =>
		{
			Lightning lightning = new GameObject("Lightning").AddComponent<Lightning>();
			lightning.m_sprites = bolts;
			lightning.m_watchVar = "storm";
		});
		Player.Run(0.5f);
		// Half a second with storm unset leaves every bolt dark.
		Assert.All(bolts, b => Assert.Equal(Color.black, b.renderer.material.color));
		StateManager.Set("storm", true);
		Player.Step();
		// The bolt lights on the very next frame after the variable is set.
		Assert.Equal(Color.white, bolts[0].renderer.material.color);
		Player.Run(0.3f);
		// 0.3 s later the flash is over.
		Assert.Equal(Color.black, bolts[0].renderer.material.color);
	}

	[Fact]
	public void ElectroburstAnimatesBothSpritesAndFadesThemOneAfterTheOther()
	{
		Sprite e1 = Glow("e1"), e2 = Glow("e2");
		Electroburst burst = new GameObject("Burst").AddComponent<Electroburst>();
		burst.m_elec1 = e1;
		burst.m_elec2 = e2;
		burst.m_electricAnim = ScriptableObject.CreateInstance<SpriteSequence>();
		burst.m_electricAnim.sprites = new[] { MakeFrame("a", 8, 8), MakeFrame("b", 8, 8), MakeFrame("c", 8, 8) };
		burst.BurstTypeA();
		// After 0.55 s both sprites have reached the sequence's last frame, "c".
		Player.Run(0.55f);
		Assert.Equal("c", e1.GetSpriteUV().name);
		Assert.Equal("c", e2.GetSpriteUV().name);
		// The first sprite is already fading, while the second still holds m_blendMax; this is the
		// "one after the other" in the test's name.
		Assert.InRange(e1.renderer.material.color.r, 0.1f, 0.4f);
		Assert.Equal(burst.m_blendMax, e2.renderer.material.color);
		// 1.5 s more takes both sprites to black.
		Player.Run(1.5f);
		Assert.Equal(Color.black, e1.renderer.material.color);
		Assert.Equal(Color.black, e2.renderer.material.color);
	}

	[Fact]
	public void SineAlphasFollowTheirWaves()
	{
		SineAlpha sine = new GameObject("Glow", typeof(MeshRenderer)).AddComponent<SineAlpha>();
		sine.m_frequency = 0.5f;
		MultiSineAlpha multi = new GameObject("Water", typeof(MeshRenderer)).AddComponent<MultiSineAlpha>();
		multi.m_phaseA = 1f;
		multi.m_phaseB = 2f;
		// At 0.5 s, a quarter of the 2 s period set by frequency 0.5, the alpha is at its peak of
		// 1.
		Player.Run(0.5f);
		Assert.Equal(1f, sine.renderer.material.color.a, 3);
		// At 1.5 s, three quarters of the period, the alpha is at its trough of 0.
		Player.Run(1f);
		Assert.Equal(0f, sine.renderer.material.color.a, 3);
		// The expected blends take each phase as a rate on elapsed time: at t = 1.5, phase 1 gives
		// sin(1.5) and phase 2 gives sin(3), each mapped from [-1, 1] to [0, 1].
		Assert.Equal(Mathf.Sin(1.5f) * 0.5f + 0.5f, multi.renderer.material.GetFloat("_Blend1"), 3);
		Assert.Equal(Mathf.Sin(3f) * 0.5f + 0.5f, multi.renderer.material.GetFloat("_Blend2"), 3);
	}

	[Fact]
	public void ZSpinTurnsAboutZ()
	{
		ZSpin spin = new GameObject("Wheel").AddComponent<ZSpin>();
		spin.m_spinRate = 90f;
		Player.Run(1f);
		// 90 degrees per second for 1 s gives 90 degrees about z, compared to one decimal place.
		Assert.Equal(90f, spin.transform.rotation.eulerAngles.z, 1);
	}

	[Fact]
	public void ButterflyEntersAtTheBoundaryAndFlutters()
	{
		Butterfly fly = new GameObject("Butterfly", typeof(Sprite)).AddComponent<Butterfly>();
		fly.m_animationFrames = new[] { MakeFrame("up", 8, 8), MakeFrame("down", 8, 8) };
		// A zero delay lets the butterfly enter within the two stepped frames.
		fly.m_initialDelayRandomTime = 0f;
		Player.Step(2);
		Vector3 entry = fly.transform.position;
		// The entry point lies on the boundary, either at x = ±440 or at y = ±336.
		Assert.True(Mathf.Abs(entry.x) == 440f || Mathf.Abs(entry.y) == 336f);
		Player.Run(1f);
		Assert.NotEqual(entry, fly.transform.position);
		Assert.NotNull(fly.GetComponent<Sprite>().GetSpriteUV());
		// The butterfly's size is drawn from the range m_minScale to m_maxScale.
		Assert.InRange(fly.transform.localScale.x, fly.m_minScale, fly.m_maxScale);
	}

	[Fact]
	public void SwimmingFishSwimsTheWayItFacesWithItsTint()
	{
		SwimmingFish fish = new GameObject("Fish", typeof(Sprite)).AddComponent<SwimmingFish>();
		fish.transform.localPosition = new Vector3(100, 0, 0);
		fish.m_animationFrames = new[] { MakeFrame("f1", 8, 8), MakeFrame("f2", 8, 8) };
		Player.Run(1f);
		Assert.True(fish.transform.localScale.x > 0);
		// Starting at x = 100, after 1 s the fish is somewhere between 0 and 90.
		Assert.InRange(fish.transform.localPosition.x, 0f, 90f);	// heading left, speeding up
		Assert.NotNull(fish.GetComponent<Sprite>().GetSpriteUV());
		// The fish carries a half-transparent tint with a red channel between 0.3 and 0.5.
		Assert.InRange(fish.renderer.material.color.r, 0.3f, 0.5f);
		Assert.Equal(0.5f, fish.renderer.material.color.a);
	}

	[Fact]
	public void DebrisFallsSpinningAndBreaksIntoDust()
	{
		Debris piece = new GameObject("Debris", typeof(Sprite)).AddComponent<Debris>();
		piece.m_debrisSprites = new[] { MakeFrame("shard", 8, 8) };
		piece.m_sfx = new[] { new AudioClip("crash", 1f) };
		piece.m_dustExplosionPrefab = Player.Prefab(() => new GameObject("Dust", typeof(ParticleEmitter))).GetComponent<ParticleEmitter>();
		Player.Step(2);
		Assert.Equal("shard", piece.GetComponent<Sprite>().GetSpriteUV().name);
		// Within two frames the piece shows its shard and has already dropped below y = -10.
		Assert.True(piece.transform.position.y < -10f);
		Player.Run(0.6f);
		// By 0.6 s the piece is gone, a dust clone sits where it broke, and its crash clip is
		// playing on the audio manager.
		Assert.Null(GameObject.Find("Debris"));
		Assert.InRange(GameObject.Find("Dust(Clone)").transform.position.y, -330f, -100f);
		Assert.Contains(GameObject.Find("AudioManager").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "crash");
	}

	[Fact]
	public void CustomMeshEmitterSpreadsItsParticlesOverTheMesh()
	{
		GameObject go = new GameObject("Sparks", typeof(MeshFilter));
		go.transform.position = new Vector3(100, 0, 0);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		// A 40 × 20 quad made of two triangles, placed at x = 100.
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(40, 0, 0), new Vector3(0, 20, 0), new Vector3(40, 20, 0) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		CustomMeshParticleEmitter emitter = go.AddComponent<CustomMeshParticleEmitter>();
		emitter.m_meshLink = go.GetComponent<MeshFilter>();
		ParticleEmitter particles = go.GetComponent<ParticleEmitter>();
		// 100 particles a second for 0.5 s gives about 50, and the range allows for frame
		// rounding.
		particles.minEmission = particles.maxEmission = 100f;
		Player.Run(0.5f);
		Assert.InRange(particles.particleCount, 48, 50);
		// Positions are in world space: the mesh's 0–40 by 0–20 shifted by the object's x of 100.
		Assert.All(particles.particles, p => Assert.True(p.position.x >= 100 && p.position.x <= 140 && p.position.y >= 0 && p.position.y <= 20));
		// Some particles lie past the quad's middle at x = 120, so emission is not stuck at one
		// corner.
		Assert.Contains(particles.particles, p => p.position.x > 120);
	}

	[Fact]
	public void TeaserParticlesHideAndMoveOnceTheNewsletterIsSent()
	{
		TeaserParticlePosition teaser = null;
		Player.Load(() =>
		{
			teaser = new GameObject("Teaser", typeof(MeshRenderer)).AddComponent<TeaserParticlePosition>();
			teaser.transform.position = new Vector3(10, 20, 0);
			teaser.m_alternatePosition = new Vector3(300, -200, 0);
		});
		Player.Step();
		Assert.True(teaser.renderer.enabled);
		BFGLib.NewsletterSent = true;
		// One frame after the flag is set, the particles are hidden and moved to the alternate
		// position.
		Player.Step();
		Assert.False(teaser.renderer.enabled);
		Assert.Equal(new Vector3(300, -200, 0), teaser.transform.position);
	}

	[Fact]
	public void NodeCameraIsCurrentWhileEnabledAndKeepsTheLayoutAtFourByThree()
	{
		UnityEngine.Screen.width = 1280;
		UnityEngine.Screen.height = 720;
		Camera cam = null;
		Player.Load(() => cam = new GameObject("NodeCamera", typeof(Camera), typeof(NodeCamera)).GetComponent<Camera>());
		Assert.Same(cam, NodeCamera.Current);
		// The 1280 × 720 (16:9) screen still gets a 4:3 camera aspect.
		Assert.Equal(4f / 3f, cam.aspect);
		cam.gameObject.active = false;
		// Deactivating the camera clears Current at once, without a frame.
		Assert.Null(NodeCamera.Current);
	}

	static Sprite Glow(string name)
	{
		return new GameObject(name, typeof(Sprite)).GetComponent<Sprite>();
	}
}
