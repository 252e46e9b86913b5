/*
 * One of several orbs whose activations and deactivations are counted in shared state variables.
 * Outside the endgame a press activates the orb and plays the sequence for the running count; in
 * the endgame a press deactivates it. Start restores visuals and interactivity from the MetaState
 * and the state variables. Each press makes the orb non-interactive.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MetaState))]
public class PandoraOrb : MonoBehaviour
{
	protected const string m_endgameVar = "orb_isEndgame";

	protected const string m_destructVar = "arkDestructing";

	protected const string m_postBombVar = "Visited_bomb_cutscene";

	protected const string m_postBombOneShotFiredVar = "orb_escapeSequence";

	protected const string m_activatedCountVar = "orb_active_count";

	protected const string m_deactivatedCountVar = "orb_deactivated_count";

	public string m_activatedVar;

	public string m_deactivatedVar;

	public SpriteAnimation m_electricEffect;

	public PandoraOrbGlow m_additiveGlow;

	public AudioClip m_orbActivateSfx;

	public AudioClip m_orbDeactivateSfx;

	protected void Start()
	{
		// A MetaState value of 1 counts as activated.
		bool isActivated = base.GetComponent<MetaState>().State == 1;
		if (!isActivated)
		{
			this.m_additiveGlow.gameObject.active = false;
			this.m_electricEffect.gameObject.active = false;
		}
		if (!StateManager.GetBool(m_destructVar))
		{
			this.m_electricEffect.gameObject.active = false;
		}
		else
		{
			// The glow is doubled while destructing even if it was just hidden above.
			this.m_additiveGlow.Double();
		}
		// The orb stays interactive only when it is not activated outside the endgame, or
		// activated in the endgame.
		if (isActivated && !StateManager.GetBool(m_endgameVar) || !isActivated && StateManager.GetBool(m_endgameVar))
		{
			Layer.SetLayerRecursive(base.gameObject, Layer.NON_INTERACTIVE);
		}
		if (StateManager.GetBool(m_postBombVar) && !StateManager.GetBool(m_postBombOneShotFiredVar))
		{
			PandoraOrbActions.PlayPostFinalDeactivation();
		}
	}

	protected void OnMetaStateChange()
	{
	}

	protected void OnInputUp(Vector2 position)
	{
		if (StateManager.GetBool(m_endgameVar))
		{
			Layer.SetLayerRecursive(base.gameObject, Layer.NON_INTERACTIVE);
			StateManager.Set(m_deactivatedCountVar, StateManager.GetInt(m_deactivatedCountVar) + 1);
			StateManager.Set(this.m_deactivatedVar, true);
			int deactivatedCount = StateManager.GetInt(m_deactivatedCountVar);
			// The count is read after incrementing, so the tenth deactivation stores the current
			// node name and plays deactivation index 9.
			if (deactivatedCount == 10)
			{
				StateManager.Set("orb_savedLocation", Node.CurrentNode.NodeName );
			}
			PandoraOrbActions.PlayDeactivation(deactivatedCount - 1);
			this.Disable();
		}
		else
		{
			StateManager.Set("orb_foundAny", true);
			Layer.SetLayerRecursive(base.gameObject, Layer.NON_INTERACTIVE);
			StateManager.Set(m_activatedCountVar, StateManager.GetInt(m_activatedCountVar) + 1);
			StateManager.Set(this.m_activatedVar, true);
			int activatedCount = StateManager.GetInt(m_activatedCountVar);
			// Counts 1 to 8 play activation sequences 0 to 7. The ninth depends on quest_has_ring,
			// and any later count plays the final activation.
			if (activatedCount < 9)
			{
				PandoraOrbActions.PlayActivation(activatedCount - 1);
			}
			else if (activatedCount == 9)
			{
				if (StateManager.GetBool("quest_has_ring"))
				{
					PandoraOrbActions.PlayRing();
				}
				else
				{
					PandoraOrbActions.PlayNoRing();
				}
			}
			else
			{
				PandoraOrbActions.PlayFinalActivation();
			}
			base.StartCoroutine(this.Enable());
		}
	}

	/// <summary>
	/// The glow, plus the doubled glow and electric effect when destructing, switches on between a
	/// white fade to 1 and the fade back to 0.
	/// </summary>
	protected IEnumerator Enable()
	{
		AudioManager.PlaySFX(this.m_orbActivateSfx);
		yield return FullscreenFader.FadeCustom(1f, 0.2f, Color.white);
		this.m_additiveGlow.gameObject.active = true;
		if (StateManager.GetBool(m_destructVar))
		{
			this.m_additiveGlow.Double();
			this.m_electricEffect.gameObject.active = true;
		}
		yield return FullscreenFader.FadeCustom(0f, 1f, Color.white);
		yield break;
	}

	protected void Disable()
	{
		AudioManager.PlaySFX(this.m_orbDeactivateSfx);
		this.m_additiveGlow.gameObject.active = false;
		this.m_electricEffect.gameObject.active = false;
	}
}
