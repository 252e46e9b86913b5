/*
 * Runs one hidden-object round. Start picks every required object plus ten shuffled optional ones,
 * binds them to on-screen labels, and restores earlier finds from StateManager. Clicks arrive
 * through the static GetObject, which plays a pickup animation, strikes out the label, saves
 * progress and flies the object off screen. TryFinishScene ends the round once every chosen object
 * is found. A static m_instance, set in Start and cleared in OnDisable, links the static entry
 * points and the hint system to the live scene.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Hidden Object Scenes/HiddenObjectScene")]
public class HiddenObjectScene : MonoBehaviour, IHintUser
{
	protected const float FlyAwayTime = 2.0f;
	protected const float StrikeoutTime = 0.5f;
	/// <summary>
	/// Calls to the static API while this is null only log an error.
	/// </summary>
	protected static HiddenObjectScene m_instance = null;
	
	/// <summary>
	/// Key prefix for saved finds. StateManager keys are built by appending an index into
	/// m_chosenObjects.
	/// </summary>
	protected static string m_objectFoundString = null;
	
	public HiddenObjectLabelList m_normalLabelList = null;
	public HiddenObjectLabelList m_smallScreenLabelList = null;
	protected HiddenObjectLabelList m_currentLabelList = null;
	public HOListTouchScroller m_smallScreenBacking = null;
	public Sprite m_normalBacking = null;
	
	public HiddenObject[] m_requiredObjects = null;
	public HiddenObject[] m_optionalObjects = null;
	
	public GameObject m_hintPrefab = null;
	public Animation m_hidingAnimation = null;
	public AudioClip[] m_hoFindingSounds = null;
	
	public ActionQueue m_actionQueue;
	
	/// <summary>
	/// Required objects first, then ten optional ones, reshuffled together. Each object's slot here
	/// is the index stored in its saved "found" key.
	/// </summary>
	protected HiddenObject[] m_chosenObjects = null;
	/// <summary>
	/// m_objectsClicked rises as soon as a pickup starts. m_objectsFound rises only after its
	/// animation, so the two differ while pickups are in flight.
	/// </summary>
	protected int m_objectsFound = 0;
	protected int m_objectsClicked = 0;
	
	public static bool InHiddenObjectScene()
	{
		// Uses UnityEngine.Object's bool conversion, so a destroyed scene also reads as false.
		return m_instance;
	}
	
	public static void GiveHOHint()
	{
		if (!m_instance)
		{
			Debug.LogError("GiveHOHint() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		
		Book.Open = false;

		// Picks the first chosen object in shuffled order whose ChosenIndex is not -1, meaning not
		// yet found. The break places exactly one hint per call.
		foreach (HiddenObject ho in m_instance.m_chosenObjects)
		{
			if (ho.ChosenIndex >= 0)
			{
				HiddenObject chosenHO = ho;
				Sprite chosenSprite = chosenHO.GetComponent<Sprite>();
				MeshCollider chosenMesh = chosenHO.GetComponent<MeshCollider>();
				
				if (chosenSprite != null && chosenMesh != null && chosenSprite.m_collisionPolygons != null && chosenSprite.m_collisionPolygons.Length > 0)
				{
					// The hint goes at the first point of the first collision polygon, moved to
					// world space. Otherwise it goes at the object's pivot. Either way z is -1000.
					Vector2 corner = chosenSprite.m_collisionPolygons[0].points[0];
					Vector3 worldCorner = chosenHO.transform.TransformPoint(new Vector3(corner.x, corner.y, 0));
					GameObject hintInst = Instantiate(m_instance.m_hintPrefab, new Vector3(worldCorner.x, worldCorner.y, -1000), Quaternion.identity) as GameObject;
					if (PinchZoom.m_instance != null)
					{
						PinchZoom.m_instance.ZoomOut();
						hintInst.transform.parent = PinchZoom.m_instance.m_target;
					}
				}
				else
				{
					Vector3 pos = chosenHO.transform.position;
					pos.z = -1000;
					GameObject hintInst = Instantiate(m_instance.m_hintPrefab, pos, Quaternion.identity) as GameObject;
					if (PinchZoom.m_instance != null)
					{
						PinchZoom.m_instance.ZoomOut();
						hintInst.transform.parent = PinchZoom.m_instance.m_target;
					}
				}
				break;
			}
		}
	}
	
	public static void GetObject(HiddenObject ho)
	{
		if (!m_instance)
		{
			Debug.LogError("GetObject() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		m_instance.StartCoroutine(m_instance._GetObject(ho));
	}
	
	public static void GetAllObjects()
	{
		if (!m_instance)
		{
			Debug.LogError("GetAllObjects() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		m_instance._GetAllObjects();
	}
	
	public HintMode GetHintMode()
	{
		return HintMode.HINT;
	}
	
	// CONSUME hint without success
	public HintUsageMode OnHintRequest()
	{
		GiveHOHint();
		// The hint is consumed even when every object is already found and no hint appears.
		return HintUsageMode.CONSUME;
	}
	
	protected void Start()
	{
		// Puts the back hotspot on the non-interactive layer, which keeps the player from leaving
		// mid-round.
		Node.CurrentNode.m_backHotspot.gameObject.layer = Layer.NON_INTERACTIVE;
		
		m_instance = this;
		HintStatus.RegisteredHintUser = this;
		m_objectFoundString = StateManager.GetString("profile_currentLocation") + "_FoundObject_";
		
		InventoryDisplay.TurnOff();
		
		// Only one label list and backing stay active. m_currentLabelList is the one SetFound and
		// AnimateStrikeout work on.
		if (DisplayMetrics.LargeScreen)
		{
			m_currentLabelList = m_normalLabelList;
			m_smallScreenLabelList.gameObject.SetActiveRecursively(false);
			m_smallScreenBacking.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_currentLabelList = m_smallScreenLabelList;
			m_normalLabelList.gameObject.SetActiveRecursively(false);
			m_normalBacking.gameObject.SetActiveRecursively(false);
		}
		
		// Strikeouts start hidden. Their indices match Labels, which SetFound relies on.
		for (int i = 0; i < m_currentLabelList.Strikeouts.Length; ++i)
			m_currentLabelList.Strikeouts[i].renderer.enabled = false;

		// default the chosen indices to -1
		foreach (HiddenObject ho in m_requiredObjects)
			ho.ChosenIndex = -1;
		foreach (HiddenObject ho in m_optionalObjects)
			ho.ChosenIndex = -1;
		
		// build chosen lists
		HashSet<string> chosenPrettyNames = new HashSet<string>();
		List<HiddenObject> choiceList = new List<HiddenObject>();
		for (int i = 0; i < m_requiredObjects.Length; ++i)
		{
			// This ChosenIndex is the order before the second shuffle. Other code only checks it
			// against -1.
			m_requiredObjects[i].ChosenIndex = choiceList.Count;
			choiceList.Add(m_requiredObjects[i]);
			chosenPrettyNames.Add(LocalText.Get(m_requiredObjects[i].PrettyName));
		}
		
		// A fixed seed gives the same shuffles on every load. The saved found flags are keyed by
		// position in the shuffled m_chosenObjects, so the order must repeat.
		int seed = 0;
		System.Random randomObjects = new System.Random(seed);
		
		// fisher-yates shuffle on the random objects list
		for (int h = m_optionalObjects.Length; h > 1; --h)
		{
			// Swaps position h-1 with a random slot below h. With 12 optional objects, h runs from
			// 12 down to 2.
			int swap = randomObjects.Next() % h;
			HiddenObject temp = m_optionalObjects[h-1];
			m_optionalObjects[h-1] = m_optionalObjects[swap];
			m_optionalObjects[swap] = temp;
		}
		
		// Takes the first ten shuffled optional objects, so at least ten must be assigned.
		for (int i = 0; i < 10; ++i)
		{
			m_optionalObjects[i].ChosenIndex = choiceList.Count;
			choiceList.Add(m_optionalObjects[i]);
			chosenPrettyNames.Add(LocalText.Get(m_optionalObjects[i].PrettyName));
		}
		m_chosenObjects = choiceList.ToArray();
		
		// fisher-yates shuffle on the chosen objects list
		randomObjects = new System.Random(seed);
		for (int h = m_chosenObjects.Length; h > 1; --h)
		{
			int swap = randomObjects.Next() % h;
			HiddenObject temp = m_chosenObjects[h-1];
			m_chosenObjects[h-1] = m_chosenObjects[swap];
			m_chosenObjects[swap] = temp;
		}
		
		int cursor = 0;
		// setting the prettynames now
		for (int i = 0; i < m_chosenObjects.Length; ++i)
		{
			// Objects whose localized names match share one label, and Add is called once per
			// object. If no label matches, the next free slot from cursor is used in order.
			int labelSlot = Array.FindIndex(m_currentLabelList.Labels,
				(label) => { return LocalText.Get(label.Name) == LocalText.Get(m_chosenObjects[i].PrettyName); });
			
			// Case where designers must have changed the hierarchy file underneath us
			if (labelSlot < 0)
			{
				labelSlot = cursor++;
			}
			
			m_currentLabelList.Labels[labelSlot].Add(m_chosenObjects[i].PrettyName);
		}
		
		// we've set up the labels, so now destroy any unchosen objects
		for (int i = 0; i < m_optionalObjects.Length; ++i)
		{
			// An unchosen object named like a chosen one is destroyed outright. Any other unchosen
			// object loses only its collider, staying visible but unclickable.
			if (Array.IndexOf(m_chosenObjects, m_optionalObjects[i]) < 0)
			{
				// if it's a duplicate, don't run its animation (since it's not an actual findable object)
				if (chosenPrettyNames.Contains(LocalText.Get(m_optionalObjects[i].PrettyName)))
					GameObject.Destroy(m_optionalObjects[i].gameObject);
				else
					GameObject.Destroy(m_optionalObjects[i].collider);
			}
		}
		
		for (int i = 0; i < m_chosenObjects.Length; ++i)
		{
			// Restores earlier finds without animation. Both counters rise so later clicks and the
			// finish check count correctly.
			if (StateManager.GetBool(m_objectFoundString + i))
			{
				this.SetFound(m_chosenObjects[i]);
				m_chosenObjects[i].gameObject.active = false;
				m_objectsClicked++;
				m_objectsFound++;
			}
		}
		for (int i = 0; i < m_currentLabelList.Labels.Length; ++i)
		{
			m_currentLabelList.Labels[i].UpdateName();
		}
		// Finishes immediately if every chosen object was already found in an earlier visit.
		StartCoroutine(TryFinishScene());
	}
	
	protected void OnDisable()
	{
		// Undoes Start's registrations, including the InventoryDisplay.TurnOff.
		Screen.showCursor = true;
		
		m_instance = null;
		HintStatus.RegisteredHintUser = null;
		InventoryDisplay.TurnOn();
	}
	
	protected IEnumerator _GetObject(HiddenObject ho)
	{
		m_objectsClicked++;

		// Hints are unregistered when the final click starts, not when it finishes, so none can be
		// requested during the last pickup.
		bool lastObject = m_objectsClicked == m_chosenObjects.Length;
		
		// We're about to find the last object.
		// Stop allowing hints before that happens.
		if (lastObject)
		{
			HintStatus.RegisteredHintUser = null;
		}

		AudioManager.PlaySFX(m_hoFindingSounds);
		
		// Moving to the ignore layer stops a second click on this object. z -1000 draws it above
		// the scene.
		ho.gameObject.layer = Layer.GetIgnore(ho.gameObject);
		
		Vector3 position = ho.transform.localPosition;
		// The starting side sets the spin: an object left of centre turns +200 degrees about z,
		// one on the right turns -200.
		bool leftSide = position.x < 0;
		position.z = -1000;
		ho.transform.localPosition = position;
		
		ho.animation.Play();
		
		yield return new WaitForSeconds(ho.animation.clip.length);
		
		this.SetFound(ho);
		m_objectsFound++;
		StartCoroutine(TryFinishScene());
		
		float startTime = Time.time;
		Vector3 startPosition = ho.transform.localPosition;
		while (Time.time < startTime + FlyAwayTime)
		{
			// Eases t from 0 to 1 over FlyAwayTime (2 s), moving the object towards (0, -800,
			// -1000) below the screen.
			float t = Mathfx.Cerp01(0, 1, (Time.time - startTime) / FlyAwayTime);
			ho.transform.localPosition = Vector3.Lerp(startPosition, new Vector3(0, -800, -1000), t);
			ho.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, Vector3.forward * (leftSide ? 200 : -200), t);
			
			yield return 1;
		}
		ho.gameObject.active = false;
	}
	
	protected IEnumerator TryFinishScene()
	{
		// Acts only when the last pickup animation has finished. Earlier calls do nothing.
		if (m_objectsFound == m_chosenObjects.Length)
		{
			// The lockout add and subtract bracket the fanfare and handoff to the item parade or
			// action queue.
			SkippableLockout.Add();
			m_hidingAnimation.Play();
			
			yield return CompletionFanfare.Go();
			
			// TurnOn() and TurnOff() are counting functions, so we don't want to call them maliciously.
			// Since this HiddenObjectScene instance is going away, turn the inventory back on.
			InventoryDisplay.TurnOn();
			
			if (ItemParade.ItemParadeExists)
			{
				ItemParade.StartItemParade();
			}
			else if (m_actionQueue)
			{
				m_actionQueue.MakeCritical();
				m_actionQueue.StartActionQueue();
			}
			
			SkippableLockout.Subtract();
		}
	}
	
	protected void SetFound(HiddenObject ho)
	{
		// ChosenIndex -1 removes the object from GiveHOHint's search.
		ho.ChosenIndex = -1;
		
		int index = Array.FindIndex(m_currentLabelList.Labels, (l) => { return LocalText.Get(l.Name) == LocalText.Get(ho.PrettyName); });
		
		HiddenObjectLabel label = m_currentLabelList.Labels[index];
		label.Remove();
		// The strikeout animates only when UpdateName returns true. The label index is reused
		// because Strikeouts parallel Labels.
		if (label.UpdateName())
			StartCoroutine(AnimateStrikeout(m_currentLabelList.Strikeouts[index]));
		
		int foundIndex = Array.IndexOf(m_chosenObjects, ho);
		// Progress is saved to the profile on every find, so leaving mid-round keeps it.
		StateManager.Set(m_objectFoundString + foundIndex, true);
		ProfileManager.CurrentProfile.Save();
	}
	
	protected void _GetAllObjects()
	{
		for (int i = 0; i < m_chosenObjects.Length; ++i)
		{
			// Active objects include those already mid-pickup, since _GetObject deactivates only
			// after its fly-away.
			if (m_chosenObjects[i].gameObject.active)
			{
				StartCoroutine(_GetObject(m_chosenObjects[i]));
			}
		}
	}
	
	protected IEnumerator AnimateStrikeout(Sprite strikeout)
	{
		// On small screens the list first scrolls the label into view.
		if (!DisplayMetrics.LargeScreen && m_smallScreenBacking)
		{
			yield return m_smallScreenBacking.ScrollToShow(strikeout.transform.parent.localPosition);
		}
		
		strikeout.renderer.enabled = true;
		float endTime = Time.time + StrikeoutTime;
		while (Time.time < endTime)
		{
			// t falls from 1 to 0, shrinking the strikeout's right border. Halfway through the 0.5
			// s, t is 0.5.
			float t = (endTime - Time.time) / StrikeoutTime;
			strikeout.m_rightBorder = t;
			strikeout.SyncWithAtlas();
			yield return 1;
		}
		// The loop can end just above zero, so 0 is set explicitly.
		strikeout.m_rightBorder = 0;
		strikeout.SyncWithAtlas();
	}
}
