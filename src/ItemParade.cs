/*
 * Runs a scene's item parade. The instance hides its child objects on Awake. StartItemParade
 * reveals them, plays the parade's animation, then spawns one clickable sprite per configured item
 * in an evenly spaced row. Each item stays non-interactive until its own appear animation ends.
 * When the pickup count reaches the item count, the listed flags are set and, after
 * m_exitNodeDelay seconds, the scene at m_exitNode is loaded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Inventory/Item Parade")]
public class ItemParade : MonoBehaviour {
    public static bool ItemParadeExists {
        get {
            // Unity's object-to-bool test is false once the instance is cleared or destroyed.
            return m_instance;
        }
    }
    public float m_spread = 200f;
    protected static ItemParade m_instance;
    public static void StartItemParade() {
        if(!m_instance) {
            Debug.LogError("Asked for Item Parade when there is none.");
            return;
        }
        for(int i = 0; i < m_instance.m_children.Length; i++) {
            m_instance.m_children[i].SetActiveRecursively(true);
        }

        m_instance.StartCoroutine(m_instance.Appear());
    }
    public string[] m_setToTrueWhenDone;
    public ItemParadePair[] m_items;
    public string m_exitNode;
    public float m_exitNodeDelay = 4f;
    public Sprite m_itemPrefab;
    public GameObject[] m_children;
    private int m_itemsPickedUp;

    public static void PickedUpItem() {
        m_instance.m_itemsPickedUp++;
        // Compared with ==, so only the pickup that reaches the item count starts the exit.
        if(m_instance.m_itemsPickedUp == m_instance.m_items.Length) {
            for(int i = 0; i < m_instance.m_setToTrueWhenDone.Length; i++) {
                StateManager.Set(m_instance.m_setToTrueWhenDone[i], true);
            }
            m_instance.StartCoroutine(LeaveScene());
        }
    }
    protected static IEnumerator LeaveScene() {
        yield return new WaitForSeconds(m_instance.m_exitNodeDelay);
        SceneLoader.LoadSceneThroughBlack(m_instance.m_exitNode);
    }
    protected void Awake() {
        m_instance = this;
        for(int i = 0; i < m_children.Length; i++) {
            m_children[i].SetActiveRecursively(false);
        }
    }
    protected void OnDisable() {
        // Clearing here makes ItemParadeExists false and StartItemParade refuse.
        m_instance = null;
    }
    protected IEnumerator Appear() {
        animation.Play();
        yield return new WaitForSeconds(animation.clip.length);
        for(int i = 0; i < m_items.Length; i++) {
            // Centres the row on x = 0: with 3 items and spread 200, (1 - 3) / 2 = -1 gives x of
            // -200, 0 and 200.
            Vector3 itemPosition = new Vector3(((1 - m_items.Length)/2.0f + i) * m_spread, 0, -2200);
            Sprite itemSprite = (Sprite)Instantiate(m_itemPrefab, itemPosition, Quaternion.identity);
            itemSprite.SetSpriteUV(m_items[i].largeSprite);
            itemSprite.AlignToScreen();
            ItemParadeItem itemParadeItem = itemSprite.GetComponent<ItemParadeItem>();
            itemParadeItem.m_item = m_items[i].item;
            itemParadeItem.m_sprite = itemSprite;
            itemParadeItem.m_enableIndex = m_items[i].enableIndex;
            itemSprite.gameObject.layer = Layer.NON_INTERACTIVE;
            BoxCollider itemCollider = itemSprite.GetComponent<BoxCollider>();
            // The collider matches the large sprite's UV size.
            itemCollider.size = new Vector3(itemSprite.m_spriteUV.size.x, itemSprite.m_spriteUV.size.y, 0);
            itemSprite.animation.Play();
            // Items appear one at a time, each waiting for its own clip.
            yield return new WaitForSeconds(itemSprite.animation.clip.length);
            itemSprite.gameObject.layer = Layer.DEFAULT;
        }
    }
}
[System.Serializable]
public class ItemParadePair {
    public InventoryItem item;
    public SpriteUV largeSprite;
    public int enableIndex;
}
