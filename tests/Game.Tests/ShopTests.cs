using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The shops, the gacha and card synthesis, each from its scene through the Player's scene table,
// against the server stand-in, with a save past the tutorial in place.
public class ShopTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("shop-").FullName;
	readonly GameServer server = new GameServer();
	readonly TextWriter console = Console.Out;

	public ShopTests()
	{
		server.Start();
		Console.SetOut(TextWriter.Null);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// Boots a new player to the title (masters, account: 100 free gems, 5 orbs of color 0), takes
	// the save past the tutorial as the title's start does, lets save() add to it, then loads scene.
	Session Open(string scene, Action save = null)
	{
		var s = new Session(dir, server);
		Assert.True(s.RunUntil(() => s.Find("NewPlayTop") != null, 600));
		Assert.True(s.Tap("NewUserButton"));
		Assert.True(s.RunUntil(() => s.Find("TitleLogo") != null, 3000));
		Player.Tutorial = 7;
		SceneBase.IsBooted = true;
		SceneBase.IsForceBoot = false;
		if (save != null) save();
		EngineHost.LoadScene(scene);
		Assert.True(s.RunUntil(() => s.Scene == scene, 60));
		// The scenes take taps once their info page is done and its view destroyed.
		Assert.True(s.RunUntil(() => GameObject.Find("WebViewComp") == null, 300));
		return s;
	}

	GameServer.Account Account()
	{
		return server.FindLogin(Player.HspMemberId.ToString());
	}

	static string Text(Session s, string name)
	{
		GameObject go = s.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	// Taps a pool of the list and waits while its detail window zooms in (0.3 s).
	static void OpenPool(Session s, string window)
	{
		Assert.True(s.Tap(window, 300));
		s.Wait(15);
	}

	static List<int> Cards()
	{
		return Player.CardId.Take(Player.CardNowNum).ToList();
	}

	static List<int> ResultQueue()
	{
		return (List<int>)typeof(GachaResult).GetField("GachaItemIdLst", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// ---- 07_Shop

	// The weapon shop opens the gacha on the normal pools, though the ranking left it on yellow only.
	[Fact]
	public void ShopWeaponButtonOpensTheGachaPoolList()
	{
		using (var s = Open("07_Shop"))
		{
			Gacha2.sIsYellowOnly = true;
			Assert.True(s.Tap("ShopWeaponItem"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
			Assert.True(s.RunUntil(() => s.Find("Grimoire of Steel/Grimoire_window2(Clone)") != null, 300));
			Assert.False(Gacha2.sIsYellowOnly);
		}
	}

	// The top bar of the shop's scenes: back leads to the shop again, the main menu leads home.
	[Fact]
	public void ShopScenesLeadBackToTheShopAndHomeByTheMenu()
	{
		using (var s = Open("07_Shop"))
		{
			Assert.True(s.Tap("ChargeGemButton"));
			// Back takes taps once the gem list is open.
			Assert.True(s.RunUntil(() => s.Scene == "07_ShopGem" && s.Find("GemWindow(Clone)") != null, 300));
			Assert.True(s.Tap("ButtonBack"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Shop", 300));
			Assert.True(s.Tap("ShopWeaponItem", 300));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
			Assert.True(s.Tap("ButtonMainMenu"));
			Assert.True(s.Tap("ButtonHome", 30));
			Assert.True(s.RunUntil(() => s.Scene == "03_Home", 300));
		}
	}

	// ---- 07_ShopItem

	// Two AP potions for 100 gems: three would cost more than the 100 held, so decide turns off;
	// the balance comes from /buy_item_log/, the potions are added, and the receipt closes.
	[Fact]
	public void ShopItemBuysItemsWithGems()
	{
		using (var s = Open("07_ShopItem"))
		{
			Assert.True(s.Tap("Item_window"));
			Assert.Equal("AP Potion S", Text(s, "ItemPurchaseName"));
			Assert.True(s.Tap("ItemPurchaseButtonRight"));
			Assert.True(s.Tap("ItemPurchaseButtonRight"));
			Assert.Null(s.Find("ItemPurchaseButtonDecide"));
			Assert.True(s.Tap("ItemPurchaseButtonLeft"));
			Assert.Equal("100", Text(s, "ItemPurchaseTotalPrice"));
			int potions = Player.ItemNum[0];
			Assert.True(s.Tap("ItemPurchaseButtonDecide"));
			Assert.True(s.RunUntil(() => Text(s, "ItemWindowText1") == "You bought AP Potion S", 300));
			Assert.Equal(0, Player.Gem);
			Assert.Equal(0, Account().Gem1 + Account().Gem2);
			Assert.Equal(potions + 2, Player.ItemNum[0]);
			Assert.Equal("0", Text(s, "PlayerGem"));
			Assert.True(s.Tap("ItemWindowButtonCancel"));
			GameObject blackout = GameObject.Find("Script").GetComponent<ShopItem>().BlackOut;
			Assert.True(s.RunUntil(() => s.Find("ItemWindowTop") == null && !blackout.activeSelf, 60));
		}
	}

	// The second entry (Item_window#2: every entry's collider has that name) sells its own item.
	[Fact]
	public void ShopItemBuysTheSecondEntrysItem()
	{
		using (var s = Open("07_ShopItem"))
		{
			Assert.True(s.Tap("Item_window#2"));
			Assert.Equal("AP Potion L", Text(s, "ItemPurchaseName"));
			int potions = Player.ItemNum[1];
			Assert.True(s.Tap("ItemPurchaseButtonDecide"));
			Assert.True(s.RunUntil(() => Text(s, "ItemWindowText1") == "You bought AP Potion L", 300));
			Assert.Equal(potions + 1, Player.ItemNum[1]);
		}
	}

	// The server refuses a spend beyond its balance: the error dialog, and nothing is granted.
	[Fact]
	public void ShopItemGrantsNothingWhenTheServerRefuses()
	{
		using (var s = Open("07_ShopItem", () => Player.Gem = 1000))
		{
			Assert.True(s.Tap("Item_window"));
			Assert.True(s.Tap("ItemPurchaseButtonRight"));
			Assert.True(s.Tap("ItemPurchaseButtonRight"));
			int potions = Player.ItemNum[0];
			Assert.True(s.Tap("ItemPurchaseButtonDecide"));
			Assert.True(s.RunUntil(() => (Text(s, "DialogText") ?? "").StartsWith("通信に失敗しました"), 300));
			Assert.Equal(potions, Player.ItemNum[0]);
			Assert.Equal(100, Account().Gem1 + Account().Gem2);
			Assert.True(string.IsNullOrEmpty(Text(s, "ItemWindowText1")));
		}
	}

	// ---- 07_ShopGem

	// The billing stand-in answers unpaid: the purchase ends in the failure dialog, no gem added.
	[Fact]
	public void ShopGemPurchaseEndsInTheBillingFailureDialog()
	{
		using (var s = Open("07_ShopGem"))
		{
			Assert.True(s.Tap("GemWindow(Clone)/Gem_window", 300));
			Assert.True(s.RunUntil(() => (Text(s, "DialogText") ?? "").StartsWith("課金手続きに失敗した可能性が"), 60));
			Assert.Equal(KPPlugin.KPError.kKPErrorPaymentFailed, KpHandlerImpl.ErrorCode);
			Assert.Equal(100, Player.Gem);
			Assert.Equal(0, Account().Gem1);
		}
	}

	// Paid gems stop at 30000: a pack that would pass it is refused before billing is asked.
	[Fact]
	public void ShopGemRefusesPaidGemsOverTheCapBeforeBilling()
	{
		using (var s = Open("07_ShopGem", () => Player.Gem1Info = 29950))
		{
			Assert.True(s.Tap("GemWindow(Clone)/Gem_window", 300));
			Assert.Equal("課金チャージ分のGEMは、\n最大30,000GEMまでです。", Text(s, "DialogText"));
			Assert.Equal("Validation Success", GameObject.Find("Script").GetComponent<KpController>().resultConstText);
		}
	}

	// A purchase the test sets paid: the balance is then the server's, which the platform credited.
	[Fact]
	public void ShopGemPaidPurchaseTakesTheServersBalance()
	{
		using (var s = Open("07_ShopGem"))
		{
			Account().Gem1 = 100;
			KPPluginController.TestOnlyPayNextPurchase();
			Assert.True(s.Tap("GemWindow(Clone)/Gem_window", 300));
			Assert.True(s.RunUntil(() => Text(s, "DialogText") == "100 GEM\nを買いました", 60));
			Assert.True(s.RunUntil(() => Text(s, "PlayerGem") == "200", 60));
			Assert.Equal(new[] { 200, 100, 100 }, new[] { Player.Gem, Player.Gem1Info, Player.Gem2Info });
		}
	}

	// ---- 07_Gacha2 / 07_GachaResult

	// The sample view shows the pool's cards in the order of its file, wraps round, and goes back
	// to the pool's detail.
	[Fact]
	public void GachaSampleShowsThePoolsCards()
	{
		using (var s = Open("07_Gacha2"))
		{
			OpenPool(s, "Grimoire of Magic/Grimoire_window2(Clone)");
			Assert.True(s.Tap("GrimoireDetailButtonSumple"));
			Assert.True(s.RunUntil(() => Text(s, "ItemDetail/ItemDetailName") == CardMaster.GetName(4002), 60));
			Assert.True(s.Tap("ItemSampleArrowLeft", 60));
			Assert.True(s.RunUntil(() => Text(s, "ItemDetail/ItemDetailName") == CardMaster.GetName(5004), 60));
			Assert.True(s.Tap("ItemDetailButtonCancel"));
			Assert.True(s.RunUntil(() => s.Find("ItemSample") == null && s.Find("GrimoireDetailButtonDecide") != null, 60));
			Assert.Empty(Cards());
		}
	}

	// The gem pool (50 gems, one card of grimoire_2.csv): the server takes the cost through
	// /buy_item_log/, the card is added and queued for the result scene, which reveals it and
	// returns to the pool.
	[Fact]
	public void DrawTakesItsCostAndAddsTheDrawnCards()
	{
		using (var s = Open("07_Gacha2"))
		{
			OpenPool(s, "Grimoire of Magic/Grimoire_window2(Clone)");
			Assert.Equal("Grimoire of Magic", Text(s, "GrimoireDetail/Title"));
			Assert.True(s.Tap("GrimoireDetailButtonDecide"));
			Assert.True(s.RunUntil(() => Cards().Count > 0, 60));
			Assert.Equal(50, Player.Gem);
			Assert.Equal(50, Account().Gem1 + Account().Gem2);
			Assert.Equal(5, Player.Orb[0]);
			List<int> drawn = Cards();
			Assert.Single(drawn);
			Assert.Contains(drawn[0], new[] { 4002, 5002, 4003, 5004 });
			Assert.Equal(drawn, ResultQueue());

			Assert.True(s.RunUntil(() => s.Scene == "07_GachaResult", 300));
			Assert.True(s.RunUntil(() => Text(s, "GetCardDetail/ItemDetailName") == CardMaster.GetName(drawn[0]), 300));
			Assert.Empty(ResultQueue());
			Assert.True(s.Tap("GetCardDetailButtonCancel"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
			Assert.True(s.RunUntil(() => Text(s, "GrimoireDetail/GemOwns1") == "50", 300));
		}
	}

	// With 10 gems the 50-gem pool is refused in a dialog; nothing is taken, drawn or queued.
	[Fact]
	public void DrawRefusedForWantOfGems()
	{
		using (var s = Open("07_Gacha2", () => Player.Gem = 10))
		{
			GachaResult.SetItemIds(null);
			OpenPool(s, "Grimoire of Magic/Grimoire_window2(Clone)");
			Assert.True(s.Tap("GrimoireDetailButtonDecide"));
			Assert.True(s.RunUntil(() => Text(s, "common/text") == "GEMが不足しています", 60));
			s.Wait(60);
			Assert.Equal("07_Gacha2", s.Scene);
			Assert.Equal(10, Player.Gem);
			Assert.Equal(5, Player.Orb[0]);
			Assert.Empty(Cards());
			Assert.Null(ResultQueue());
			Assert.True(s.Tap("common/cancelButton"));
			Assert.True(s.RunUntil(() => s.Find("common/text") == null, 60));
		}
	}

	// The server refuses a spend beyond its balance: the error dialog, and nothing is drawn.
	[Fact]
	public void DrawGrantsNothingWhenTheServerRefuses()
	{
		using (var s = Open("07_Gacha2"))
		{
			GachaResult.SetItemIds(null);
			Account().Gem2 = 10;
			OpenPool(s, "Grimoire of Magic/Grimoire_window2(Clone)");
			Assert.True(s.Tap("GrimoireDetailButtonDecide"));
			Assert.True(s.RunUntil(() => (Text(s, "common/text") ?? "").StartsWith("通信に失敗しました"), 60));
			s.Wait(60);
			Assert.Equal("07_Gacha2", s.Scene);
			Assert.Equal(10, Account().Gem2);
			Assert.Empty(Cards());
			Assert.Null(ResultQueue());
		}
	}

	// The orb pool (5 orbs of color 0) is paid in orbs; its bonus (an AP potion, omake_1.csv) is
	// granted at once and shown when the scene reopens on the pool after the result.
	[Fact]
	public void OrbPoolDrawPaysOrbsAndShowsItsBonusAfterTheResult()
	{
		using (var s = Open("07_Gacha2"))
		{
			int potions = Player.ItemNum[0];
			OpenPool(s, "Grimoire of Steel/Grimoire_window2(Clone)");
			Assert.True(s.Tap("GrimoireDetailButtonDecide"));
			Assert.Equal(0, Player.Orb[0]);
			Assert.Equal(100, Player.Gem);
			Assert.Single(Cards());
			Assert.Equal(potions + 1, Player.ItemNum[0]);

			Assert.True(s.RunUntil(() => s.Scene == "07_GachaResult", 300));
			Assert.True(s.RunUntil(() => Text(s, "GetCardDetail/ItemDetailName") == CardMaster.GetName(Cards()[0]), 300));
			Assert.True(s.Tap("GetCardDetailButtonCancel"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
			Assert.True(s.RunUntil(() => GameObject.Find("bonus_eff") != null, 300));
		}
	}

	// A card held three times is not drawn again: the rare-repeat table of its rarity gives the
	// card instead (Hound_Data_RareRepeat.csv: the ring of that rarity).
	[Fact]
	public void DrawOfACardHeldThreeTimesGivesTheRareRepeatCard()
	{
		int[] pool = { 4002, 5002, 4003, 5004 };
		using (var s = Open("07_Gacha2", () => { foreach (int id in pool) for (int i = 0; i < 3; i++) Player.AddCard(id); }))
		{
			OpenPool(s, "Grimoire of Magic/Grimoire_window2(Clone)");
			Assert.True(s.Tap("GrimoireDetailButtonDecide"));
			Assert.True(s.RunUntil(() => Cards().Count == 13, 60));
			List<int> cards = Cards();
			Assert.Contains(cards[12], new[] { 10002, 10003, 10004 });
			Assert.Equal(new List<int> { cards[12] }, ResultQueue());
		}
	}

	// The result scene reveals the queue one card per tap and warns on the last one when the card
	// inventory is within three of full; then it returns to the gacha.
	[Fact]
	public void GachaResultRevealsTheQueueOneByOne()
	{
		using (var s = Open("07_GachaResult", () =>
		{
			Player.CardMaxNum = 5;
			Player.AddCard(0);
			Player.AddCard(1000);
			GachaResult.SetItemIds(new List<int> { 0, 1000 });
		}))
		{
			Assert.True(s.RunUntil(() => Text(s, "GetCardDetail/ItemDetailName") == "Bronze Sword", 300));
			Assert.True(string.IsNullOrEmpty(Text(s, "ItemFullWindowText")));
			Assert.True(s.Tap("GetCardDetailButtonCancel"));
			Assert.True(s.RunUntil(() => Text(s, "GetCardDetail/ItemDetailName") == "Bronze Axe", 300));
			Assert.StartsWith("あと３つで", Text(s, "ItemFullWindowText"));
			Assert.True(s.Tap("GetCardDetailButtonCancel"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
		}
	}

	// ---- 05_Synthesis2 / 05_SynthesisMovie / 05_SynthesisResult2

	// Taps the dock's icon that shows the card of that id.
	static void TapDockCard(int card_id)
	{
		EngineHost.Tap(EngineHost.Objects.First(go => go.activeInHierarchy && go.name.StartsWith("CardIcons")
			&& go.GetComponent<CardIconController>().GetCard()?.Id == card_id));
		EngineHost.Run(2);
	}

	// The NGUI buttons of a slot, the dock's card and the card detail's decide button.
	static void Pick(Session s, bool is_base, int card_id)
	{
		Assert.True(s.Tap(is_base ? "BaseNoCardIcon" : "MaterialNoCardIcon"));
		TapDockCard(card_id);
		Assert.True(s.Tap("CardDetail/executeButtonCollider"));
	}

	// Bronze Sword with the charm of its element (100%): the sword becomes a Silver Sword, the charm
	// is used up, and the movie and result lead back to synthesis.
	[Fact]
	public void SynthesisEvolvesTheBaseCardWithACharm()
	{
		using (var s = Open("05_Synthesis2", () => { Player.AddCard(0); Player.AddCard(10225); Player.AddCard(5000); }))
		{
			Pick(s, true, 0);
			Pick(s, false, 10225);
			Assert.True(s.Tap("CenterButton"));
			Assert.Equal("Silver Sword", Text(s, "EvolutionCardDetail/ItemDetailName"));
			Assert.True(s.Tap("EvolutionCardDetailButtonDecide"));
			Assert.True(s.RunUntil(() => s.Scene == "05_SynthesisMovie", 300));
			Assert.Equal(new List<int> { 1, 5000 }, Cards());

			Assert.True(s.Tap("Script"));
			Assert.True(s.RunUntil(() => s.Scene == "05_SynthesisResult2", 300));
			Assert.True(s.RunUntil(() => Text(s, "ItemDetail/ItemDetailName") == "Silver Sword", 300));
			Assert.True(s.Tap("Script"));
			Assert.True(s.RunUntil(() => s.Scene == "05_Synthesis2", 300));
			Assert.Equal(new List<string> { "05_Synthesis2", "05_SynthesisMovie", "05_SynthesisResult2", "05_Synthesis2" }, s.Loads.Skip(1).ToList());
		}
	}

	// An evolution the server refuses shows the network dialog; closing it gives the screen back,
	// and the same evolution then goes through.
	[Fact]
	public void SynthesisTakesTapsAgainAfterARefusedEvolution()
	{
		using (var s = Open("05_Synthesis2", () => { Player.AddCard(0); Player.AddCard(10225); }))
		{
			Pick(s, true, 0);
			Pick(s, false, 10225);
			Assert.True(s.Tap("CenterButton"));
			server.Maintenance = true;
			Assert.True(s.Tap("EvolutionCardDetailButtonDecide"));
			Assert.True(s.RunUntil(() => Text(s, "common/text") == "ネットワークの接続に\n失敗しました。\n通信環境の良いところで\n実行して下さい。", 300));
			server.Maintenance = false;
			Assert.True(s.Tap("common/cancelButton"));
			Assert.True(s.RunUntil(() => s.Find("BlackOut") == null, 120));

			Assert.True(s.Tap("CenterButton"));
			Assert.True(s.Tap("EvolutionCardDetailButtonDecide"));
			Assert.True(s.RunUntil(() => s.Scene == "05_SynthesisMovie", 300));
		}
	}

	// A Bronze Sword sold from its detail's sell tab (the NGUI buttons of the dialog): gold by the boot's synthesis prices
	// (1 * 50 + rank 1 * 5), the card removed, and the sale shown.
	[Fact]
	public void SynthesisSellsACardFromTheDock()
	{
		using (var s = Open("05_Synthesis2", () => { Player.AddCard(0); Player.AddCard(5000); }))
		{
			int gold = Player.Gold;
			Assert.True(s.Tap("BaseNoCardIcon"));
			TapDockCard(0);
			Assert.True(s.Tap("CardDetail/sellButtonCollider"));
			Assert.True(s.Tap("CardDetailTabbed/Tabs1"));
			Assert.True(s.Tap("CardDetailTabbed/okButton"));
			Assert.True(s.Tap("animationPopupObject/PopupDecide"));
			Assert.True(s.RunUntil(() => Text(s, "common/text") == "「Bronze Sword」を\n\n55 Goldで、\n売却しました。", 300));
			Assert.Equal(gold + 55, Player.Gold);
			Assert.Equal(new List<int> { 5000 }, Cards());
		}
	}
}
