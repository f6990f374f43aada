using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// 03_Ranking: the server's ranking list, a member's equipment and the test battle with them.
public class RankingTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("ranking-").FullName;
	readonly string rivalDir = Directory.CreateTempSubdirectory("ranking-rival-").FullName;
	readonly GameServer server = new GameServer();

	public RankingTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
		Directory.Delete(rivalDir, true);
	}

	// Another player, then this one opens the ranking from home, picks the rival's row, sees their
	// equipment and starts a battle with them.
	[Fact]
	public void ARankedRivalCanBeChallenged()
	{
		using (var rival = new Session(rivalDir, server))
			HomeStart.ToHome(rival, "Bruno");
		using (var s = new Session(dir, server))
		{
			HomeStart.ToIdle(s);
			Assert.True(s.Tap("ButtonRanking"));
			Assert.True(s.RunUntil(() => s.Scene == "03_Ranking", 300));
			GameObject row = null;
			Assert.True(s.RunUntil(() => (row = RowOf(s, "Bruno")) != null, 300));
			Assert.NotNull(RowOf(s, "Aldo"));
			Ranking ranking = GameObject.Find("Script").GetComponent<Ranking>();
			// The rows slide in before the list takes taps.
			s.Wait(15);

			EngineHost.Tap(row);
			Assert.True(s.RunUntil(() => ranking.EquipWeapon.GetComponent<TextMesh>().text == CardMaster.GetName((int)CardId.CARD_01), 120));
			Assert.True(s.RunUntil(() => ranking.EquipUiTop.activeSelf, 60));
			Assert.True(s.Tap("BattleButton"));
			Assert.True(s.RunUntil(() => s.Loads.Contains("13_Battle"), 300));
		}
	}

	// The win-ratio tab shows each member's wins out of their fights, in percent.
	[Fact]
	public void TheWinRatioTabShowsAPercentage()
	{
		using (var rival = new Session(rivalDir, server))
		{
			HomeStart.ToHome(rival, "Bruno");
			GameServer.Account account = server.FindLogin(Player.HspMemberId.ToString());
			account.Data["win"] = 3L;
			account.Data["lose"] = 1L;
		}
		using (var s = new Session(dir, server))
		{
			OpenRanking(s, "Bruno");
			Assert.True(s.Tap("TabsRank1"));
			Assert.True(s.RunUntil(() => RowOf(s, "Bruno")?.GetComponent<RankingCell>().CellPoint.GetComponent<TextMesh>().text == "75.0 %", 300));
		}
	}

	// The info page stays open on the back key until its own cancel button; then the yellow button
	// opens the gacha on the yellow pools only.
	[Fact]
	public void TheYellowButtonOpensTheYellowGacha()
	{
		using (var s = new Session(dir, server))
		{
			OpenRanking(s, "Aldo");
			Assert.True(s.Tap("BtnInfo"));
			Assert.True(s.RunUntil(() => s.Pages().Count > 0, 300));
			Assert.True(s.Back());
			Assert.NotEmpty(s.Pages());
			Assert.True(s.Tap("BtnCancel"));
			Assert.True(s.RunUntil(() => s.Pages().Count == 0, 60));
			s.Wait(60);
			Assert.True(s.Tap("BtnYellow"));
			Assert.True(s.RunUntil(() => s.Scene == "07_Gacha2", 300));
			Assert.True(Gacha2.sIsYellowOnly);
		}
	}

	// From home to the ranking, until the row of that name is listed and the buttons have slid in after the rows.
	static void OpenRanking(Session s, string name)
	{
		HomeStart.ToIdle(s);
		Assert.True(s.Tap("ButtonRanking"));
		Assert.True(s.RunUntil(() => s.Scene == "03_Ranking" && RowOf(s, name) != null, 300));
		s.Wait(60);
	}

	// The list row (a cell root under the list) that shows that name.
	static GameObject RowOf(Session s, string name)
	{
		return EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == "PrefabListCell(Clone)"
			&& go.GetComponent<RankingCell>().CellName.GetComponent<TextMesh>().text == name
			&& go.transform.localPosition.y < 0);
	}
}
