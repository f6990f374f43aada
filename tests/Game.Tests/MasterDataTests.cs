/*
 * Rebuilds the master data from the static host's files and loads it through the game's own
 * loader. Each listed name is zip-encoded with the game's key into a fresh temporary folder, which
 * LoadCSV reads, and the asserts check that ids from one master resolve in another.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

public class MasterDataTests
{
	/// <summary>
	/// CallerFilePath supplies this source file's path at compile time, so the static folder is
	/// found whatever the working directory.
	/// </summary>
	static string StaticDir([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../static"));
	}

	// Every file of the update list, zipped as the static host serves it, loads through the game's
	// own master loader, and the ids agree across the files.
	[Fact]
	public void StaticMasterFilesLoad()
	{
		string doc = Path.Combine(Path.GetTempPath(), "masters-" + Guid.NewGuid().ToString("N")) + "/";
		try
		{
			foreach (string name in File.ReadAllLines(Path.Combine(StaticDir(), "list/list_0001.csv")))
			{
				if (name.Trim().Length == 0) continue;
				Directory.CreateDirectory(Path.GetDirectoryName(doc + name));
				File.WriteAllBytes(doc + name, Dynolib.ZipEncodeStr(File.ReadAllText(Path.Combine(StaticDir(), name)), Dynolib.ZIP_KEY));
			}
			IEnumerator load = MasterDataManager.LoadCSV(doc);
			// Drains the loader's coroutine synchronously, ignoring whatever it yields.
			while (load.MoveNext()) { }
			Assert.False(MasterDataManager.IsError);

			Assert.Equal(73, QuestMaster.GetQuestNum(0));
			int boss = QuestMaster.GetBossId(4);
			Assert.Equal(1, EnemyMaster.IsBoss(boss));
			Assert.True(CardMaster.CheckCardIDtoUsemay(EnemyMaster.GetEquip(boss)[0]));
			Assert.Equal(1, CardMaster.GetRare(CardMaster.GetEvolutionCardID(0, 0)));
			Assert.Equal("Red Orb", CardMaster.GetName(QuestMaster.GetClearBonus(0, 1)));
			Assert.Equal(10230, CardMaster.GetCharmEvoCardId(10225, 10225));
		}
		finally
		{
			Directory.Delete(doc, true);
		}
	}
}
