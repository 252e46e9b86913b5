/*
 * Checks how HybridInput turns taps into OnInputDown and OnInputUp messages on the object under
 * the pointer. InputRecorder logs those messages with their world positions. Interloper logs what
 * an IInputInterloper is shown and claims the kinds named in Takes. Each test builds the same
 * scene and steps once before tapping.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the input messages HybridInput sends to its object.</summary>
public class InputRecorder : MonoBehaviour
{
	public List<string> Got = new List<string>();
	void OnInputDown(Vector2 p) { Got.Add("down " + p); }
	void OnInputUp(Vector2 p) { Got.Add("up " + p); }
}

/// <summary>An interloper that sees every input message first and takes the kinds it is told to.</summary>
public class Interloper : IInputInterloper
{
	/// <summary>
	/// Checked with string.Contains, so a value naming several kinds, such as "down up", takes each
	/// of them.
	/// </summary>
	public string Takes = "";
	public List<string> Saw = new List<string>();
	/// <summary>
	/// Logs the kind, the position and the hit object's name ("none" without one), then claims the
	/// message if its kind appears in Takes.
	/// </summary>
	bool See(string what, Vector2 p, GameObject hit) { Saw.Add(what + " " + p + " " + (hit ? hit.name : "none")); return Takes.Contains(what); }
	public bool InputDown(Vector2 p, GameObject hit) { return See("down", p, hit); }
	public bool InputDrag(Vector2 p, GameObject hit) { return See("drag", p, hit); }
	public bool InputUp(Vector2 p, GameObject hit) { return See("up", p, hit); }
}

public class InputTests : GameTest
{
	InputRecorder Scene()
	{
		InputRecorder target = null;
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			target = MakeBox("Target", new Vector3(100, 50, 0), 40).AddComponent<InputRecorder>();
		});
		Player.Step();
		return target;
	}

	[Fact]
	public void ClickReachesTheObjectUnderItWithItsWorldPosition()
	{
		InputRecorder target = Scene();
		// Screen point (617, 429) lies 105 and 45 pixels from (512, 384) and is expected to land
		// on world (105, 45), inside the 40-unit box at (100, 50).
		Player.Tap(new Vector2(512 + 105, 384 + 45));
		Player.Step(2);
		Assert.Equal(new[] { "down (105.0, 45.0)", "up (105.0, 45.0)" }, target.Got);

		// A tap far from the box adds nothing, so the count stays at the two earlier messages.
		Player.Tap(new Vector2(10, 10));
		Player.Step(2);
		Assert.Equal(2, target.Got.Count);
	}

	[Fact]
	public void ObjectOnTheIgnoreLayerIsNotReached()
	{
		InputRecorder target = Scene();
		Layer.SetLayerRecursive(target.gameObject, Layer.NON_INTERACTIVE);
		Tap(target.transform.position);
		Assert.Empty(target.Got);
	}

	[Fact]
	public void AnInterloperSeesInputFirstAndTakesWhatItClaims()
	{
		InputRecorder target = Scene();
		Interloper interloper = new Interloper { Takes = "down" };
		HybridInput.RegisterInterloper(interloper);
		Tap(new Vector3(105, 45, 0));
		Assert.Equal(new[] { "down (105.0, 45.0) Target", "drag (105.0, 45.0) Target", "up (105.0, 45.0) Target" }, interloper.Saw);
		// The claimed down never reaches the target, while the unclaimed up still does.
		Assert.Equal(new[] { "up (105.0, 45.0)" }, target.Got);

		// Passing null removes the interloper, so the next tap delivers both messages and brings
		// the count to three.
		HybridInput.RegisterInterloper(null);
		Tap(new Vector3(105, 45, 0));
		Assert.Equal(3, target.Got.Count);
	}

	[Fact]
	public void ZoomupLayerIsHitOnlyWhileAZoomupIsOpen()
	{
		InputRecorder target = Scene();
		Zoomup zoomup = null;
		Player.Load(() =>
		{
			Transform root;
			zoomup = MakeZoomup(out root);
		});
		// On layer 8 the target is missed by taps until a zoomup opens.
		target.gameObject.layer = 8;
		Tap(target.transform.position);
		Assert.Empty(target.Got);

		OpenZoomup(zoomup);
		Tap(target.transform.position);
		Assert.Equal(2, target.Got.Count);
	}
}
