/*
 * Exposes sideloading configuration as static read-only properties, all backed by one lazily
 * loaded settings asset. On first access the asset is read from Resources at "Build
 * Settings/SideloadSettings". If that fails, an error is logged and a blank instance with default
 * field values is cached in its place, so the load is not retried.
 */
using UnityEngine;

public class SideloadSettings : ScriptableObject 
{
	public const string kSideloadSettingsFile = "SideloadSettings";
	protected static SideloadSettings m_instance;

	[SerializeField] protected bool m_enableSideloading;
	[SerializeField] protected string m_rootURL;
	/// <summary>
	/// These arrays start empty rather than null, so length checks and loops over bundle names work
	/// on a default instance.
	/// </summary>
	[SerializeField] protected string[] m_gameInitPrefabNames = new string[0];
	[SerializeField] protected string m_gameInitBundleName;
	[SerializeField] protected string[] m_sceneBundleNames = new string[0];

	protected static SideloadSettings Instance {
		get {
			if( m_instance == null ) {
				m_instance = Resources.Load( "Build Settings/" + kSideloadSettingsFile, typeof( SideloadSettings ) ) as SideloadSettings;
				if( !m_instance ) {
					Debug.LogError( "Could not find SideloadSettings in Resources! Default values used all around!" );
					// A blank instance keeps callers working with default field values; its arrays
					// are empty.
					m_instance = CreateInstance< SideloadSettings >();
				}
			}
			return m_instance;
		}
	}

	public static bool EnableSideloading {
		get {
			return Instance.m_enableSideloading;
		}
	}

	public static string RootURL {
		get {
			// Bundle addresses are built by plain concatenation of this root and a bundle name, in
			// both the cache checks and the downloads.
			return Instance.m_rootURL;
		}
	}

	/// <summary>
	/// The properties return the asset's own array objects, so writes by a caller change the shared
	/// settings.
	/// </summary>
	public static string[] GameInitPrefabNames {
		get {
			return Instance.m_gameInitPrefabNames;
		}
	}

	public static string GameInitBundleName {
		get {
			return Instance.m_gameInitBundleName;
		}
	}

	public static string[] SceneBundleNames {
		get {
			return Instance.m_sceneBundleNames;
		}
	}
}
