using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// A player past the tutorial, started from the title as the Player runs it.
static class HomeStart
{
	// A first launch: new player, guest sign-in, the title.
	public static void ToTitle(Session s)
	{
		Assert.True(s.RunUntil(() => s.Find("NewPlayTop") != null, 600));
		Assert.True(s.Tap("NewUserButton"));
		Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 3000));
	}

	// The save as MakingCharacter leaves the first hero (plus a spare card), with the tutorial done;
	// Start leads to 03_Home (atTitle runs on the title, before Start).
	public static void ToHome(Session s, string name = "Aldo", int spareCard = -1, Action atTitle = null)
	{
		ToTitle(s);
		if (atTitle != null) atTitle();
		Player.Name[0] = name;
		Player.Gender[0] = (int)Const.Gender.Male;
		Player.Level[0] = 1;
		Player.HitPoint[0] = LevelMaster.GetHp(1);
		Player.Wp[0] = LevelMaster.GetWp(1);
		Player.CardMaxNum += 5;
		Player.CardId[0] = (int)CardId.CARD_01;
		Player.CardLevel[0] = 1;
		Player.EquipCardIndex[0, 0] = 0;
		Player.EquipData[0, 0] = (int)CardId.CARD_01;
		Player.EquipLevel[0, 0] = 1;
		for (int i = 1; i < 6; i++) Player.EquipData[0, i] = -1;
		Player.CardNowNum = 1;
		if (spareCard >= 0) Player.AddCard(spareCard);
		Player.CharacterNum = 1;
		Player.Tutorial = 7;
		Player.SaveAll();
		Player.SetupGameObject(false);
		Assert.True(s.Tap("ButtonStart"));
		Assert.True(s.RunUntil(() => s.Scene == "03_Home", 600));
	}

	// On to the home screen with the notice closed.
	public static Home ToIdle(Session s, string name = "Aldo", int spareCard = -1, Action atTitle = null)
	{
		ToHome(s, name, spareCard, atTitle);
		Home home = GameObject.Find("Script").GetComponent<Home>();
		Assert.True(s.RunUntil(() => s.Find("NoticeWindow") != null, 300));
		s.Wait(15);
		Assert.True(s.Tap("NoticeButtonCancel"));
		Assert.True(s.RunUntil(() => !home.NoticeWindow.activeSelf && !home.BlackOut.activeSelf, 60));
		return home;
	}

	public static string Text(Session s, string name)
	{
		GameObject go = s.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}
}

// 03_Home: the notices with the perk, the party, the card dock, the way to the other scenes.
public class HomeTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("home-").FullName;
	readonly GameServer server = new GameServer();

	public HomeTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// Opens the perk's code window from the notice, types a code and sends it.
	static void SendCode(Session s, string code)
	{
		Assert.True(s.RunUntil(() => s.Find("NoticeWindow") != null, 300));
		// A window takes taps once it has opened.
		s.Wait(15);
		Assert.True(s.Tap("NoticeInfoEventButton"));
		Assert.True(s.RunUntil(() => s.Find("CodeWindow") != null, 60));
		s.Wait(15);
		s.Type(code);
		Assert.True(s.Tap("CodeInputSpace"));
		Assert.True(s.Tap("CodeWindowButtonOn", 30));
	}

	// The notice's perk grants its card once; a second code is refused.
	[Fact]
	public void ThePerkIsGrantedOnce()
	{
		using (var s = new Session(dir, server))
		{
			HomeStart.ToHome(s);
			// The unread perk notice opens by itself.
			SendCode(s, "PERK-2024");
			Assert.True(s.RunUntil(() => Player.CardNowNum == 2, 60));
			Assert.Equal(1, Player.CardId[1]);
			Assert.True(server.FindLogin(Player.HspMemberId.ToString()).TokutenDone);

			// The card's window takes a tap once shown; then the home screen's perk button opens
			// the notice again.
			Assert.True(s.RunUntil(() => s.Find("11_01_01_window_msg") != null, 600));
			s.Wait(45);
			Assert.True(s.Tap("11_01_01_window_msg"));
			Assert.True(s.Tap("NoticeInfoEventButton2", 300));
			SendCode(s, "PERK-2024");
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "この特典は終了しました", 120));
			Assert.Equal(2, Player.CardNowNum);

			// The dock lists the granted card.
			Assert.True(s.Tap("common/cancelButton", 60));
			Home home = GameObject.Find("Script").GetComponent<Home>();
			Assert.True(s.RunUntil(() => !home.BlackOut.activeSelf, 60));
			Assert.True(s.Tap("ButtonEquip"));
			s.Wait(10);
			Assert.Equal("2/2", home.CardDockCtrl.UiLblCount.text);
		}
	}

	// The server the Player starts keeps its accounts in the data folder, so after a
	// relaunch the perk is still taken.
	[Fact]
	public void ThePerkStaysTakenAfterARelaunch()
	{
		using (var s = new Session(dir))
		{
			HomeStart.ToHome(s);
			SendCode(s, "PERK-2024");
			Assert.True(s.RunUntil(() => Player.CardNowNum == 2, 60));
		}
		using (var s = new Session(dir))
		{
			// Past the tutorial, the boot opens the info page first.
			Assert.True(s.RunUntil(() => s.Pages().Count > 0, 600));
			Assert.True(s.Back());
			Assert.True(s.Tap("ButtonStart"));
			Assert.True(s.RunUntil(() => s.Scene == "03_Home", 600));
			SendCode(s, "PERK-2024");
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "この特典は終了しました", 120));
		}
	}

	// The main menu of the top bar leads to another scene; the top bar's back comes home again.
	[Fact]
	public void TheMainMenuLeadsToOptionAndBackComesHome()
	{
		using (var s = new Session(dir, server))
		{
			HomeStart.ToIdle(s);
			Assert.True(s.Tap("ButtonMainMenu"));
			Assert.True(s.Tap("ButtonOption", 30));
			Assert.True(s.RunUntil(() => s.Scene == "10_Option", 300));
			// The scene's entry fade ends before the back button takes taps.
			Assert.True(s.RunUntil(() => !GameObject.Find("Script").GetComponent<Option>().SceneChangeBg.activeSelf, 60));
			Assert.True(s.Tap("ButtonBack"));
			Assert.True(s.RunUntil(() => s.Scene == "03_Home", 300));
		}
	}

	// The server asks for a reboot: the title's way home learns it (new_mark), so the next scene
	// change stops at the popup, whose button goes back to the title, which syncs again.
	[Fact]
	public void AServerRebootFlagLeadsBackToTheTitle()
	{
		server.Reboot = true;
		using (var s = new Session(dir, server))
		{
			HomeStart.ToIdle(s);
			Assert.True(s.Tap("ButtonMainMenu"));
			Assert.True(s.Tap("ButtonOption", 30));
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "サーバからの情報が\n更新されています。\n\nタイトル画面に戻り、\n情報を更新してください。", 300));
			Assert.Equal("03_Home", s.Scene);
			Assert.True(s.Tap("Decide_Button_ON"));
			Assert.True(s.RunUntil(() => s.Scene == "00_Boot2nd", 300));
			// The synced title opens with the info page.
			Assert.True(s.RunUntil(() => s.Pages().Count > 0, 3000));
			Assert.True(s.Back());
			Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 300));
		}
	}

	// Another player follows this one: the way home learns it (new_mark), so the main menu shows the
	// friend badge; the friend button takes it off on the server too.
	[Fact]
	public void AFollowerShowsTheFriendBadgeInTheMainMenu()
	{
		using (var s = new Session(dir, server))
		{
			HomeStart.ToIdle(s, atTitle: () =>
			{
				string body = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "pid", 4242 }, { "follow_id", Player.Pid } });
				Assert.Null(new WWW(Const.HOUND_API_RELATIONSHIP_FOLLOW, Dynolib.ZipEncodeStr(body, Dynolib.ZIP_KEY), new Hashtable { { "Content-Type", "application/zip" } }).error);
			});
			Assert.True(s.Tap("ButtonMainMenu"));
			Assert.True(s.RunUntil(() => s.Find("NewFriend") != null, 30));
			Assert.Null(s.Find("NewArena"));
			Assert.True(s.Tap("ButtonFriend", 30));
			GameServer.Account me = server.FindLogin(Player.HspMemberId.ToString());
			Assert.True(s.RunUntil(() => !me.NewFollower, 300));
		}
	}

	// The hero's status window opens from the hero and closes with its cancel button.
	[Fact]
	public void TheHeroShowsItsStatus()
	{
		using (var s = new Session(dir, server))
		{
			Home home = HomeStart.ToIdle(s);
			Assert.True(s.Tap("HitArea"));
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "ButtonStatus/CharacterName") == "Aldo", 30));
			Assert.Equal("" + LevelMaster.GetHp(1), HomeStart.Text(s, "ButtonStatus/CharacterHp"));
			s.Wait(10);
			Assert.True(s.Tap("StatusButtonCancel"));
			Assert.True(s.RunUntil(() => !home.ButtonStatus.activeSelf, 30));
		}
	}

	// An HTML notice opens its page in the notice window; the page's jump link leads to the scene it names.
	[Fact]
	public void AnHtmlNoticeJumpsToTheSceneItsPageNames()
	{
		server.Notices[0] = new Dictionary<string, object> { { "is_read_flag", 0 }, { "url", "" }, { "tokuten_flag", 0 },
			{ "html_url", "/info/info.html" }, { "end_date", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400 } };
		using (var s = new Session(dir, server))
		{
			HomeStart.ToHome(s);
			WebViewObject page = null;
			Assert.True(s.RunUntil(() => (page = s.Pages().FirstOrDefault(w => (w.url ?? "").Contains("/info/info.html?r="))) != null, 300));
			// The page tells the view it has loaded; then its link asks for the ranking.
			page.callback("on_loaded");
			s.Wait(2);
			Assert.True(Player.InformationIsRead[0]);
			page.callback("on_jump,03_Ranking");
			Assert.True(s.RunUntil(() => s.Scene == "03_Ranking", 300));
		}
	}

	// The day's login bonus: its items are added at boot and listed on the home screen, before the notices.
	[Fact]
	public void TheLoginBonusIsListedThenTheNoticesFollow()
	{
		server.DailyBonus.Add(new Dictionary<string, object> { { "item_id", 100001 }, { "item_num", 2 } });
		using (var s = new Session(dir, server))
		{
			HomeStart.ToHome(s);
			Home home = GameObject.Find("Script").GetComponent<Home>();
			Assert.True(s.RunUntil(() => s.Find("TxtTotalDesc")?.GetComponent<UILabel>().text == "以下のアイテム1種が届いています。", 300));
			// A new player starts with 3 of each item.
			Assert.Equal(3 + 2, Player.ItemNum[1]);
			Assert.Null(s.Find("NoticeWindow"));
			// The window shows once the scene's entry has faded, and zooms in 2 s later.
			Assert.True(s.RunUntil(() => !home.SceneChangeBg.activeSelf, 300));
			s.Wait(90);
			Assert.Null(s.Find("NoticeWindow"));
			Assert.True(s.Tap("HomeBonusCtrl/ButtonClose"));
			Assert.True(s.RunUntil(() => s.Find("NoticeWindow") != null, 300));
			Assert.False(home.HomeBonusCtrl.gameObject.activeSelf);
		}
	}

	// The dock lists the hero's cards; a spare helmet picked there and decided is equipped and saved.
	[Fact]
	public void AHelmetPickedInTheDockIsEquipped()
	{
		const int helmet = 6000;
		using (var s = new Session(dir, server))
		{
			Home home = HomeStart.ToIdle(s, spareCard: helmet);
			Assert.True(s.Tap("ButtonEquip"));
			s.Wait(5);
			// The spare card comes second in the dock, after the hero's sword.
			var icon = home.CardDockCtrl.WrapContent.transform.Find("Row0/CardIcons1").GetComponent<CardIconController>();
			Assert.Equal(helmet, icon.GetCard().Id);
			Assert.True(s.Tap("Row0/CardIcons1"));
			Assert.Equal(helmet, home.CardDetailCtrl.card.Id);
			Assert.True(s.Tap("CardDetailCtrl/executeButtonCollider"));

			int part = CardMaster.GetEquipType(helmet);
			Assert.Equal(1, Player.EquipCardIndex[0, part]);
			Assert.Equal(helmet, Player.EquipData[0, part]);
			Assert.Equal((int)CardId.CARD_01, Player.EquipData[0, 0]);
			Assert.Equal(1, DataMgr.GetInt("EquipCardIndex0" + part));
		}
	}

	// Opens the spare card's tabbed dialog from its detail in the dock.
	static Home OpenSpareCardDialog(Session s, int card)
	{
		Home home = HomeStart.ToIdle(s, spareCard: card);
		Assert.True(s.Tap("ButtonEquip"));
		s.Wait(5);
		Assert.True(s.Tap("Row0/CardIcons1"));
		Assert.True(s.Tap("CardDetailCtrl/sellButtonCollider"));
		return home;
	}

	// Rank +1 on the spare helmet costs the rank table's 100 gold and says so.
	[Fact]
	public void ACardRanksUpForGold()
	{
		using (var s = new Session(dir, server))
		{
			OpenSpareCardDialog(s, 6000);
			int gold = Player.Gold;
			Assert.True(s.Tap("CardDetailTabbedCtrl/rankupButtons0"));
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "ランクアップ！\n「" + CardMaster.GetName(6000) + "」\nがランク 2 に、なりました。", 300));
			Assert.Equal(2, Player.CardLevel[1]);
			Assert.Equal(gold - 100, Player.Gold);
			Assert.Equal("2", DataMgr.GetString("CardlevelData").Split(',')[1]);
		}
	}

	// Past rank 5 by the rank table: +10 takes the helmet from 1 to 11, then Max to its max rank
	// 30, each for the cost the dialog shows.
	[Fact]
	public void ACardRanksUpPastRank5ByTenAndToMax()
	{
		using (var s = new Session(dir, server))
		{
			OpenSpareCardDialog(s, 6000);
			Player.Gold = 900000;
			Assert.True(s.Tap("CardDetailTabbedCtrl/Tabs0"));
			foreach (var (button, cost, rank) in new[] { (1, 38500, 11), (2, 817000, 30) })
			{
				if (rank == 30)
				{
					Assert.True(s.Tap("common/cancelButton", 30));
					s.Wait(30);
					Assert.True(s.Tap("CardDetailCtrl/sellButtonCollider"));
				}
				int gold = Player.Gold;
				Assert.True(s.RunUntil(() => s.Find("CardDetailTabbedCtrl/rankupCostLabels" + button)?.GetComponent<UILabel>().text == cost.ToString(), 60));
				Assert.True(s.Tap("CardDetailTabbedCtrl/rankupButtons" + button));
				Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "ランクアップ！\n「" + CardMaster.GetName(6000) + "」\nがランク " + rank + " に、なりました。", 300));
				Assert.Equal(gold - cost, Player.Gold);
			}
		}
	}

	// Selling all: the unequipped rank-1 helmet goes for the boot's bronze price (50 + 5), the
	// equipped sword stays.
	[Fact]
	public void AllUnequippedCardsAreSoldForGold()
	{
		using (var s = new Session(dir, server))
		{
			OpenSpareCardDialog(s, 6000);
			int gold = Player.Gold;
			Assert.True(s.Tap("CardDetailTabbedCtrl/Tabs2"));
			Assert.True(s.Tap("CardDetailTabbedCtrl/okButton"));
			Assert.True(s.Tap("animationPopupObject/PopupDecide"));
			Assert.True(s.RunUntil(() => HomeStart.Text(s, "common/text") == "55 Goldで、\n一括売却しました。", 300));
			Assert.Equal(gold + 55, Player.Gold);
			Assert.Equal(1, Player.CardNowNum);
			Assert.Equal((int)CardId.CARD_01, Player.CardId[0]);
		}
	}

	// "Up to gold", chosen after the tab showed "silver", sells the gold helmet too.
	[Fact]
	public void SellingAllUpToGoldSellsTheGoldCards()
	{
		using (var s = new Session(dir, server))
		{
			OpenSpareCardDialog(s, 6002);
			int gold = Player.Gold + CardMaster.CalcSellCardPrice(1);
			Assert.True(s.Tap("CardDetailTabbedCtrl/Tabs2"));
			Assert.True(s.Tap("CardDetailTabbedCtrl/rareButtons1"));
			Assert.True(s.Tap("CardDetailTabbedCtrl/okButton"));
			Assert.True(s.Tap("animationPopupObject/PopupDecide", 30));
			Assert.True(s.RunUntil(() => Player.CardNowNum == 1, 300));
			Assert.Equal(gold, Player.Gold);
		}
	}
}
