/*
 * Drives APIConnecter and HspController through their callers, each test with its own data folder
 * named in GAME_DATA_DIR and a freshly reset EngineHost. Dispose resets the host again, restores
 * both environment variables and removes the folder. The JSON test serves a zip-encoded reply and
 * steps the engine until the callback fires, while the HSP tests count listener calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The plug-in replacements and stand-ins, through the game's callers: APIConnecter's JSON, the
// HSP sign-in behind HspController. The billing is tested through 07_ShopGem (ShopTests).
public class PluginTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "plugin-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Saved so Dispose can restore them; GAME_SERVER is changed only by the JSON test.
	/// </summary>
	readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
	readonly string oldServer = Environment.GetEnvironmentVariable("GAME_SERVER");

	public PluginTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		EngineHost.Reset();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
		Environment.SetEnvironmentVariable("GAME_SERVER", oldServer);
		// Errors are swallowed so cleanup can never fail a test.
		try { Directory.Delete(dataDir, true); } catch { }
	}

	[Fact]
	public void ApiListsAndNumbersTravelAsJsonBothWays()
	{
		string request = null;
		Task served;
		Environment.SetEnvironmentVariable("GAME_SERVER", UtilTests.Serve(json =>
		{
			request = json;
			return Dynolib.ZipEncodeStr("{\"reply_flag\":1,\"item\":[{\"product_id\":\"gem_a\",\"gem\":120},{\"product_id\":\"gem_b\",\"gem\":600}],\"rate\":1.5,\"open\":true,\"note\":null}", Dynolib.ZIP_KEY);
		}, out served));

		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_SHOP_GEM_LIST);
		conn.AddField("invent_item_num_list", new List<int> { 3, 0, 7 });
		bool success = false;
		Dictionary<string, object> resp = null;
		conn.StartCoroutine(conn.connect((ok, r) => { success = ok; resp = r; }));
		// At most 30 engine steps, ending as soon as the callback has set resp; the responder task
		// then gets up to five seconds to finish.
		for (int i = 0; i < 30 && resp == null; i++) EngineHost.Step();
		served.Wait(5000);

		Assert.Contains("\"invent_item_num_list\":[3,0,7]", request);
		Assert.Contains("\"app_ver\":2.9", request);
		Assert.True(success);
		List<Dictionary<string, object>> items = resp.GetList("item");
		Assert.Equal(2, items.Count);
		Assert.Equal("gem_b", items[1].GetStr("product_id"));
		Assert.Equal(600, items[1].GetInt("gem"));
		Assert.Equal(1.5f, resp.GetFloat("rate"));
		Assert.True(resp.GetBool("open"));
		Assert.Null(resp["note"]);
	}

	static int logins, fails;

	static void SignInListeners()
	{
		HspController.Init();
		HspController.SetListener(() => logins++, () => { }, () => fails++, () => { }, () => { });
		// The counters are zeroed after the listeners are registered, so only calls from the
		// test's own logins count.
		logins = fails = 0;
	}

	[Fact]
	public void HspSignsInAsAGuestAndKeepsTheMemberNumber()
	{
		SignInListeners();

		HspController.Login(false, -1);
		long member = HspController.GetMemberNo();
		HspController.Login(true, member);

		Assert.Equal(2, logins);
		Assert.True(member > 0);
		Assert.Equal(member, HspController.GetMemberNo());
	}

	[Fact]
	public void HspLoginWithAnotherPooledMemberNumberFails()
	{
		SignInListeners();
		HspController.Login(false, -1);
		long member = HspController.GetMemberNo();

		// One past the pooled member number just issued, so the test expects one failure and no
		// second login.
		HspController.Login(true, member + 1);

		Assert.Equal(1, logins);
		Assert.Equal(1, fails);
	}
}
