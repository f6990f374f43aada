// Stands in for the Unity engine: WWW, real HTTP done synchronously (the game's two hosts go to GAME_SERVER).
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly string[] GameHosts = { "android.game-host.example", "static.android.game-host.example" };
		static readonly HttpClient client = new HttpClient();

		AssetBundle bundle;

		public string url { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public Texture2D texture { get { return new Texture2D(); } }

		// The bundle's content is a placeholder: there is no art.
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null) bundle = new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath));
				return bundle;
			}
		}

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Fetch(postData, headers);
			isDone = true;
		}

		WWW(string url, bool local)
		{
			this.url = url;
			isDone = true;
		}

		// A local bundle file is missing art, so it loads as a placeholder bundle.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return url.StartsWith("file://") ? new WWW(url, true) : new WWW(url);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}

		void Fetch(byte[] postData, Hashtable headers)
		{
			string target = Route(url);
			if (target == null)
			{
				error = "GAME_SERVER is not set";
				return;
			}
			try
			{
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (DictionaryEntry h in headers)
					{
						string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
						if (!req.Headers.TryAddWithoutValidation(k, v) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(k, v);
					}
				}
				using (HttpResponseMessage res = client.Send(req))
				{
					var buf = new MemoryStream();
					res.Content.ReadAsStream().CopyTo(buf);
					bytes = buf.ToArray();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// The game's hosts map to the GAME_SERVER base address, keeping path and query; null when it is unset.
		static string Route(string address)
		{
			Uri u;
			if (!Uri.TryCreate(address, UriKind.Absolute, out u) || Array.IndexOf(GameHosts, u.Host) < 0) return address;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return null;
			return server.TrimEnd('/') + u.PathAndQuery;
		}

		public void Dispose()
		{
		}
	}

	public sealed class AssetBundle : Object
	{
		Object main;

		internal AssetBundle(string name)
		{
			this.name = name;
		}

		public Object mainAsset
		{
			get
			{
				if (main == null) main = Resources.Load(name);
				return main;
			}
		}

		// Objects loaded earlier stay alive (placeholders are shared).
		public void Unload(bool unloadAllLoadedObjects)
		{
			main = null;
		}
	}
}
