/*
 * Loads the asset bundles named in the sideload settings, either from cache or by download: one
 * game-init bundle plus the scene bundles. The loaded bundles are kept in static fields for the
 * rest of the game. One component instance, registered in Awake, runs the coroutines and draws an
 * IMGUI screen driven by a shared loading state. That screen shows a prompt before the first
 * download, a percentage while downloading and a retry prompt after an error. When every bundle is
 * cached, loading starts at once with no prompt; otherwise the state waits at Initial until the
 * player presses the button.
 */
using UnityEngine;
using System.Collections;
using System.Net;

[AddComponentMenu( "Android/Sideloader" )]
public class Sideloader : MonoBehaviour 
{
	[Localizable]
	public const string kInitialBody = "This game requires a one-time download from the Internet. Please make sure you have an active WiFi connection before proceeding.";
	[Localizable]
	public const string kInitialButton = "Download";
	[Localizable]
	public const string kDownloadingBody = "Downloading ...";
	[Localizable]
	public const string kErrorBody = "A problem occurred while downloading game files. Please make sure you have an active WiFi connection and sufficent free space, then try again.";
	[Localizable]
	public const string kErrorButton = "Retry";

	[SerializeField] protected GUISkin m_guiSkin;

	protected static AssetBundle m_gameInitBundle;
	/// <summary>
	/// Sized in Awake to the number of scene bundles, with slot i holding scene bundle i once it
	/// has loaded.
	/// </summary>
	protected static AssetBundle[] m_bundles;
	protected static LoadingState m_state;
	protected static float m_progress;
	protected static float[] m_progressHistory;
	/// <summary>
	/// Byte sizes, with the game-init bundle at index 0 and scene bundle i at index i+1. A bundle
	/// that was already cached has size 0, and -1 marks a failed size request.
	/// </summary>
	protected static int[] m_bundleFileSizes;
	/// <summary>
	/// This is -1 while the game-init bundle loads, then the index of the scene bundle being
	/// loaded.
	/// </summary>
	protected static int m_currentIndex;
	
	[SerializeField] protected float m_displayWidth = 400;
	
	public static AssetBundle GameInitBundle
	{
		get 
		{
			if( !m_gameInitBundle )
			{
				Debug.LogError( "Attempted to access GameInitBundle before it was loaded!" );
			}
			return m_gameInitBundle;
		}
	}
	
	protected static Sideloader m_instance = null;

	// intended to be called once at the beginning of the game
	public static Coroutine SideloadIfNecessary()
	{
		if( !m_instance )
		{
			Debug.LogError( "No Sideloader instance" );
			return null;
		}
		// The coroutine is static but must run on a component, which is why a missing instance
		// returns null.
		return m_instance.StartCoroutine( SideloadIfNecessaryCoroutine() );
	}

	protected static IEnumerator SideloadIfNecessaryCoroutine()
	{
		if( !SideloadSettings.EnableSideloading )
		{
			Debug.Log( "Sideloading is disabled" );
			yield break;
		}

		if( m_state == LoadingState.Complete )
		{
			Debug.Log( "Sideloading already done" );
			yield break;
		}

		if( m_instance.AllDataCached )
		{
			Debug.Log( "Sideloading from cache" );
			yield return m_instance.StartCoroutine( Sideload() );
			// If the cached load ends in Error, this loop keeps waiting while the error screen
			// offers a retry.
			while( m_state != LoadingState.Complete )
				yield return null;

		}
		else
		{
			Debug.Log( "Sideloading from internet" );
			// Initial only shows the download prompt. The download itself starts from the button
			// in InitialGUI, and this coroutine just waits for Complete.
			m_state = LoadingState.Initial;
			while( m_state != LoadingState.Complete )
				yield return null;
			yield break;
		}
	}

	protected bool AllDataCached
	{
		get
		{
			// The result is true only if the game-init bundle and every scene bundle are cached at
			// version 0.
			bool ret = true;
			ret &= IsCached( SideloadSettings.GameInitBundleName );
			for( int i = 0; i < SideloadSettings.SceneBundleNames.Length; ++i )
			{
				ret &= IsCached( SideloadSettings.SceneBundleNames[ i ] );
			}
			return ret;
		}
	}

	protected bool IsCached( string bundle )
	{
		// Version 0 matches the version passed to LoadFromCacheOrDownload in GetBundle, so this
		// check and the load agree.
		return Caching.IsVersionCached( SideloadSettings.RootURL + bundle, 0 );
	}

	protected void Awake()
	{
		if( m_instance )
		{
			Debug.LogError( "There is already a sideloader instance!" );
		}
		// After the error, a second instance still replaces the first.
		m_instance = this;
		
		m_bundles = new AssetBundle[ SideloadSettings.SceneBundleNames.Length ];
	}
	
	protected static IEnumerator Sideload()
	{
		// This is checked before anything loads, so a fully cached run sets Disabled and draws no
		// GUI at all.
		bool allDataWasCached = m_instance.AllDataCached;

		// A loaded bundle can't be loaded again, so what an earlier, failed run loaded is
		// unloaded first.
		if( m_gameInitBundle )
		{
			m_gameInitBundle.Unload( false );
		}
		foreach( AssetBundle bundle in m_bundles )
		{
			if( bundle )
			{
				bundle.Unload( false );
			}
		}

		m_currentIndex = -1;
		if (allDataWasCached)
		{
			m_state = LoadingState.Disabled;
		}
		else
		{
			m_state = LoadingState.Downloading;

			// compute file sizes
			m_bundleFileSizes = new int[ SideloadSettings.SceneBundleNames.Length + 1 ];
			if( !m_instance.IsCached( SideloadSettings.GameInitBundleName ) )
			{
				m_bundleFileSizes [ 0 ] = GetSizeOfBundle( SideloadSettings.GameInitBundleName );
			}
			for( int i = 0; i < SideloadSettings.SceneBundleNames.Length; ++i )
			{
				if( !m_instance.IsCached( SideloadSettings.SceneBundleNames[ i ] ) )
				{
					m_bundleFileSizes [ i + 1 ] = GetSizeOfBundle ( SideloadSettings.SceneBundleNames [ i ] );
				}
			}
		}
		
		string loadError = null;
		// GetBundle reports through a callback because a coroutine cannot return a value. The
		// lambda stores the bundle in the static field and the error in this local.
		yield return m_instance.StartCoroutine( GetBundle( 
		                                      SideloadSettings.GameInitBundleName, 
		                                      ( x, y ) => {
														m_gameInitBundle = x;
														loadError = y;
		                                      } ) );

		if( loadError != null )
		{
			m_state = LoadingState.Error;
			yield break;
		}

		m_currentIndex = 0;
		while( m_currentIndex < SideloadSettings.SceneBundleNames.Length )
		{
			yield return m_instance.StartCoroutine( GetBundle( 
			                                  		SideloadSettings.SceneBundleNames[ m_currentIndex ], 
			                                  		( x, y ) => {
															// The callback runs before m_currentIndex is
															// incremented, so the bundle lands in the slot
															// currently being loaded.
															m_bundles[ m_currentIndex ] = x;
															loadError = y;
			                                  		} ) );
			if( loadError != null )
			{
				m_state = LoadingState.Error;
				yield break;
			}
			++m_currentIndex;
		}

		m_state = LoadingState.Complete;
	}
	
	protected static IEnumerator GetBundle( string name, System.Action< AssetBundle, string > resultHandler )
	{
		string address = SideloadSettings.RootURL + name;
		// Using the same address and version 0 lets Unity's cache serve a bundle that was
		// downloaded before.
		WWW www = WWW.LoadFromCacheOrDownload( address, 0 );
		while( !www.isDone )
		{
			// This tracks only the current bundle, from 0 to 1. DownloadingGUI combines it with
			// the per-file sizes.
			m_progress = www.progress;
			yield return null;
		}

		if( www.error != null )
		{
			Debug.LogError( www.error );
		}
		// The handler runs even on error, and the caller decides from the error string whether to
		// stop.
		resultHandler( www.assetBundle, www.error );
		www.Dispose();
	}

	protected enum LoadingState {
		Disabled,
		Initial,
		Downloading,
		Complete,
		Error
	}

	protected void OnGUI()
	{
		// Disabled is both the default before any sideload and the state of a fully cached load.
		// Complete reaches the switch but matches no case, so nothing is drawn then either.
		if( m_state == LoadingState.Disabled )
			return;

		GUI.skin = m_instance.m_guiSkin;
		GUI.matrix = SystemGUI.AdjustedMatrix ;

		switch( m_state )
		{
		case LoadingState.Initial:
			InitialGUI();
			break;
		case LoadingState.Downloading:
			DownloadingGUI();
			break;
		case LoadingState.Error:
			ErrorGUI();
			break;
		}
	}
	
	protected void InitialGUI()
	{
		SystemGUI.StartFlexibleCenteredBox( m_displayWidth );
		if( GUILayout.Button( LocalText.Get( kInitialButton ) ) )
		{
			// When a download is needed, Sideload sets Downloading before its first yield, so this
			// prompt is replaced on the next GUI pass.
			m_instance.StartCoroutine( Sideload() );
		}
		GUILayout.Label( LocalText.Get( kInitialBody ) );
		SystemGUI.EndFlexibleCenteredBox();
	}

	protected void DownloadingGUI()
	{
		SystemGUI.StartFlexibleCenteredBox( m_displayWidth );
		GUILayout.Label( LocalText.Get( kDownloadingBody ) );
		float percentage = NormalizedFileProgress( 
		                                          m_bundleFileSizes,
		                                          m_currentIndex + 1,
		                                          m_progress
		                                        );
		if( percentage >= 0.0f )
		{
			GUILayout.Label( percentage.ToString("P0") );
		}
		SystemGUI.EndFlexibleCenteredBox();
	}

	protected void ErrorGUI()
	{
		SystemGUI.StartFlexibleCenteredBox( m_displayWidth );
		if( GUILayout.Button( LocalText.Get( kErrorButton ) ) )
		{
			m_instance.StartCoroutine( Sideload() );
		}
		GUILayout.Label( LocalText.Get( kErrorBody ) );
		SystemGUI.EndFlexibleCenteredBox();
	}

	// Returns -1 if we couldn't get the file size
	protected static int GetSizeOfBundle( string bundleName )
	{
		try
		{
			WebRequest request = WebRequest.Create( SideloadSettings.RootURL + bundleName );
			request.Method = "HEAD";
			WebResponse response = request.GetResponse();
			int ret = -1;
			// When the header is missing or not a number, TryParse sets ret to 0, so that bundle
			// counts as size zero in the byte total.
			int.TryParse( response.Headers.Get( "Content-Length" ), out ret );
			response.Close();
			return ret;
		}
		catch 
		{
			// Any exception from the request yields -1, which makes NormalizedFileProgress count
			// files instead of bytes.
			return -1;
		}
	}

	// Ratio of completed bytes to total bytes
	protected static float NormalizedFileProgress( int[] fileSizes, int filesCompleted, float currentProgress )
	{
		int totalSize = 0;
		int completedSize = 0;
		for( int i = 0; i < fileSizes.Length; ++i )
		{
			if( fileSizes[ i ] < 0 )
			{
				// Found an unknown size
				return ( filesCompleted + currentProgress ) / fileSizes.Length;
			}
			totalSize += fileSizes[ i ];
			if( i < filesCompleted )
			{
				completedSize += fileSizes[ i ];
			}
			if( i == filesCompleted )
			{
				// Example: sizes {100, 200, 300}, filesCompleted 1 and progress 0.5 give completed
				// 100 + 100 = 200 of 600, about 33%.
				completedSize += ( int ) ( fileSizes[ i ] * currentProgress );
			}
		}
		if( totalSize > 0 )
		{
			return ( float ) completedSize / ( float ) totalSize;
		}
		else
		{
			// If every size is zero, as when all bundles were cached at the start, progress is
			// reported as full.
			return 1.0f;
		}
	}
}
