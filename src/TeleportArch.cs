/*
 * An archway that teleports when powered. Start turns off the lightning if the power variable is
 * false, and turns off the whole arch if the on-island flag is already set. Clicking without power
 * runs the no-power action queue. With power, a coroutine under a skippable lockout halts the
 * lightning, plays the sound and animation, moves the arch to its ignore layer, and sets the
 * visited and on-island flags.
 */
using UnityEngine;
using System.Collections;

public class TeleportArch : MonoBehaviour
{
	public string m_enabledVar = "gdsouth_06_solved";
	public Lightning m_lightning;
	public SpriteAnimation m_teleportAnim;
	public ActionQueue m_noPower;
	public AudioClip m_teleportSFX;

	protected void Start ()
	{
		if (!StateManager.GetBool (m_enabledVar)) {
			m_lightning.Enabled = false;
		}
		if (StateManager.GetBool ("gdsouth_07_actuallyOnIsland")) {
			m_lightning.Enabled = false;
			m_lightning.Halt ();
			Layer.SetLayerRecursive (gameObject, Layer.GetIgnore (gameObject));
			m_teleportAnim.GetComponent<Sprite> ().SetSpriteUV (null);
		}
	}

	protected void OnInputUp (Vector2 pos)
	{
		if (!StateManager.GetBool (m_enabledVar)) {
			m_noPower.StartActionQueue ();
		} else {
			StartCoroutine (Teleport ());
		}
	}

	protected IEnumerator Teleport ()
	{
		SkippableLockout.Add ();
		m_lightning.Enabled = false;
		m_lightning.Halt ();
		AudioManager.PlaySFX (m_teleportSFX);
		// Waits for the teleport animation to finish before the layer and state flags change.
		yield return m_teleportAnim.Play ();
		Layer.SetLayerRecursive (gameObject, Layer.GetIgnore (gameObject));
		StateManager.Set ("Visited_gdsouth_xx", true);
		StateManager.Set ("gdsouth_07_actuallyOnIsland", true);
		SkippableLockout.Subtract ();
	}
}
