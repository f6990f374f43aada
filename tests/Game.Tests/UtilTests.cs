/*
 * Exercises Dynolib's zip encoding through the API connector, the save file and the master loader,
 * and Clicker through an InformationCell's button. GAME_DATA_DIR points saves at a folder kept per
 * process, and GAME_SERVER at a loopback server that answers one request. The constructor and
 * Dispose both reset the engine host and re-enable Clicker, so each test starts and leaves with
 * taps accepted. Masters are written zipped into a temporary folder for each test instance, which
 * Dispose deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The game's own utilities (Dynolib, Zenlavan, Clicker) through their callers.
public class UtilTests : IDisposable
{
	// DataMgr fixes its save path on first use, so the data folder lives as long as the run.
	static readonly string DataDir = Path.Combine(Path.GetTempPath(), "util-tests-" + Environment.ProcessId);
	/// <summary>
	/// The trailing slash matters: the helpers append "data" to this path by plain concatenation.
	/// </summary>
	readonly string mastersDir = Path.Combine(Path.GetTempPath(), "util-masters-" + Guid.NewGuid().ToString("N")) + "/";
	/// <summary>
	/// Tests overwrite GAME_SERVER for the whole process; Dispose puts this value back.
	/// </summary>
	readonly string oldServer = Environment.GetEnvironmentVariable("GAME_SERVER");

	public UtilTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		EngineHost.Reset();
		Clicker.SetEnabled(true);
	}

	public void Dispose()
	{
		Clicker.SetEnabled(true);
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("GAME_SERVER", oldServer);
		// The folder exists only if WriteZippedMasters ran, so a failed delete is ignored.
		try { Directory.Delete(mastersDir, true); } catch { }
	}

	static string StaticData([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "static", "data"));
	}

	// A one-request server on loopback: the answer gets the decoded request body.
	internal static string Serve(Func<string, byte[]> answer, out Task served)
	{
		// Port 0 lets the system pick a free port; the probe is stopped so the HttpListener can
		// bind that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port + "/";
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		served = Task.Run(() =>
		{
			// GetContext blocks until the one request arrives, so the served task completes only
			// after it has been answered.
			HttpListenerContext ctx = listener.GetContext();
			var body = new MemoryStream();
			ctx.Request.InputStream.CopyTo(body);
			// Only the request is unzipped here; the reply bytes go out as answer returns them, so
			// answer must encode them itself.
			byte[] reply = answer(Dynolib.ZipDecodeBytes(body.ToArray()));
			ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			ctx.Response.Close();
			listener.Stop();
		});
		return url;
	}

	static Dictionary<string, object> Send(APIConnecter conn, out bool success)
	{
		bool done = false, ok = false;
		Dictionary<string, object> resp = null;
		conn.StartCoroutine(conn.connect((s, r) => { done = true; ok = s; resp = r; }));
		// The connector's coroutine advances only as frames are stepped; 30 frames is the limit
		// before the test fails.
		for (int i = 0; i < 30 && !done; i++) EngineHost.Step();
		Assert.True(done);
		success = ok;
		return resp;
	}

	[Fact]
	public async Task ApiRequestAndReplyBodiesAreZippedBothWays()
	{
		string received = null;
		Task served;
		Environment.SetEnvironmentVariable("GAME_SERVER", Serve(json =>
		{
			received = json;
			return Dynolib.ZipEncodeStr("{\"reply_flag\":1,\"name\":\"勇者\"}", Dynolib.ZIP_KEY);
		}, out served));

		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_MAINTENANCE);
		conn.AddField("pid", "42");
		bool success;
		Dictionary<string, object> resp = Send(conn, out success);
		// Awaiting served makes sure received was set before it is read.
		await served;

		var sent = MiniJSON.Json.Deserialize(received) as Dictionary<string, object>;
		Assert.Equal("42", sent["pid"]);
		// The connector adds app_ver by itself; the test only added pid.
		Assert.True(sent.ContainsKey("app_ver"));
		Assert.True(success);
		Assert.Equal(1L, Convert.ToInt64(resp["reply_flag"]));
		Assert.Equal("勇者", resp["name"]);
	}

	[Fact]
	public void ApiReplyThatIsNotZippedFails()
	{
		Task served;
		Environment.SetEnvironmentVariable("GAME_SERVER", Serve(json => System.Text.Encoding.UTF8.GetBytes("{\"reply_flag\":1}"), out served));

		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_MAINTENANCE);
		bool success;
		Send(conn, out success);

		Assert.False(success);
	}

	[Fact]
	public void DataMgrSavesAndLoadsThePlayerThroughTheZippedFile()
	{
		Player.Init(true);
		Player.Gold = 4321;
		Player.SaveAll();
		Assert.True(DataMgr.SaveImmediate(1));
		Assert.True(DataMgr.HasSaveData());

		// Changed in memory only: Load must bring back what the file holds.
		DataMgr.SetInt("Gold", 1);
		DataMgr.Load();
		Assert.False(DataMgr.IsLoadError());
		// Gold is zeroed so that only Player.Load can bring back 4321.
		Player.Gold = 0;
		Assert.True(Player.Load());
		Assert.Equal(4321, Player.Gold);
	}

	[Fact]
	public void DataMgrLoadWithoutSaveFileIsNoData()
	{
		DataMgr.ClearAll();
		Assert.False(DataMgr.HasSaveData());

		DataMgr.Load();

		Assert.False(DataMgr.IsLoadError());
		// Without a save file, Load is no error and an unset key reads as an empty string.
		Assert.Equal(string.Empty, DataMgr.GetString("Gold"));
	}

	[Fact]
	public void ClickerReturnsTheTappedObject()
	{
		var cell = new GameObject("Cell").AddComponent<InformationCell>();
		cell.CellButtonContinue = new GameObject("Continue");
		var other = new GameObject("Other");
		EngineHost.Step();

		// A tap on another object must leave the cell unpressed.
		EngineHost.Tap(other);
		EngineHost.Step();
		Assert.False(cell.isButtonDown);
		EngineHost.Step();	// the touch is released

		EngineHost.Tap(cell.CellButtonContinue);
		EngineHost.Step();
		Assert.True(cell.isButtonDown);
	}

	[Fact]
	public void ClickerReturnsNullWhileDisabled()
	{
		var cell = new GameObject("Cell").AddComponent<InformationCell>();
		cell.CellButtonContinue = new GameObject("Continue");
		EngineHost.Step();

		// While Clicker is disabled the tap reaches no object, so the cell is never pressed.
		Clicker.SetEnabled(false);
		EngineHost.Tap(cell.CellButtonContinue);
		EngineHost.Step();

		Assert.False(cell.isButtonDown);
	}

	// Writes the plain master CSVs zipped, as the server stand-in serves them and the boot stores them.
	string WriteZippedMasters()
	{
		string path = mastersDir;
		Directory.CreateDirectory(path + "data");
		foreach (string csv in Directory.GetFiles(StaticData(), "*.csv"))
		{
			// Each CSV keeps its file name under data/ and is encoded with ZIP_KEY.
			File.WriteAllBytes(path + "data/" + Path.GetFileName(csv), Dynolib.ZipEncodeStr(File.ReadAllText(csv), Dynolib.ZIP_KEY));
		}
		return path;
	}

	static void Drain(IEnumerator e)
	{
		// Runs the coroutine to its end on the test thread, without stepping the engine.
		while (e.MoveNext()) { }
	}

	[Fact]
	public void MasterDataManagerReadsZippedMasterFiles()
	{
		string path = WriteZippedMasters();

		Drain(MasterDataManager.LoadCSV(path));

		Assert.False(MasterDataManager.IsError);
		string first = File.ReadAllLines(Path.Combine(StaticData(), "Hound_Data_Skill.csv"))[0];
		// Skill 0's name is the second field of the first line of the skill CSV.
		Assert.Equal(first.Split(',')[1], SkillMaster.GetName(0));
	}

	[Fact]
	public void MasterDataManagerFailsOnAMissingMasterFile()
	{
		string path = WriteZippedMasters();
		// With this one master gone, the whole load reports IsError.
		File.Delete(path + "data/Hound_Data_RankTitle.csv");

		Drain(MasterDataManager.LoadCSV(path));

		Assert.True(MasterDataManager.IsError);
	}
}
