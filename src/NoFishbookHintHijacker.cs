/*
 * While m_hijackIfNotVar is false, this registers itself as the hint user. It answers in HINT mode
 * and lets every request fall through.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class NoFishbookHintHijacker : MonoBehaviour, IHintUser
{
	public string m_hijackIfNotVar = "clue_scienceFish_1";

	public void Start()
	{
		base.StartCoroutine(this.Hijack());
	}

	public HintMode GetHintMode()
	{
		return HintMode.HINT;
	}

	public HintUsageMode OnHintRequest()
	{
		return HintUsageMode.FALLTHROUGH;
	}

	protected IEnumerator Hijack()
	{
		// Waiting one frame makes the registration run after that frame's Start methods, replacing
		// any hint user set there.
		yield return 1;
		if (!StateManager.GetBool(this.m_hijackIfNotVar))
		{
			HintStatus.RegisteredHintUser = this;
		}
		yield break;
	}
}
