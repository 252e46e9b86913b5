/*
 * Keeps the on-screen inventory bar in step with game state. Each item's count is derived from
 * StateManager flags and ints, gathered into a display list, and drawn into a fixed row of slot
 * sprites starting at a scroll offset. StateManager change notifications call RebuildInternalList,
 * which updates the list and then RebuildDisplay. Pressing a slot puts the item on the cursor
 * while this object is the input interloper; on release it is offered to the hit object's ItemUser
 * components, and an unused item flies back to its slot. The static members route through the
 * instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One row of the display list: an item and its derived count, which is above zero when
/// RebuildInternalList builds it.
/// </summary>
public class InventoryDisplayItem {
    public InventoryItem item;
    public int quantity;
}

public class InventoryDisplay : MonoBehaviour, IProfileDependent, IStateListener, IInputInterloper {
    /// <summary>
    /// The pool of items checked on each rebuild; the display list keeps the order items were
    /// gained, not this array's order.
    /// </summary>
    public InventoryItem[] m_inventoryItems = null;
    /// <summary>
    /// Parallel to m_itemCountSlots, one entry per visible slot; RebuildDisplay draws nothing if
    /// their lengths differ.
    /// </summary>
    public Sprite[] m_itemGraphicSlots = null;
    public Sprite[] m_itemCountSlots = null;
    /// <summary>
    /// Indexed by quantity - 2, since counts of 0 and 1 show no number: entry 0 shows 2, entry 3
    /// shows 5.
    /// </summary>
    public SpriteUV[] m_quantitySpriteUVs = null;
    public float m_fadeDuration = 0.25f;
    public float m_retractDelayAfterItemAnimation;
    /// <summary>
    /// Flight speed in world units per second; a 1000-unit flight at 500 takes 2 seconds.
    /// </summary>
    public float m_attractRate = 500.0f;
    public AudioClip m_getItemSound = null;
    public AudioClip m_cancelItemSound = null;
    public CursorFollower m_inventoryItemCursorFollower = null;
    public Vector2 m_slotColliderSize = Vector2.zero;
    public Vector2 m_slotSpriteSize = Vector2.zero;
    public InventoryScrollButton m_leftScrollButton = null;
    public InventoryScrollButton m_rightScrollButton = null;

    private List<InventoryDisplayItem> m_displayList = new List<InventoryDisplayItem>();
    /// <summary>
    /// World position of the slot each in-flight item heads to, refreshed by RebuildDisplay
    /// whenever that item is in a visible slot.
    /// </summary>
    private Dictionary<InventoryItem, Vector3> m_animatingItemTarget = new Dictionary<InventoryItem, Vector3>();
    // So you can get one, then get another one before the first is back.
    private Dictionary<InventoryItem, int> m_animatingItemCount = new Dictionary<InventoryItem, int>();
    /// <summary>
    /// Currently enabled ItemUser components; Update checks whether any of them wants an item the
    /// player holds.
    /// </summary>
    private List<ItemUser> m_registeredItemUsers = new List<ItemUser>();

    public static void MouseDownOnSlot(int slotNumber) {
        // Requires an instance to have run Awake, since s_instance is used here without a check.
        s_instance.MouseDownOnSlot_Instance(slotNumber);
    }
    public static void MouseOverSlot(int slotNumber) {
        s_instance.MouseOverSlot_Instance(slotNumber);
    }
    /// <summary>
    /// Should be rarely used: Only if player would change data in the Inventory at a weird time, or perhaps
    /// just when a new scene is loaded.
    /// </summary>
    public static void PleaseRebuildDisplay() {
        if(s_instance) {
            s_instance.RebuildDisplay();
        }
    }

    public static Coroutine AnimateItemAcquisition(InventoryItem item, Sprite sprite) {
        AudioManager.PlaySFX(s_instance.m_getItemSound);
        return s_instance.StartCoroutine(s_instance.AnimateItemAcquisitionCoroutine(item, sprite));
    }

    public static bool Hidden {
        set {
            Vector3 pos = s_instance.transform.position;
            // Hiding moves the bar to x = 10000 rather than deactivating it, so the object stays
            // active.
            pos.x = value ? 10000 : 0;
            s_instance.transform.position = pos;
        }
    }

    public static void TurnOff() {
        if(s_instance != null) {
            Hidden = true;
        }
    }

    public static void TurnOn() {
        if(s_instance != null) {
            Hidden = false;
        }
    }

    static private InventoryDisplay s_instance;

    /// <summary>
    /// Index in m_displayList shown in the first slot; slot i shows entry i + m_scrollOffset.
    /// </summary>
    private int m_scrollOffset = 0;
    public static int ScrollOffset {
        get {
            if(s_instance) {
                return s_instance.m_scrollOffset;
            }

            return 0;
        }
        set {
            // The setter doesn't clamp; it only lights each scroll button when there is room that
            // way. With 8 items and 5 slots, offset 3 lights the left button but not the right.
            if(s_instance) {
                s_instance.m_scrollOffset = value;
                s_instance.m_leftScrollButton.SetState(value > MinScrollOffset);
                s_instance.m_rightScrollButton.SetState(value < MaxScrollOffset);
            }
        }
    }
    public static int MinScrollOffset {
        get {
            return 0;
        }
    }
    public static int MaxScrollOffset {
        get {
            // The number of items that don't fit; 0 when the list fits in the slots.
            if(s_instance && s_instance.m_displayList.Count > s_instance.m_itemGraphicSlots.Length) {
                return s_instance.m_displayList.Count - s_instance.m_itemGraphicSlots.Length;
            }
            return 0;
        }
    }
    private InventoryItem m_currentlySelectedItem = null;
    public static InventoryItem CurrentlySelectedItem {
        get {
            return s_instance.m_currentlySelectedItem;
        }
        private set {
            // Selecting makes this object the input interloper so the release comes to InputUp,
            // and shows the item's icon on the cursor follower; null hides the follower.
            s_instance.m_currentlySelectedItem = value;
            if(value != null) {
                HybridInput.RegisterInterloper(s_instance);
                s_instance.m_inventoryItemCursorFollower.SetSpriteUV(value.m_icon);
                s_instance.m_inventoryItemCursorFollower.gameObject.active = true;
                s_instance.m_inventoryItemCursorFollower.UpdatePosition();
            } else {
                s_instance.m_inventoryItemCursorFollower.gameObject.active = false;
            }
        }
    }
    public static void RegisterItemUser(ItemUser iu) {
        s_instance.m_registeredItemUsers.Add(iu);
    }
    public static void DeregisterItemUser(ItemUser iu) {
        s_instance.m_registeredItemUsers.Remove(iu);
    }
    /// <summary>
    /// Merges current state into m_displayList in three passes. First it derives the positive
    /// counts into a fresh list. Then it appends new items or updates the counts of existing ones.
    /// Last it removes items no longer held. Existing entries keep their place.
    /// </summary>
    private void RebuildInternalList() {
        List<InventoryDisplayItem> freshlist = new List<InventoryDisplayItem>();
        for(int i = 0; i < m_inventoryItems.Length; i++) {
            int quantity = QuantityOughtToHave(m_inventoryItems[i]);
            if(quantity > 0) {
                InventoryDisplayItem item = new InventoryDisplayItem();
                item.item = m_inventoryItems[i];
                item.quantity = quantity;
                freshlist.Add(item);
            }
        }
        for(int i = 0; i < freshlist.Count; i++) {
            InventoryDisplayItem found = m_displayList.Find(delegate(InventoryDisplayItem idi) {
                return idi.item == freshlist[i].item;
            });
            if(found == null) {
                m_displayList.Add(freshlist[i]);
                //Add items to the right at the top of the list, autoscroll with them.
                if(m_itemGraphicSlots.Length < m_displayList.Count) {
                    // With 7 items and 5 slots the offset becomes 2, showing entries 2 to 6.
                    ScrollOffset = m_displayList.Count - m_itemGraphicSlots.Length;
                }
            } else {
                found.quantity = freshlist[i].quantity;
            }
        }
        // Entries with no positive count now, collected first so m_displayList isn't changed while
        // it is being scanned.
        List<InventoryDisplayItem> negativelist = new List<InventoryDisplayItem>();
        for(int i = 0; i < m_displayList.Count; i++) {
            int index = i;
            InventoryDisplayItem found = freshlist.Find(delegate(InventoryDisplayItem idi) {
                return idi.item == m_displayList[index].item;
            });
            if(found == null) {
                negativelist.Add(m_displayList[i]);
            }
        }
        if(negativelist.Count > 0) {
            // Any removal clears the tooltip, whichever item it was showing.
            InventoryTab.SetTooltip(null);
        }
        for(int i = 0; i < negativelist.Count; i++) {
            m_displayList.Remove(negativelist[i]);
        }
        // Keeps the last slot filled after a removal; 0 when everything fits. Set once the list
        // is current, so the scroll buttons are lit against the items that are left.
        if(ScrollOffset + m_itemGraphicSlots.Length > m_displayList.Count) {
            // E.g. offset 3, 5 slots and 6 items left: 3 + 5 > 6, so the offset becomes 1. With 4
            // items left it would be -1 and is raised to 0.
            ScrollOffset = m_displayList.Count - m_itemGraphicSlots.Length;
            if(ScrollOffset < 0) {
                ScrollOffset = 0;
            }
        }
        RebuildDisplay();
    }
    /// <summary>
    /// Redraws every slot from m_displayList at the scroll offset without changing the list; called
    /// after list changes, selection changes and the end of each flight.
    /// </summary>
    private void RebuildDisplay() {
        if(m_itemGraphicSlots.Length != m_itemCountSlots.Length) {
            Debug.LogWarning("Number of inventory graphic sprites not equal to number of inventory count sprites.");
            return;
        }

        for(int i = 0; i < m_itemGraphicSlots.Length; i++) {
            int listIndex = i + ScrollOffset;
            // Slots past the end fade their icon out and clear their count.
            if(listIndex >= m_displayList.Count) {
                m_itemGraphicSlots[i].FadeToSpriteUV(null, m_fadeDuration);
                m_itemCountSlots[i].SetSpriteUV(null);
            } else {
                InventoryDisplayItem item = m_displayList[listIndex];
                // While copies are in flight the slot counts only those already landed: 3 owned
                // with 1 in flight shows 2, and if all are in flight the slot is blank.
                if(m_animatingItemCount.ContainsKey(item.item)) {
                    int extraAnimatingCount = m_animatingItemCount[item.item];
                    if(item.quantity - extraAnimatingCount == 0) {
                        m_itemGraphicSlots[i].SetSpriteUV(null);
                        m_itemCountSlots[i].SetSpriteUV(null);
                    } else {
                        m_itemGraphicSlots[i].SetSpriteUV(item.item.m_icon);
                        SetQuantity(item.quantity - extraAnimatingCount, m_itemCountSlots[i]);
                    }
                    // Stored each redraw so an in-flight copy follows its slot as the bar scrolls.
                    m_animatingItemTarget[item.item] = m_itemGraphicSlots[i].transform.position;
                } else if(m_currentlySelectedItem == item.item) {
                    // The held item's slot shows one fewer, since that copy is on the cursor.
                    if(item.quantity == 1) {
                        m_itemGraphicSlots[i].SetSpriteUV(null);
                        m_itemCountSlots[i].SetSpriteUV(null);
                    } else {
                        m_itemGraphicSlots[i].SetSpriteUV(item.item.m_icon);
                        SetQuantity(item.quantity - 1, m_itemCountSlots[i]);
                    }
                } else {
                    m_itemGraphicSlots[i].SetSpriteUV(item.item.m_icon);
                    if(item.quantity >= 2) {
                        SetQuantity(item.quantity, m_itemCountSlots[i]);
                    } else {
                        m_itemCountSlots[i].SetSpriteUV(null);
                    }
                }
                ScaleDisplaySlot(m_itemGraphicSlots[i]);
            }
        }
    }
    /// <summary>
    /// Stretches the slot sprite so any icon fills m_slotSpriteSize, then divides the collider by
    /// that scale to keep the hit area at m_slotColliderSize. A 64x32 icon in a 128x128 slot gives
    /// scale (2, 4), and a 100x100 collider becomes (50, 25) locally; with no SpriteUV the scale is
    /// 1.
    /// </summary>
    private void ScaleDisplaySlot(Sprite sprite) {
        Vector3 scale = Vector3.one;
        if(sprite.GetSpriteUV()) {
            scale = new Vector3(m_slotSpriteSize.x / sprite.GetSpriteUV().size.x, m_slotSpriteSize.y / sprite.GetSpriteUV().size.y, 1f);
        }
        sprite.transform.localScale = scale;
        sprite.GetComponent<BoxCollider>().size = new Vector3(m_slotColliderSize.x / scale.x, m_slotColliderSize.y / scale.y, 1f);
    }
    /// <summary>
    /// Counts of 0 and 1 clear the number. Counts above m_quantitySpriteUVs.Length + 1, or below 0,
    /// log an error and leave the sprite unchanged. Otherwise entry quantity - 2 is shown.
    /// </summary>
    private void SetQuantity(int quantity, Sprite sprite) {
        if(quantity == 0 || quantity == 1) {
            sprite.SetSpriteUV(null);
        } else if(m_quantitySpriteUVs.Length <= quantity - 2 || quantity < 2) {
            Debug.LogError("Non existent quantity graphic. No SpriteUV for " + quantity + " of something.");
        } else {
            sprite.SetSpriteUV(m_quantitySpriteUVs[quantity - 2]);
        }
    }
    /// <summary>
    /// Count = true bool enablers + sum of int enablers - true bool disablers - sum of int
    /// disablers. Two true enablers, an int enabler of 3 and one true disabler give 2 + 3 - 1 = 4;
    /// a negative result logs a warning and returns 0.
    /// </summary>
    private int QuantityOughtToHave(InventoryItem item) {
        int quantity = 0;
        for(int i = 0; i < item.m_enablers.Length; i++) {
            if(StateManager.GetBool(item.m_enablers[i])) {
                quantity++;
            }
        }
        for(int i = 0; i < item.m_intEnablers.Length; i++) {
            quantity += StateManager.GetInt(item.m_intEnablers[i]);
        }
        for(int i = 0; i < item.m_disablers.Length; i++) {
            if(StateManager.GetBool(item.m_disablers[i])) {
                quantity--;
            }
        }
        for(int i = 0; i < item.m_intDisablers.Length; i++) {
            quantity -= StateManager.GetInt(item.m_intDisablers[i]);
        }
        if(quantity < 0) {
            Debug.LogWarning("According to en/dis-ablers for InventoryItem " + item.m_name + ", player should have " + quantity + " of them.");
            return 0;
        }
        return quantity;
    }
    private void MouseDownOnSlot_Instance(int slotNumber) {
        // Presses on empty slots past the end of the list do nothing.
        if(slotNumber + ScrollOffset >= m_displayList.Count) {
            return;
        }
        InventoryTab.SetTooltip(m_displayList[slotNumber + ScrollOffset]);
        // Selecting registers the interloper; the RebuildDisplay after it then shows one fewer in
        // the slot.
        CurrentlySelectedItem = m_displayList[slotNumber + ScrollOffset].item;
        RebuildDisplay();
    }
    private void MouseOverSlot_Instance(int slotNumber) {
        if(slotNumber + ScrollOffset >= m_displayList.Count) {
            return;
        }
        InventoryTab.SetTooltip(m_displayList[slotNumber + ScrollOffset]);
    }
    /// <summary>
    /// Flies a copy of the given sprite from where it is to the item's slot at m_attractRate,
    /// keeping the inventory forced up meanwhile. The in-flight count is raised before the first
    /// yield, so the slot hides the arriving copy until it lands.
    /// </summary>
    private IEnumerator AnimateItemAcquisitionCoroutine(InventoryItem item, Sprite sprite) {
        if(sprite == null || item == null) {
            Debug.LogWarning("Can't animate item acquisition without both item and sprite.");
            yield break;
        }

        InventoryTab.ForceUpInventory();
        if(m_animatingItemCount.ContainsKey(item)) {
            m_animatingItemCount[item]++;
        } else {
            m_animatingItemCount[item] = 1;
        }
        // A new object with a Sprite component takes the source's material, UV and transform.
        GameObject animationActorObject = new GameObject("Inventory Pickup Actor " + item.name, new System.Type[] { typeof(Sprite) });
        Sprite animationActor = animationActorObject.GetComponent<Sprite>();
        animationActor.SpriteMaterial = sprite.SpriteMaterial;
        animationActor.SetSpriteUV(sprite.m_spriteUV);
        animationActor.transform.position = sprite.transform.position;
        animationActor.transform.localScale = sprite.transform.localScale;
        animationActor.transform.eulerAngles = sprite.transform.eulerAngles;
        yield return 1;
        // After a one-frame wait, the target is whatever RebuildDisplay last stored for the item.
        Vector3 start = animationActorObject.transform.position;
        // An item out of the visible slots has no slot to fly to, so it lands where it is.
        if(!m_animatingItemTarget.ContainsKey(item)) {
            m_animatingItemTarget[item] = start;
        }
        // Z comes from the target, so the flight and its distance are in x and y only.
        start.z = m_animatingItemTarget[item].z;
        float distance = (start - m_animatingItemTarget[item]).magnitude;
        // Speed stays constant on average: 750 units at 500 per second take 1.5 seconds; zero
        // distance skips the loop.
        float duration = distance / m_attractRate;
        for(float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime) {
            float t = elapsed / duration;
            // Re-read every frame so the flight follows the slot if it moves.
            Vector3 end = m_animatingItemTarget[item];
            animationActorObject.transform.position = Vector3.Lerp(start, end, Mathf.SmoothStep(0f, 1f, t));
            yield return 1;
        }
        // Each flight takes back only its own copy from the count.
        m_animatingItemCount[item]--;
        if(m_animatingItemCount[item] == 0) {
            // Key is removed at zero so RebuildDisplay goes back to the normal display path, and
            // the target with it, so a later flight never reads a slot that has scrolled on.
            m_animatingItemCount.Remove(item);
            m_animatingItemTarget.Remove(item);
        }
        Destroy(animationActorObject);
        RebuildDisplay();
        // The force-up taken at the start is released only after this delay.
        yield return new WaitForSeconds(m_retractDelayAfterItemAnimation);
        InventoryTab.DoneForceUpInventory();
    }

    /// <summary>
    /// Called by StateManager for any subscribed enabler or disabler.
    /// </summary>
    public void OnStateChange() {
        RebuildInternalList();
    }

    #region IInputInterloper data and methods.
    public bool InputDown(Vector2 inputPosition, GameObject hitObject) {
        return false;
    }
    public bool InputDrag(Vector2 inputPosition, GameObject hitObject) {
        return false;
    }
    /// <summary>
    /// Ends the hold by offering the item to each ItemUser on the hit object until one accepts, and
    /// otherwise sends it flying back. Returns false only when some user answered WrongItem and
    /// none accepted.
    /// </summary>
    public bool InputUp(Vector2 inputPosition, GameObject hitObject) {
        HybridInput.RegisterInterloper(null);

        if(m_currentlySelectedItem == null) {
            return false;
        }
        bool fail = false;
        bool deactivate = true;
        if(hitObject != null) {
            ItemUser[] users = hitObject.GetComponents<ItemUser>();
            if(users.Length > 0) {
                for(int i = 0; i < users.Length; i++) {
                    ItemUsage usage = users[i].TryUsing(m_currentlySelectedItem);
                    if(usage == ItemUsage.Accepted) {
                        fail = false;
                        deactivate = false;
                        break;
                    } else if(usage == ItemUsage.WrongItem) {
                        fail = true;
                    }
                    // Any answer other than Accepted leaves deactivate true, so the item returns.
                    deactivate = true;
                }
            } else {
                InventoryButton button = hitObject.GetComponent<InventoryButton>();
                if(button != null && button.SlotNumber + ScrollOffset < m_displayList.Count) {
                    if(m_displayList[button.SlotNumber + ScrollOffset].item != m_currentlySelectedItem) {
                        deactivate = true;
                    }
                }
            }
        }
        if(deactivate) {
            AudioManager.PlaySFX(m_cancelItemSound);
            // The actor copies the follower's sprite and raises the in-flight count before the
            // follower is hidden below, so the following RebuildDisplay keeps the slot short until
            // the copy lands.
            StartCoroutine(AnimateItemAcquisitionCoroutine(CurrentlySelectedItem, m_inventoryItemCursorFollower.GetComponent<Sprite>()));
        }
        CurrentlySelectedItem = null;
        RebuildDisplay();
        return !fail;
    }
    #endregion

    /// <summary>
    /// The first instance becomes s_instance; later ones only warn but still register with
    /// ProfileManager.
    /// </summary>
    private void Awake() {
        if(s_instance != null) {
            Debug.LogWarning("Multiple instances of InventoryDisplay singleton.");
        } else {
            s_instance = this;
        }
        ProfileManager.RegisterDependent(this);
    }
    public void ProfileReset() {
        PleaseRebuildDisplay();
    }
    /// <summary>
    /// Drops flight bookkeeping from the old scene and resets the forced-up flag without calling
    /// DoneForceUpInventory.
    /// </summary>
    private void OnLevelWasLoaded() {
        m_animatingItemTarget.Clear();
        m_animatingItemCount.Clear();
        m_forcedInventoryUp = false;
    }
    /// <summary>
    /// Subscribes to every enabler and disabler name of each item so any change reaches
    /// OnStateChange, then builds the list once. Null items and null arrays are logged and skipped
    /// here.
    /// </summary>
    private void Start() {
        for(int i = 0; i < m_inventoryItems.Length; i++) {
            InventoryItem item = m_inventoryItems[i];
            if(item == null) {
                Debug.LogError("There's a null item in the inventory display item list. List needs to be rebuilt.");
                continue;
            }
            if(item.m_enablers == null) {
                Debug.LogError("No enablers for " + item.name);
            } else {
                for(int e = 0; e < item.m_enablers.Length; e++) {
                    StateManager.Subscribe(item.m_enablers[e], this);
                }
            }
            if(item.m_disablers == null) {
                Debug.LogError("No disablers for " + item.name);
            } else {
                for(int e = 0; e < item.m_disablers.Length; e++) {
                    StateManager.Subscribe(item.m_disablers[e], this);
                }
            }
            if(item.m_intEnablers == null) {
                Debug.LogError("No enablers for " + item.name);
            } else {
                for(int e = 0; e < item.m_intEnablers.Length; e++) {
                    StateManager.Subscribe(item.m_intEnablers[e], this);
                }
            }
            if(item.m_intDisablers == null) {
                Debug.LogError("No disablers for " + item.name);
            } else {
                for(int e = 0; e < item.m_intDisablers.Length; e++) {
                    StateManager.Subscribe(item.m_intDisablers[e], this);
                }
            }
        }
        RebuildInternalList();
    }
    private bool m_forcedInventoryUp;
    /// <summary>
    /// Forces the inventory up while any registered ItemUser wants an item the player holds.
    /// m_forcedInventoryUp makes ForceUpInventory run once when this starts and
    /// DoneForceUpInventory once when it ends, not every frame.
    /// </summary>
    private void Update() {
        bool iteminuse = false;
        for(int i = 0; i < m_displayList.Count; i++) {
            InventoryDisplayItem item = m_displayList[i];
            if(m_registeredItemUsers.Exists(delegate (ItemUser iu) {
                    return iu.DesiredItems().Contains(item.item);
                })) {
                iteminuse = true;
                break;
            }
        }
        if(iteminuse && !m_forcedInventoryUp) {
            m_forcedInventoryUp = true;
            InventoryTab.ForceUpInventory();
        } else if(!iteminuse && m_forcedInventoryUp) {
            m_forcedInventoryUp = false;
            InventoryTab.DoneForceUpInventory();
        }
    }
}
