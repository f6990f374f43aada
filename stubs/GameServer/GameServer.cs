// Stands in for the game's server: one loopback HTTP server that is the static host and the API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;

public partial class GameServer : IDisposable
{
	// The folder served as the static host: the project's static/.
	public readonly string StaticDir;
	// Base address, e.g. http://127.0.0.1:5080; set by Start.
	public string Url { get; private set; }
	// When set, every API call answers maintenance (reply 0) with MaintenanceMessage.
	public volatile bool Maintenance;
	public string MaintenanceMessage = "Under maintenance";

	HttpListener listener;
	// The accounts file in the folder the starter named (null: the accounts live in memory only), and its text as last written.
	readonly string accountsFile;
	string savedAccounts;
	static readonly JsonSerializerOptions AccountFields = new JsonSerializerOptions { IncludeFields = true };

	// dataDir, if given, keeps the accounts in its server-accounts.json from one run to the next.
	public GameServer(string dataDir = null)
	{
		StaticDir = FindStaticDir();
		MapApi();
		if (dataDir == null) return;
		accountsFile = Path.Combine(dataDir, "server-accounts.json");
		if (!File.Exists(accountsFile)) return;
		foreach (Account a in JsonSerializer.Deserialize<List<Account>>(savedAccounts = File.ReadAllText(accountsFile), AccountFields))
		{
			// The player data back in the shapes MiniJSON gives the handlers.
			a.Data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(JsonSerializer.Serialize(a.Data));
			accounts[a.Pid] = a;
		}
	}

	// static/ beside the build output, the working folder or this source file, whichever is found first.
	static string FindStaticDir([CallerFilePath] string source = "")
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string dir = Path.Combine(d.FullName, "static");
				if (File.Exists(Path.Combine(dir, "update.csv"))) return dir;
			}
		}
		throw new DirectoryNotFoundException("static/ not found");
	}

	// Listens on a free port of 127.0.0.1 and serves requests one at a time on a background thread.
	public void Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;
		listener = new HttpListener();
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		new Thread(Loop) { IsBackground = true, Name = "GameServer" }.Start();
	}

	public void Dispose()
	{
		if (listener != null) listener.Close();
		listener = null;
	}

	void Loop()
	{
		HttpListener l = listener;
		while (true)
		{
			HttpListenerContext c;
			try { c = l.GetContext(); }
			catch (Exception) { return; }
			try { Serve(c); }
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + c.Request.Url.AbsolutePath + ": " + e);
				c.Response.StatusCode = 500;
			}
			c.Response.Close();
		}
	}

	void Serve(HttpListenerContext c)
	{
		string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath);
		byte[] body = null;
		if (c.Request.HttpMethod == "POST" && path.StartsWith("/jp/api/"))
		{
			MemoryStream ms = new MemoryStream();
			c.Request.InputStream.CopyTo(ms);
			body = Api(path.Substring("/jp/api/".Length).Trim('/'), ms.ToArray());
		}
		else if (c.Request.HttpMethod == "GET")
		{
			body = Static(path.TrimStart('/'));
		}
		if (body == null)
		{
			c.Response.StatusCode = 404;
			return;
		}
		c.Response.ContentType = "application/octet-stream";
		c.Response.ContentLength64 = body.Length;
		c.Response.OutputStream.Write(body, 0, body.Length);
	}

	byte[] Static(string rel)
	{
		string file = Path.Combine(StaticDir, rel);
		if (!File.Exists(file)) return null;
		// Files under data/ are stored by the client as they come and read with Dynolib.ZipDecode.
		if (rel.StartsWith("data/")) return Zip(File.ReadAllText(file));
		return File.ReadAllBytes(file);
	}

	byte[] Api(string name, byte[] body)
	{
		Func<Dictionary<string, object>, Dictionary<string, object>> handler;
		if (!handlers.TryGetValue(name, out handler)) return null;
		Dictionary<string, object> q = MiniJSON.Json.Deserialize(Dynolib.ZipDecodeBytes(body)) as Dictionary<string, object>;
		Dictionary<string, object> r;
		lock (accounts)
		{
			r = Maintenance ? Reply(0, "mainte_msg", MaintenanceMessage) : handler(q ?? new Dictionary<string, object>());
			string text = accountsFile == null ? null : JsonSerializer.Serialize(accounts.Values, AccountFields);
			if (text != savedAccounts) File.WriteAllText(accountsFile, savedAccounts = text);
		}
		return Zip(MiniJSON.Json.Serialize(r));
	}

	static byte[] Zip(string text)
	{
		return Dynolib.ZipEncodeStr(text, Dynolib.ZIP_KEY);
	}
}
