/*
 * Holds three serialized switches (library enabled, ads disabled, support URL) in an asset under
 * Resources "Build Settings/BFGLibSettings". The first read of any static property loads it. If it
 * is missing, an error is logged and a fresh instance with default field values is used.
 */
using UnityEngine;

public class BFGLibSettings : ScriptableObject
{
    public const string kBFGLibSettingsFile = "BFGLibSettings";
    /// <summary>
    /// Cached asset, shared by all static getters.
    /// </summary>
    protected static BFGLibSettings m_instance;

    [SerializeField]
    protected bool m_enableBFGLib;

    [SerializeField]
    protected bool m_disableAds;

    [SerializeField]
    protected string m_supportUrl;

    protected static BFGLibSettings Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Resources.Load("Build Settings/" + kBFGLibSettingsFile, typeof(BFGLibSettings)) as BFGLibSettings;
                // Unity's bool conversion treats a failed or destroyed load as missing.
                if (!m_instance)
                {
                    Debug.LogError("Could not find BFGLibSettings in Resources! Default values used all around!");
                    m_instance = ScriptableObject.CreateInstance<BFGLibSettings>();
                }
            }
            return m_instance;
        }
    }

    public static bool EnableBFGLib
    {
        get { return Instance.m_enableBFGLib; }
    }

    public static bool DisableAds
    {
        get { return Instance.m_disableAds; }
    }

    public static string SupportUrl
    {
        get { return Instance.m_supportUrl; }
    }
}
