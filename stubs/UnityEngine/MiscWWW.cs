// Stand-in for Unity's WWW downloads and AssetBundle: only file: addresses are read, there is no network.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string url;
		Texture2D tex;
		AssetBundle bundle;

		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			bytes = new byte[0];
			if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				error = "Could not resolve host: " + url;
				return;
			}
			try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
			catch (Exception e) { error = "Couldn't open file: " + e.Message; }
		}

		// Unity gives an 8x8 placeholder when the download failed or is no picture.
		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = Texture.FromPng(error == null ? bytes : null);
					tex.name = url;
				}
				return tex;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null) bundle = new AssetBundle();
				return bundle;
			}
		}

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		internal AssetBundle() { }

		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
