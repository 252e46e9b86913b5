/*
 * Initialises state variables, the challenge graph and saved settings, then picks a profile. When
 * not started from the first scene, it replaces any "testProfile" with a fresh one. Otherwise it
 * queues the starting profile for SystemGUI.
 */
using UnityEngine;

public class StateProfileInit : MonoBehaviour {
	public TextAsset m_stateVars = null;
	public TextAsset m_challengeGraph = null;
	public int m_indexOfFirstScene = 0;
	
	private void Awake()
	{
		StateManager.LoadStateVariables(m_stateVars);
		ChallengeGraph.Initialize(m_challengeGraph);
		GameSettings.LoadSettings();
		
		if (Application.loadedLevel != m_indexOfFirstScene)
		{
			Debug.Log("Jumped into game not via title screen, using testing profile.");
			UserProfile prevTestProfile = System.Array.Find(ProfileManager.Profiles, (p) => { return p.Name == "testProfile"; });
			if (prevTestProfile != null)
			{
				Debug.Log("Testing profile existed, deleting.");
				prevTestProfile.Delete();
			}
			else
			{
				Debug.Log("No testing profile!");
			}
			ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("testProfile"));
			if (ProfileManager.CurrentProfile == null)
				Debug.LogWarning("Failed to create test profile");
		}
		else
		{
			// profile has already been loaded during loading screen
			SystemGUI.ProfileToLoad = ProfileManager.GetStartingProfile();
		}
		
		// Destroys its own GameObject so this setup runs once per scene load.
		Destroy(gameObject);
	}
}
