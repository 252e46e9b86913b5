// Stand-in for Unity's WWW, AssetBundle and Caching, as the asset bundle server the Sideloader
// downloads from. No network: an address is served by its file name from a local folder
// (WWW.ServerFolder, set by the host or from the environment variable BUNDLE_SERVER_PATH). A file
// present there "downloads" over DownloadSeconds (progress 0..1, then isDone) into an AssetBundle
// holding the assets the host registered for that file name (AssetBundle.Register); a missing file
// gives an error. A loaded bundle is cached (in memory) for its address and version, and stays loaded
// until Unload: loading the same file again meanwhile gives an error, as in the engine. The HEAD
// requests Sideloader makes through System.Net.WebRequest for http/https addresses are answered by
// the same folder (BundleServer, installed by the host before anything runs), so no outside
// address is ever contacted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

#pragma warning disable SYSLIB0014

namespace UnityEngine
{
	public class WWW
	{
		public static string ServerFolder = Environment.GetEnvironmentVariable("BUNDLE_SERVER_PATH");
		const float DownloadSeconds = 0.1f;

		string m_url;
		int m_version;
		float m_startTime;
		AssetBundle m_assetBundle;

		WWW(string url, int version)
		{
			m_url = url;
			m_version = version;
			m_startTime = Time.time;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, version);
		}

		// Frees the download (nothing is held here); a bundle taken from it stays loaded.
		public void Dispose() { }

		public float progress { get { return Mathf.Clamp01((Time.time - m_startTime) / DownloadSeconds); } }

		public bool isDone { get { return progress >= 1f; } }

		public string error
		{
			get
			{
				if (!isDone)
					return null;
				if (m_assetBundle == null && AssetBundle.s_loaded.Contains(BundleServer.FileName(m_url)))
					return "Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle.";
				if (Caching.IsVersionCached(m_url, m_version))
					return null;
				if (string.IsNullOrEmpty(ServerFolder))
					return "Couldn't connect to server";
				if (!File.Exists(BundleServer.LocalPath(m_url)))
					return "404 Not Found";
				return null;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && isDone && error == null)
				{
					Caching.Add(m_url, m_version);
					m_assetBundle = new AssetBundle(BundleServer.FileName(m_url));
					AssetBundle.s_loaded.Add(m_assetBundle.name);
				}
				return m_assetBundle;
			}
		}
	}

	public class AssetBundle : Object
	{
		internal static Dictionary<string, Dictionary<string, Object>> s_assets = new Dictionary<string, Dictionary<string, Object>>();
		internal static HashSet<string> s_loaded = new HashSet<string>();

		string m_fileName;

		internal AssetBundle(string fileName)
		{
			m_fileName = fileName;
			name = fileName;
		}

		// Host call: the bundle file of that name holds this asset under assetName.
		public static void Register(string bundleFileName, string assetName, Object asset)
		{
			if (!s_assets.ContainsKey(bundleFileName))
				s_assets[bundleFileName] = new Dictionary<string, Object>();
			s_assets[bundleFileName][assetName] = asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			s_loaded.Remove(m_fileName);
		}

		public Object Load(string name, Type type)
		{
			Dictionary<string, Object> assets;
			Object asset;
			if (!s_assets.TryGetValue(m_fileName, out assets) || !assets.TryGetValue(name, out asset))
				return null;
			return Resources.As(asset, type);
		}
	}

	public static class Caching
	{
		static HashSet<string> s_cached = new HashSet<string>();

		public static bool IsVersionCached(string url, int version)
		{
			return s_cached.Contains(url + "#" + version);
		}

		// Host call (Unity's own): empties the cache.
		public static bool CleanCache()
		{
			s_cached.Clear();
			return true;
		}

		internal static void Add(string url, int version)
		{
			s_cached.Add(url + "#" + version);
		}
	}

	// Answers WebRequests to http and https addresses from the server folder: a HEAD gives the
	// local file's Content-Length, a missing file a 404. Nothing leaves the machine.
	internal class BundleServer : WebRequest, IWebRequestCreate
	{
		Uri m_uri;
		string m_method = "GET";

		internal static void Install()
		{
			WebRequest.RegisterPrefix("http://", new BundleServer());
			WebRequest.RegisterPrefix("https://", new BundleServer());
		}

		internal static string FileName(string address)
		{
			string path = address.Split('?', '#')[0];
			return path.Substring(Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\')) + 1);
		}

		internal static string LocalPath(string address)
		{
			return Path.Combine(WWW.ServerFolder ?? string.Empty, FileName(address));
		}

		WebRequest IWebRequestCreate.Create(Uri uri)
		{
			BundleServer request = new BundleServer();
			request.m_uri = uri;
			return request;
		}

		public override string Method { get { return m_method; } set { m_method = value; } }

		public override WebResponse GetResponse()
		{
			string path = LocalPath(m_uri.AbsolutePath);
			if (string.IsNullOrEmpty(WWW.ServerFolder) || !File.Exists(path))
				throw new WebException("The remote server returned an error: (404) Not Found.");
			return new Response(new FileInfo(path).Length);
		}

		class Response : WebResponse
		{
			WebHeaderCollection m_headers = new WebHeaderCollection();

			public Response(long length) { m_headers.Add("Content-Length", length.ToString()); }

			public override WebHeaderCollection Headers { get { return m_headers; } }
			public override void Close() { }
		}
	}
}
