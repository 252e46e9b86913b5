using UnityEngine;

/// <summary>
/// In app purchase feature requires a button to be displayed at the end of a game's
/// level

/// There are 2 possible scenarios in this case :-
/// 
/// 1. Level 3 has the lock and level4 is the next scene and in this case
///     A "Unlock Full Version" button would be displayed
///     
/// 2. Level 4 has the lock and the game ends after the level ends and the player
///     would see no more levels unlocked. In this case the button will just pop up something
///     like, "Want to unlock the levels you already played through? Buy Now"
/// </summary>

[AddComponentMenu("Utilities/Full Version Upgrade")]
public class FullVersionUpgrade : MonoBehaviour
{
    
    // Localizable

    [Localizable] public const string kWaitingForStore = "Waiting for Store...";
    [Localizable] public const string kStoreUnreachableError = "Unable to purchase. Make sure your internet connection is active and that you have permission to make in-app purchases.";
    [Localizable] public const string kNotYet = "Not yet";
    [Localizable] public const string kBackToTitle = "Back to Title";
    [Localizable] public const string kAlreadyPaid = "Already Paid?";
    
    // Member Variable Declarations
    
    [SerializeField]
    protected Product m_fullVersionUnlock;
    
    
    
    // style data
    public FullVersionUpgradeRects m_rects;
    public GUISkin m_guiSkin;
    
    public Texture m_waitIcon;
    
    public string m_errorLabelStyle;
    
    protected bool m_hideGUI = false;
    
    protected string m_message = null;

    public static string PayWallSceneName
    {
        get
        {
            return "Pay Wall";
        }

    }
    
    public static string TitleSceneName
    {
        get
        {
            return "Title";
        }
    }

    /// <summary>
    /// Other scenes set this before the pay wall loads. It is read only here, as the destination
    /// after a successful purchase.
    /// </summary>
    public static string NextSceneName { protected get; set; }
    
    public void OnPurchaseCompleted(Store.PurchaseState state, string message)
    {
        if (state == Store.PurchaseState.Successful)
        {
            m_hideGUI = true;
                // Set before the scene load so no purchase buttons are drawn during the
                // transition.
                SceneLoader.LoadSceneThroughWhite(NextSceneName);
        }
        else
        {
            // Error message will appear in the gui next time there is an On Draw cycle
            m_message = message; 
        }
    }
    protected void Start()
    {

        // ActiveStore is a Unity object, so a destroyed store also tests false. There is a single
        // callback slot, and assigning it replaces any earlier subscriber.
        if (Store.ActiveStore)
        {
            // receive success and cancellation events
            Store.ActiveStore.PurchaseCallback = OnPurchaseCompleted;
        }
        
    }
    
    ///<summary>
    /// Unity's GUI Ondraw Function
    /// </summary>
    protected void OnGUI()
    {
        GUI.skin = m_guiSkin;
        // Applied every frame, even when hidden. WaitingGUI's pivot math depends on this matrix.
        GUI.matrix = SystemGUI.AdjustedMatrix;
        
        if (m_hideGUI)
        {
            return;
        }
        
        // A missing or unreachable store still shows the purchase buttons. The error text is
        // rewritten every frame.
        if (!Store.ActiveStore || Store.ActiveStore.State == Store.StoreState.Unavailable)
        {
            m_message = LocalText.Get(kStoreUnreachableError);
            CanPurchaseGUI();
        }
        else if (Store.ActiveStore.State == Store.StoreState.Waiting)
        {
            WaitingGUI();
        }
        else
        {
            CanPurchaseGUI();
        }
    }
    
    protected void WaitingGUI()
    {
        // draw status text
        GUI.Label(m_rects.statusTextRect, LocalText.Get(kWaitingForStore));
        
        // Spins 300 degrees per second, driven by Time.time.
        float clockwiseAngle = -Time.time * 300f;
        Vector2 iconCenter = new Vector2(m_rects.waitIconRect.x + m_rects.waitIconRect.width / 2f, m_rects.waitIconRect.y + m_rects.waitIconRect.height / 2f);
        // RotateAroundPivot takes a screen-space pivot, so the reference-space centre is pushed
        // through GUI.matrix first.
        GUIUtility.RotateAroundPivot(clockwiseAngle, (Vector2)(GUI.matrix * (Vector4)iconCenter));
        
        
        // Waiting icon is square, so we need to fix the aspect ratio to the parent box when it was resized.
        Rect drawRect = new Rect(m_rects.waitIconRect);
        // Shrinks the axis that was stretched more, then centres it. Example: ratio (1, 2) halves
        // the height and moves y down by a quarter of the original height.
        if (SystemGUI.ResolutionRatio.x < SystemGUI.ResolutionRatio.y)
        {
            drawRect.height *= SystemGUI.ResolutionRatio.x / SystemGUI.ResolutionRatio.y;
            drawRect.y += (m_rects.waitIconRect.height - drawRect.height) / 2f;
        }
        else
        {
            drawRect.width *= SystemGUI.ResolutionRatio.y / SystemGUI.ResolutionRatio.x;        
            drawRect.x += (m_rects.waitIconRect.width - drawRect.width) / 2f;
        }
        
        GUI.DrawTexture(drawRect, m_waitIcon);
    }
    
    protected void CanPurchaseGUI()
    {
        // Drawn with empty text; its look comes entirely from the skin's "UnlockButton" style.
        if (GUI.Button(m_rects.buttonRect, string.Empty, "UnlockButton"))
        {
            Debug.Log("Contacting Store=" + StoreSettings.ActiveStoreKind + " for purchase...");
            m_fullVersionUnlock.Purchase();
        }
        
        if (GUI.Button(m_rects.notNowRect, LocalText.Get(kNotYet)))
        {
            Debug.Log(kNotYet);
            SceneLoader.LoadSceneThroughWhite(TitleSceneName);
            m_hideGUI = true;
        }
        
        // A failure message stays on screen until another failure replaces it.
        if (m_message != null)
        {
            GUI.Label(m_rects.statusTextRect, m_message, m_errorLabelStyle);
        }
        
        // Only display this button if there is an store and it supports it.
        if (Store.ActiveStore != null && Store.ActiveStore.AllowManualRestore)
        {
            if (GUI.Button(m_rects.alreadyPaidRect, LocalText.Get(kAlreadyPaid)))
            {
                Store.ActiveStore.RestoreTransactions();
            }
        }
    }
}
