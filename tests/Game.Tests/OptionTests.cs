using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

// 10_Option: sound and notice settings, the way back to the title.
public class OptionTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("option-").FullName;
	readonly GameServer server = new GameServer();

	public OptionTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// From home through the main menu to the options, once their menu shows.
	static Option OpenOption(Session s)
	{
		HomeStart.ToIdle(s);
		Assert.True(s.Tap("ButtonMainMenu"));
		Assert.True(s.Tap("ButtonOption", 30));
		Assert.True(s.RunUntil(() => s.Scene == "10_Option", 300));
		Option option = GameObject.Find("Script").GetComponent<Option>();
		Assert.True(s.RunUntil(() => option.OptionTop.activeSelf && !option.SceneChangeBg.activeSelf, 60));
		return option;
	}

	// Opens a settings window, flips its row and closes it again.
	static void Toggle(Session s, Option option, string window, string row)
	{
		Assert.True(s.Tap(window));
		Assert.True(s.RunUntil(() => option.OptionSetting.activeSelf, 10));
		Assert.True(s.Tap(row));
		Assert.True(s.Tap("OptionSettingCancel"));
		Assert.True(s.RunUntil(() => !option.OptionSetting.activeSelf, 30));
	}

	// Help closed from its own page gives back the bottom menu, and the top menu's back then leaves
	// the options.
	[Fact]
	public void HelpClosedByItsPageLeavesTheBackButtonToTheOptions()
	{
		using (var s = new Session(dir, server))
		{
			Option option = OpenOption(s);

			Assert.True(s.Tap("ButtonHelp"));
			Assert.True(s.RunUntil(() => s.Pages().Count > 0, 120));
			Assert.True(s.Back());
			Assert.True(s.RunUntil(() => option.TopMenuBottom.activeSelf, 10));
			Assert.True(s.Tap("ButtonBack"));
			Assert.True(s.RunUntil(() => s.Scene == "03_Home", 300));
		}
	}

	// BGM off is kept in the save; the event notice off is posted to the server; Title goes back to the title.
	[Fact]
	public void SettingsAreKeptAndTitleRestarts()
	{
		using (var s = new Session(dir, server))
		{
			Option option = OpenOption(s);

			Toggle(s, option, "ButtonSound", "Option1ButtonLeft");
			Assert.Equal(0, Player.SoundBgm);
			Assert.Equal(0, DataMgr.GetInt("SoundBgm"));
			Assert.Equal(1, Player.SoundSe);

			Toggle(s, option, "ButtonNotice", "Option2ButtonRight");
			Assert.Equal(0, Player.OptionNoticeEventInfo);
			var account = server.FindLogin(Player.HspMemberId.ToString());
			Assert.True(s.RunUntil(() => account.Data.ContainsKey("notice_eventinfo"), 10));
			Assert.Equal(0L, Convert.ToInt64(account.Data["notice_eventinfo"]));
			Assert.Equal(1L, Convert.ToInt64(account.Data["notice_apbp"]));

			Assert.True(s.Tap("ButtonTitle"));
			Assert.True(s.RunUntil(() => s.Scene == "00_Boot2nd", 60));
		}
	}
}
