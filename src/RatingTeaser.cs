/*
 * Shows a localized rating prompt with Not Now and Rate buttons once the static ShowTeaser is
 * called. Awake registers the instance and passes the GUI instance name and the callback name
 * ShowRatingTeaser to an Android Java adapter. Either button hides the teaser, disables the
 * renderer and starts the main menu, and Rate also calls BFGLib to rate the game.
 */
using UnityEngine;


[AddComponentMenu("GUI/RatingTeaser")]
public class RatingTeaser: MonoBehaviour
{
	[Localizable]
	protected const string kTeaserText =
		"Empress of the Deep is only the first in the series. Help us make the sequels faster by giving it a five-star rating!";
	[Localizable]
	protected const string kNotNowText = "Not Now";
	[Localizable]
	protected const string kRateText = "Rate";

	protected const string kAdapterClass = "com.torreno.primate.BFGLibAdapter";
	protected const string kAdapterMethod = "setCallbackNames";


	protected static RatingTeaser m_instance;
	

	public GUISkin m_skin;
	public Rect m_boxRect;

	protected bool m_showing;
	

	/// <summary>
	/// Returns false and shows nothing when no instance exists, for example after OnDestroy.
	/// </summary>
	public static bool ShowTeaser()
	{
		if (m_instance)
		{
			m_instance.m_showing = true;
			m_instance.renderer.enabled = true;
			return true;
		}
		return false;
	}


	protected void Awake()
	{
		m_instance = this;

		// The using block disposes the Java class reference once the static call returns.
		using (AndroidJavaClass adapter = new AndroidJavaClass(kAdapterClass))
			adapter.CallStatic(kAdapterMethod, SystemGUI.InstanceName, "ShowRatingTeaser");
	}


	protected void OnDestroy()
	{
		m_instance = null;
	}
	
	
	protected void OnGUI()
	{
		if (!m_showing)
			return;

		GUI.matrix = SystemGUI.AdjustedMatrix;
		GUI.skin = m_skin;
			
		// The area uses the skin's box style, so the text and buttons sit inside one box.
		GUILayout.BeginArea(m_boxRect, GUI.skin.box);
		{
			GUILayout.Label(LocalText.Get(kTeaserText));

			GUILayout.FlexibleSpace();

			GUILayout.BeginHorizontal();
			{
				if (GUILayout.Button(LocalText.Get(kNotNowText)))
					StopShowing();

				GUILayout.FlexibleSpace();

				if (GUILayout.Button(LocalText.Get(kRateText)))
				{
					StopShowing();
					BFGLib.RateGameImmediately();
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
	

	protected void StopShowing()
	{
		m_showing = false;
		renderer.enabled = false;
		SystemGUI.StartMainMenu();
	}
}
