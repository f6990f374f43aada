using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

// The start: 00_Boot through the Player's scene table against the server stand-in, from an empty
// data folder.
public class BootTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("boot-").FullName;
	readonly GameServer server = new GameServer();

	public BootTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// A first launch asks new or continue; new signs in as a guest and boots to the title.
	static void BootAsNewPlayer(Session s)
	{
		Assert.True(s.RunUntil(() => s.Find("NewPlayTop") != null, 600));
		Assert.True(s.Tap("NewUserButton"));
		Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 3000));
	}

	// Start as a new player: the opening, then a nation, up to the hero's making.
	static void ToMakingCharacter(Session s)
	{
		BootAsNewPlayer(s);
		Assert.True(s.Tap("ButtonStart"));
		Assert.True(s.RunUntil(() => s.Find("common/cancelButton") != null, 600));
		Assert.True(s.Tap("common/cancelButton"));
		Assert.True(s.Tap("IconLednica", 60));
		Assert.True(s.Tap("NationDetailButtonDecide", 60));
		Assert.True(s.RunUntil(() => s.Scene == "01_41_MakingCharacter", 600));
	}

	static string Text(Session s, string name)
	{
		GameObject go = s.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	[Fact]
	public void BootDownloadsTheMastersAndTheServerMakesTheAccount()
	{
		CardMaster.ClearCardData();
		using (var s = new Session(dir, server))
		{
			BootAsNewPlayer(s);

			Assert.True(File.Exists(Path.Combine(dir, "data/Hound_Data_Quest1.csv")));
			Assert.False(MasterDataManager.IsError);
			Assert.Equal("Red Orb", CardMaster.GetName(QuestMaster.GetClearBonus(0, 1)));
			Assert.NotNull(GachaMaster2.GetGachaData(1));

			GameServer.Account account = server.FindLogin(Player.HspMemberId.ToString());
			Assert.NotNull(account);
			Assert.Equal(account.Pid, Player.Pid);
			Assert.Equal(account.FriendCode, Player.FriendCode);
			Assert.Equal(0, Player.CharacterNum);
			Assert.Equal(new List<string> { "00_Boot" }, s.Loads);
		}
	}

	// A device whose culture writes decimals with a comma still reads the update list's dot
	// versions, and boots to the title.
	[Fact]
	public void ADeviceWithCommaDecimalsBootsToTheTitle()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (var s = new Session(dir, server))
			{
				BootAsNewPlayer(s);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	// A grimoire master that does not parse ends the boot in the N15 error, not at the title.
	[Fact]
	public void AGrimoireMasterThatDoesNotParseStopsTheBoot()
	{
		using (var s = new Session(dir, server))
		{
			BootAsNewPlayer(s);
		}
		File.WriteAllText(Path.Combine(dir, "data/Hound_Data_RareRepeat.csv"), "not a zip");
		using (var s = new Session(dir, server))
		{
			Assert.True(s.RunUntil(() => Text(s, "DialogText") != null && Text(s, "DialogText").EndsWith("N15"), 3000));
			Assert.Null(s.Find("TitleLogo"));
		}
	}

	// Maintenance shows the info page, then the maintenance dialog, whose only exit is quitting.
	[Fact]
	public void MaintenanceEndsTheBootInTheMaintenanceDialog()
	{
		server.Maintenance = true;
		using (var s = new Session(dir, server))
		{
			Assert.True(s.RunUntil(() => s.Pages().Count > 0, 600));
			Assert.Contains("/info/info.html", s.Pages()[0].url);
			Assert.True(s.Back());

			Assert.True(s.RunUntil(() => Text(s, "DialogText") == server.MaintenanceMessage, 300));
			Assert.Null(s.Find("NewPlayTop"));
			Assert.True(s.Tap("DialogButtonCancel"));
			Assert.True(s.RunUntil(() => s.Quit, 300));
			Assert.Equal(new List<string> { "00_Boot" }, s.Loads);
		}
	}

	// Start as a new player: the opening, a nation, a named hero posted to /upload_data/, then the
	// tutorial that MakingMovieFinish picks. The next launch boots as the same player and resumes there.
	[Fact]
	public void NewPlayerMakesAHeroAndTheNextLaunchResumes()
	{
		using (var s = new Session(dir, server))
		{
			ToMakingCharacter(s);
			s.Type("Aldo");
			Assert.True(s.Tap("EditNameFrame"));
			Assert.True(s.RunUntil(() => Text(s, "EditNameText") == "Aldo", 10));
			Assert.True(s.Tap("ButtonNext"));
			Assert.True(s.Tap("WindowButtonTop"));
			Assert.True(s.RunUntil(() => s.Scene == "16_Tutorial", 600));
			Assert.Equal(new List<string> { "00_Boot", "15_Opening", "01_11_MakingMovieCountry", "01_21_MakingCountry",
				"01_31_MakingMovieCharacter", "01_41_MakingCharacter", "01_51_MakingMovieFinish", "16_Tutorial" }, s.Loads);
		}
		GameServer.Account account = server.FindLogin(Player.HspMemberId.ToString());
		var hero = (Dictionary<string, object>)((List<object>)account.Data["chara"])[0];
		Assert.Equal("Aldo", hero["name"]);
		Assert.Equal(1L, Convert.ToInt64(account.Data["chara_num"]));
		Assert.Equal((long)Const.COUNTRY_LED, Convert.ToInt64(account.Data["country"]));

		// The next launch is a new process: nothing of the player is left in memory.
		long pid = Player.Pid;
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			using (var s = new Session(dir, server))
			{
				Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 3000));
				Assert.Equal(pid, Player.Pid);
				Assert.Equal("Aldo", Player.Name[0]);
				Assert.True(s.Tap("ButtonStart"));
				Assert.True(s.RunUntil(() => s.Scene == "16_Tutorial", 600));
			}
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Matches("/jp/api/boot/\n -> send[^\n]*\n -> resp\\[[^\n]*\"reply_flag\":1[,}]", log.ToString());
	}

	// A hero whose upload fails, given up with back, leaves no hero, card or card slots behind.
	[Fact]
	public void AHeroGivenUpAfterAFailedUploadLeavesNothingBehind()
	{
		using (var s = new Session(dir, server))
		{
			ToMakingCharacter(s);
			int cards = Player.CardNowNum, slots = Player.CardMaxNum;
			Assert.True(s.Tap("ButtonNext"));
			server.Maintenance = true;
			Assert.True(s.Tap("WindowButtonTop"));
			Assert.True(s.RunUntil(() => Text(s, "WindowText") == "通信に失敗しました\n電波の届く場所で\nリトライして下さい", 600));
			Assert.True(s.Tap("WindowButtonCancel"));
			Assert.True(s.RunUntil(() => s.Find("WindowTop") == null, 60));
			Assert.True(s.Tap("ButtonBack"));
			Assert.True(s.RunUntil(() => s.Scene == "01_11_MakingMovieCountry", 300));
			Assert.Equal(0, Player.CharacterNum);
			Assert.Equal(cards, Player.CardNowNum);
			Assert.Equal(slots, Player.CardMaxNum);
		}
	}

	// AP comes back while the game is away: the next launch adds a point for each 180 s since the
	// time the save holds.
	[Fact]
	public void TheNextLaunchRestoresApForTheTimeAway()
	{
		using (var s = new Session(dir, server))
		{
			BootAsNewPlayer(s);
			Player.NowAp = 0;
			Player.SaveStatus();
			Player.SaveApBpTime(LocalTime.time - 3 * ApBpTimer.HEAL_TIME - 10, LocalTime.time);
			Assert.True(DataMgr.SaveImmediate(1));
		}
		using (var s = new Session(dir, server))
		{
			Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 3000));
			Assert.Equal(3, Player.NowAp);
		}
	}
}
