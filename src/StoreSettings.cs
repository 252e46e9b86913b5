/*
 * On first access, loads the StoreSettings asset at "Build Settings/StoreSettings" in Resources
 * and exposes its chosen StoreKind. Store.Awake compares that kind with each store's own kind, so
 * only the matching store object stays active. If the asset is missing, a fresh instance is used,
 * and its m_activeStore keeps the default None.
 */
using UnityEngine;

/// <summary>
/// Reads settings from a file in the resources folder 
/// </summary>
public class StoreSettings : ScriptableObject
{
    public enum StoreKind
    {
        None,
        IOS,
        AndroidGoogle,
        KindleFire
    }
    
    public const string kStoreSettingsFile = "StoreSettings";
    
    protected static StoreSettings m_instance;
    
    protected static StoreKind[] m_android = new[] { StoreKind.None, StoreKind.AndroidGoogle, StoreKind.KindleFire };
    protected static StoreKind[] m_ios = new[] { StoreKind.None, StoreKind.IOS };
    protected static StoreKind[] m_general = new[] { StoreKind.None };
    
    [SerializeField]
    protected StoreKind m_activeStore;
    
    protected static StoreSettings Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Resources.Load("Build Settings/" + kStoreSettingsFile, typeof(StoreSettings)) as StoreSettings;
                if (!m_instance) 
                {
                    Debug.LogError("Could not find StoreSettings in Resources! Default values used all around!");
                    m_instance = CreateInstance<StoreSettings>();
                }
            }
            return m_instance;
        }
    }

    public static StoreKind ActiveStoreKind { get { return Instance.m_activeStore; } }
}
