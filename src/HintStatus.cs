/*
 * Keeps the global hint meter in static state and advances it in a scene instance's Update. A
 * press with a full meter, or with the active puzzle's fill at 1, asks the registered hint user
 * first. Without one, or when it falls through, the press gives a challenge-graph hint and opens
 * the book.
 */
using UnityEngine;

public class HintStatus : MonoBehaviour, IProfileDependent {
	private static HintStatus s_instance;
	public static IHintUser RegisteredHintUser {get;set;}
	public float m_secondsToFill = 30.0f;
	
	public static float Fullness {
		get { return s_fillAmount;}
		// Setting a value clamps it to 0..1 and cancels any emptying in progress.
		set { s_fillAmount = Mathf.Clamp01(value); s_emptying = false; }
	}
	
	public static HintMode DetectCurrentMode() {
		// The Unity bool test treats a null or destroyed user as absent, which gives plain HINT
		// mode.
		if((MonoBehaviour)RegisteredHintUser) {
			return RegisteredHintUser.GetHintMode();
		} else {
			return HintMode.HINT;
		}
	}
	
	public static void ResetStatus() {
		s_lastChallengeNode = null;
	}
	
	public static void PressedHintButton() {
		bool puzzleIsFull = Puzzle.m_activePuzzle && Puzzle.m_activePuzzle.GetHintFillFactor() == 1.0f;
		if(Fullness >= 1.0f || puzzleIsFull) {
			if((MonoBehaviour)RegisteredHintUser) {
				HintUsageMode usageMode = RegisteredHintUser.OnHintRequest();
				// CONSUME empties the meter and FALLTHROUGH gives the graph hint. Any other result
				// does nothing here.
				if(usageMode == HintUsageMode.CONSUME) {
					Empty ();
				} else if (usageMode == HintUsageMode.FALLTHROUGH) {
					GiveChallengeGraphHint();
				}
			} else {
				GiveChallengeGraphHint();
			}
		}
	}
	
	public static void GiveChallengeGraphHint() {
		Debug.Log("Issuing DAG hint");
		ChallengeNode cn = ChallengeGraph.GetChallenge(StateManager.GetString("profile_currentLocation"));
		if(cn == null) {
			Debug.LogError("Asked for challenge node but got null.");
			return;
		}
		Book.OpeningByHintRequest = true;
		// Asking again for the same node reopens the book but leaves the meter full.
		if(cn != s_lastChallengeNode) {
			Debug.Log("Received fresh DAG hint: " + cn.Name);
			s_lastChallengeNode = cn;
			Book.CurrentChallenge = cn;
			Empty();
		} else {
			Debug.Log("DAG hint was the same as the last one you got: " + s_lastChallengeNode.Name);
		}
		Book.Open = true;
	}
	
	
	/// <summary>
	/// The node from the last graph hint. It is cleared by ResetStatus when the profile resets.
	/// </summary>
	private static ChallengeNode s_lastChallengeNode;
	
	private static float s_fillAmount = 0f;
	/// <summary>
	/// While set, Update drains the meter until it reaches zero.
	/// </summary>
	private static bool s_emptying = false;
	
	private static void Empty() {
		s_emptying = true;
	}
	
	private void Awake() {
		if(s_instance != null) {
			Debug.LogWarning("Multiple instances of HintStatus");
		} else {
			s_instance = this;
		}
		
		ProfileManager.RegisterDependent(this);
	}
	
	public void ProfileReset() {
		ResetStatus();
	}
	
	private void Update() {
		if(!s_emptying) {
			// It fills in m_secondsToFill seconds and drains 30 times faster. With the default 30,
			// it fills in 30 s and empties in 1 s.
			s_fillAmount += Time.deltaTime / m_secondsToFill;
		} else {
			s_fillAmount -= (Time.deltaTime * 30f / m_secondsToFill);
		}
		
		if(s_fillAmount <= 0) {
			s_emptying = false;
		}
		
		s_fillAmount = Mathf.Clamp01(s_fillAmount);
	}
}
