using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

// 03_ItemMenu: the AP and BP recovery items, reached from the home screen.
public class ItemMenuTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("itemmenu-").FullName;
	readonly GameServer server = new GameServer();

	public ItemMenuTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
	}

	static ItemMenu ToItemMenu(Session s)
	{
		HomeStart.ToIdle(s);
		Assert.True(s.Tap("ButtonItem"));
		Assert.True(s.RunUntil(() => s.Scene == "03_ItemMenu", 300));
		ItemMenu menu = GameObject.Find("Script").GetComponent<ItemMenu>();
		Assert.True(s.RunUntil(() => !menu.SceneChangeBg.activeSelf, 60));
		s.Wait(5);
		return menu;
	}

	// The top bar's back button leads to the scene before.
	[Fact]
	public void BackLeadsToTheSceneBefore()
	{
		using (var s = new Session(dir, server))
		{
			ToItemMenu(s);
			Assert.True(s.Tap("ButtonBack"));
			Assert.True(s.RunUntil(() => s.Scene == "03_Home", 300));
		}
	}

	// The first item (AP +30 %) is used: AP goes up by 30 % of the maximum and one item is spent.
	[Fact]
	public void AnApItemRestoresThirtyPercent()
	{
		using (var s = new Session(dir, server))
		{
			ItemMenu menu = ToItemMenu(s);
			Player.NowAp = 2;
			int items = Player.ItemNum[0];

			Assert.True(s.Tap("ItemList/ItemNumber(Clone)"));
			Assert.True(s.Tap("ItemDetailButtonDecide", 10));
			Assert.True(s.RunUntil(() => menu.ItemWindowTop.activeSelf, 60));
			Assert.Equal(2 + Player.MaxAp * 3 / 10, Player.NowAp);
			Assert.Equal(items - 1, Player.ItemNum[0]);
			Assert.Equal("APが" + Player.MaxAp * 3 / 10 + "回復した", menu.ItemWindowText1.GetComponent<TextMesh>().text);
			Assert.True(s.Tap("ItemWindowButtonCancel"));
			Assert.True(s.RunUntil(() => !menu.ItemWindowTop.activeSelf, 30));
		}
	}

	// With AP full the AP item cannot be used: its use button stays off.
	[Fact]
	public void AFullApItemCannotBeUsed()
	{
		using (var s = new Session(dir, server))
		{
			ItemMenu menu = ToItemMenu(s);
			Assert.Equal(Player.MaxAp, Player.NowAp);
			Assert.True(s.Tap("ItemList/ItemNumber(Clone)"));
			s.Wait(2);
			Assert.False(menu.ItemDetailButtonDecide.activeSelf);
			Assert.True(menu.ItemDetailButtonDecideOff.activeSelf);
		}
	}
}
