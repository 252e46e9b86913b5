/*
 * Places the map's "you are here" marker and hint marker each time the map is shown. It looks up
 * child MapLocation objects by their object names.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapLocator : MonoBehaviour {
	public StayInactive m_indicator;
	public StayInactive m_hintIndicator;
	
	protected Dictionary<string, MapLocation> m_locations;
	
	protected void Awake() {
		m_locations = new Dictionary<string, MapLocation>();
		foreach(MapLocation ml in GetComponentsInChildren<MapLocation>()) {
			// Children with the same name overwrite one another, so the last one found is kept.
			m_locations[ml.name] = ml;
		}
	}
	
	protected void OnEnable() {
		string location = StateManager.GetString("profile_currentLocation");
		
		// The flag sends this location to the "gdsouth_xx" marker instead.
		if(location == "gdsouth_07" && StateManager.GetBool("gdsouth_07_actuallyOnIsland")) {
			location = "gdsouth_xx";
		}
		
		if(m_locations.ContainsKey(location)) {
			m_indicator.transform.position = m_locations[location].transform.position;
			m_indicator.AllowActive = true;
			m_indicator.gameObject.active = true;
			Sprite s = m_indicator.GetComponent<Sprite>();
			s.SetSpriteUV(s.GetSpriteUV());
		} else {
			// When the location is not on this map, the marker is not allowed to activate.
			m_indicator.AllowActive = false;
		}
		
		// The hint marker shows only for an incomplete current challenge. A null or unknown
		// location still activates it where it last was.
		if(Book.CurrentChallenge != null && !Book.CurrentChallenge.Complete) {
			string challengeLocation = Book.CurrentChallenge.Location;
			if(challengeLocation == null) {
				Debug.LogWarning(Book.CurrentChallenge.Name + " has null location");
			} else if(m_locations.ContainsKey(challengeLocation)) {
				m_hintIndicator.transform.position = m_locations[challengeLocation].transform.position;
			}
			m_hintIndicator.AllowActive = true;
			m_hintIndicator.gameObject.active = true;
			Sprite s = m_hintIndicator.GetComponent<Sprite>();
			s.SetSpriteUV(s.GetSpriteUV());
		} else {
			m_hintIndicator.AllowActive = false;
		}
	}
}
