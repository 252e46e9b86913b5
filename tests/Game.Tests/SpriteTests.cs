/*
 * Tests the sprite components: Sprite's quad mesh, material, cross-fades, border cropping and
 * pixel alignment; SpriteAnimation played forwards, backwards, stopped and looped; and UVScroller
 * and CursorFollower. OnAtlas builds frames of the same size on one shared atlas, so switching
 * frames keeps the same material. Shown steps frames and records each change of displayed frame as
 * a string. Waiter yields a coroutine and records when it returned, so tests can check durations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpriteTests : GameTest
{
	[Fact]
	public void SpriteShowsItsFrameCrossFadesCropsAndAnimatesBothWays()
	{
		SpriteUV a = MakeFrame("a", 64, 32), b = OnAtlas(a, "b"), c = OnAtlas(a, "c");
		Player.Step();
		Sprite sprite = new GameObject("Sign", typeof(Sprite)).GetComponent<Sprite>();
		// With no frame set, the quad has no triangles.
		Assert.Empty(QuadOf(sprite).triangles);
		sprite.SpriteMaterial = SpriteMaterial.Transparent;
		sprite.SetSpriteUV(a);
		// The transparent material is entry 1 of the atlas's materials.
		Assert.Same(a.atlas.materials[1], sprite.renderer.sharedMaterial);
		Assert.Same(a.atlas.texture, sprite.renderer.sharedMaterial.mainTexture);
		Assert.Equal(6, QuadOf(sprite).triangles.Length);
		// Vertex 3 at (32, 16) is half of the 64x32 frame, so the quad is centred on the sprite's
		// position.
		Assert.Equal(new Vector3(32, 16, 0), QuadOf(sprite).vertices[3]);

		Waiter caller = sprite.gameObject.AddComponent<Waiter>();
		float start = Time.time;
		caller.Wait(() => sprite.FadeToSpriteUV(b, 1f));
		// In a one-second fade, frame a is still shown at 0.26 s with alpha partway down. By 0.76
		// s frame b is shown with alpha partway up, and full alpha is back after about a second.
		Player.Run(0.26f);
		Assert.Same(a, sprite.GetSpriteUV());
		Assert.InRange(sprite.renderer.material.color.a, 0.3f, 0.7f);
		Player.Run(0.5f);
		Assert.Same(b, sprite.GetSpriteUV());
		Assert.InRange(sprite.renderer.material.color.a, 0.3f, 0.7f);
		Player.Run(0.3f);
		Assert.Equal(1f, sprite.renderer.material.color.a);
		Assert.InRange(caller.DoneAt - start, 1f, 1.05f);

		sprite.m_rightBorder = 0.25f;	// as the strikeout animation does
		sprite.SyncWithAtlas();
		// A right border of 0.25 trims a quarter of the width: the right edge moves from 32 to 16,
		// and its u coordinate lies 75% of the way across b.
		Assert.Equal(16f, QuadOf(sprite).vertices[3].x);
		Assert.Equal(b.uvRect.xMin + b.uvRect.width * 0.75f, QuadOf(sprite).uv[3].x);

		SpriteAnimation anim = sprite.gameObject.AddComponent<SpriteAnimation>();
		anim.m_sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		anim.m_sequence.sprites = new[] { a, b, c };
		start = Time.time;
		caller.Wait(anim.Play);
		Assert.Equal("abc", Shown(sprite, 0.4f));
		// Three frames play in about 0.3 s, or roughly 0.1 s per frame.
		Assert.InRange(caller.DoneAt - start, 0.3f, 0.35f);
		caller.Wait(anim.PlayBackwards);
		Assert.Equal("cba", Shown(sprite, 0.4f));
	}

	[Fact]
	public void ScrollerMovesItsTextureAndTheCursorFollowerFollowsTheDrag()
	{
		CursorFollower cursor = null;
		UVScroller fiche = null;
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			fiche = new GameObject("Fiche", typeof(MeshRenderer)).AddComponent<UVScroller>();
			fiche.m_bgScrollRate = new Vector2(0.5f, 2f);
			cursor = new GameObject("Cursor").AddComponent<CursorFollower>();
			cursor.transform.position = new Vector3(0, 0, -50);
		});
		cursor.SetSpriteUV(MakeFrame("key", 32, 32));
		Player.Run(1f);
		// After one second the offset equals the scroll rate, so the offset grows as rate times
		// time.
		Assert.Equal(new Vector2(0.5f, 2f), fiche.BgOffset);

		Player.MouseDown(ScreenOf(new Vector3(10, 10, 0)));
		Player.MouseMove(ScreenOf(new Vector3(-120, 60, 0)));
		Player.Step(2);
		// The cursor follows the pointer in x and y but keeps its own z of -50.
		Assert.Equal(new Vector3(-120, 60, -50), cursor.transform.position);
		Assert.Equal("key", cursor.GetComponent<Sprite>().GetSpriteUV().name);
	}

	[Fact]
	public void FadingToNothingHidesASetFrameEndsAFadeAndAlignSnapsToPixels()
	{
		SpriteUV a = MakeFrame("a", 64, 32), b = OnAtlas(a, "b");
		Player.Load(() => MakeCamera());
		Sprite sprite = new GameObject("Sign", typeof(Sprite)).GetComponent<Sprite>();
		sprite.SetSpriteUV(a);
		sprite.renderer.material.color = new Color(1, 1, 1, 0.8f);
		sprite.FadeToSpriteUV(null, 0.4f);
		Player.Run(0.5f);
		// Fading to null ends with no frame and no triangles, and alpha returns to the 0.8 set
		// before the fade.
		Assert.Null(sprite.GetSpriteUV());
		Assert.Empty(QuadOf(sprite).triangles);
		Assert.Equal(0.8f, sprite.renderer.material.color.a);

		sprite.FadeToSpriteUV(b, 0.4f);
		Player.Run(0.2f);
		// Setting a frame during a fade ends the fade: alpha is back to 0.8 at once, and a is
		// still shown after the fade's time has passed.
		sprite.SetSpriteUV(a);
		Assert.Equal(0.8f, sprite.renderer.material.color.a);
		Player.Run(0.3f);
		Assert.Same(a, sprite.GetSpriteUV());
		Assert.Equal(0.8f, sprite.renderer.material.color.a);

		sprite.transform.position = new Vector3(10.3f, 5.6f, 0);
		sprite.AlignToScreen();
		// At this camera, AlignToScreen rounds each coordinate to a whole unit (10.3 to 10, 5.6 to
		// 6).
		Assert.Equal(10f, sprite.transform.position.x, 3);
		Assert.Equal(6f, sprite.transform.position.y, 3);
	}

	[Fact]
	public void ANewPlayOrStopEndsTheRunningAnimationAndALoopGoesRound()
	{
		SpriteUV a = MakeFrame("a", 8, 8), b = OnAtlas(a, "b"), c = OnAtlas(a, "c");
		SpriteAnimation anim = new GameObject("Goal").AddComponent<SpriteAnimation>();
		anim.m_sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		anim.m_sequence.sprites = new[] { a, b, c };
		Sprite sprite = anim.GetComponent<Sprite>();
		anim.Play();
		Player.Run(0.1f);
		// PlayBackwards started mid-play replaces the forward run, so only c, b, a appear.
		anim.PlayBackwards();
		Assert.Equal("cba", Shown(sprite, 0.5f));
		anim.Play();
		// Stop straight after Play leaves the first frame showing.
		anim.Stop();
		Assert.Equal("a", Shown(sprite, 0.3f));
		anim.m_loop = true;
		anim.Play();
		// With looping on, 0.58 s covers two full rounds of three frames.
		Assert.Equal("abcabc", Shown(sprite, 0.58f));
	}

	// ---- helpers ----

	static SpriteUV OnAtlas(SpriteUV first, string name)
	{
		SpriteUV frame = MakeFrame(name, first.size.x, first.size.y);
		frame.atlas = first.atlas;
		return frame;
	}

	static Mesh QuadOf(Sprite sprite)
	{
		return sprite.GetComponent<MeshFilter>().mesh;
	}

	/// <summary>The names of the frames the sprite showed, one letter per change, over the given time.</summary>
	static string Shown(Sprite sprite, float seconds)
	{
		SpriteUV last = sprite.GetSpriteUV();
		string shown = last == null ? "" : last.name;
		// The step count is the time divided by the player's frame time, rounded. Only changes are
		// appended, so a frame held for several steps shows once.
		for (int i = 0; i < Mathf.RoundToInt(seconds / Player.DeltaTime); i++)
		{
			Player.Step();
			if (sprite.GetSpriteUV() != last)
			{
				last = sprite.GetSpriteUV();
				shown += last.name;
			}
		}
		return shown;
	}
}

/// <summary>A caller that yields the coroutine it is given, as the game's callers do, and notes when it ended.</summary>
public class Waiter : MonoBehaviour
{
	/// <summary>
	/// -1 means the awaited coroutine has not finished.
	/// </summary>
	public float DoneAt = -1f;
	public void Wait(System.Func<Coroutine> start)
	{
		DoneAt = -1f;
		StartCoroutine(_Wait(start));
	}
	IEnumerator _Wait(System.Func<Coroutine> start)
	{
		// Yielding the returned Coroutine delays DoneAt until the started coroutine has completed.
		yield return start();
		DoneAt = Time.time;
	}
}
