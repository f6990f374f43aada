/*
 * Loads every master CSV as a Unity coroutine. Each block decodes one or more files under path +
 * "data/" with Dynolib.ZipDecode and hands the text to a master class, either through a method or
 * a static field. The blocks are separated by yield return 1, so the work spreads over several
 * frames. IsError stays true for the whole run and is cleared only after the last block succeeds,
 * so a caller should run the enumerator to its end and then check IsError. Any exception ends the
 * coroutine at once, and the later masters are not loaded.
 */
using System.Collections;

public class MasterDataManager
{
    public static bool IsError = false;
    public static IEnumerator LoadCSV(string path)
    {
        // Set before any work, so a caller sees failure both while loading is in progress and
        // after a run that stopped early.
        IsError = true;

        // C# does not allow yield return inside a try block that has a catch clause, so each step
        // has its own try and the yield comes after it.
        try
        {
            #region スキルマスタ
            SkillMaster.Initialize(Dynolib.ZipDecode(path + "data/Hound_Data_Skill.csv", false));
            #endregion スキルマスタ

            #region アイテムマスタ
            // ItemMaster lookups read this field on every call, so items can be looked up only
            // after this step.
            ItemMaster.ItemDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_Item.csv", false);
            #endregion アイテムマスタ
        }
        catch
        {
            // The exception is swallowed here; IsError staying true is the only sign of the
            // failure.
            yield break;
        }
        yield return 1; //メニューから離脱できないように各CSVはコルーチンで分けて処理する

        try
        {
            #region キャラクター・カード
            // The clear comes before every SetCardDataCsv call below, each of which passes a
            // category key with its file.
            CardMaster.ClearCardData();
            //販売禁止IDの読み込み
            CardMaster.SetCantSellCardIdCsv(Dynolib.ZipDecode(path + "data/Hound_Data2_SaleProhibition.csv", false));

            CardMaster.SetCardDataCsv("sword_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpSword.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            //近接物理
            CardMaster.SetCardDataCsv("axe_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpAxe.csv", false));
            CardMaster.SetCardDataCsv("hammer_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpHammer.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            //ダガー
            CardMaster.SetCardDataCsv("dagger_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpDagger.csv", false));

            //近接魔法
            CardMaster.SetCardDataCsv("staff_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpStaff.csv", false));
            CardMaster.SetCardDataCsv("wand_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpWand.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {          
            //防具
            CardMaster.SetCardDataCsv("helmet_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpHead.csv", false));
            CardMaster.SetCardDataCsv("mask_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpFace.csv", false));
            CardMaster.SetCardDataCsv("armor_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpBody.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            //共通データ
            CardMaster.SynthesisDataFile = Dynolib.ZipDecode(path + "data/Hound_Data2_Synthesis.csv", false);
            CardMaster.SetCharmEvoCardIdCsv(Dynolib.ZipDecode(path + "data/Hound_Data_CharmEvo.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            //盾
            CardMaster.SetCardDataCsv("shield_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpHand.csv", false));
            //アクセサリー
            CardMaster.SetCardDataCsv("acce_data", Dynolib.ZipDecode(path + "data/Hound_Data2_WpRing.csv", false));
            //髪形 (元パーツ)
            CardMaster.PartsDataFile["hair_data"] = Dynolib.ZipDecode(path + "data/Hound_Data_charmake.csv", false);
            // Rank data is passed in only after all the card category files.
            CardMaster.SetCardDataRank(Dynolib.ZipDecode(path + "data/Hound_Data_Rank.csv", false));

            #endregion キャラクター・カード
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            #region エネミーマスタ
            EnemyMaster.EnemyDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_Enemy.csv", false);
            EnemyMaster.EnemyPackDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_Enemypack.csv", false);
            #endregion エネミーマスタ
        }
        catch
        {
            yield break;
        }
        yield return 1;
        try
        {
            #region クエストマスタ
            QuestMaster.SetQuestData(Dynolib.ZipDecode(path + "data/Hound_Data_Quest1.csv", false));
            QuestMaster.QuestModeFile = Dynolib.ZipDecode(path + "data/Hound_Data_Quest2.csv", false);
            #endregion クエストマスタ
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            #region イベントクエストマスタ
            EventQuestEnemyMaster.SetCsv(typeof(DailyEventQuest), Dynolib.ZipDecode(path + "data/Hound_Data3_EnemyDaily.csv", false), Dynolib.ZipDecode(path + "data/Hound_Data3_Enemypack.csv", false));
            // The kind table file is decoded separately for the daily set and the weekly set.
            EventQuestMaster.SetCsv(typeof(DailyEventQuest), Dynolib.ZipDecode(path + "data/Hound_Data3_Daily1.csv", false), Dynolib.ZipDecode(path + "data/Hound_Data3_KindTable.csv", false), Dynolib.ZipDecode(path + "data/Hound_Data3_DailyBG.csv", false));
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            // Where the daily set passes an enemy pack file, the weekly set passes null.
            EventQuestEnemyMaster.SetCsv(typeof(WeeklyEventQuest), Dynolib.ZipDecode(path + "data/Hound_Data3_EnemyWeekly.csv", false), null);
            EventQuestMaster.SetCsv(typeof(WeeklyEventQuest), Dynolib.ZipDecode(path + "data/Hound_Data3_Weekly1.csv", false), Dynolib.ZipDecode(path + "data/Hound_Data3_KindTable.csv", false), Dynolib.ZipDecode(path + "data/Hound_Data3_WeeklyBG.csv", false));

            #endregion イベントクエストマスタ
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            #region ショップマスタ
            ShopMaster.ShopDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_Shop.csv", false);
            #endregion ショップマスタ

            #region レベルマスタ
            // LevelMaster getters read this field, so levels can be looked up only after this
            // step.
            LevelMaster.LevelDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_LevelUp.csv", false);
            #endregion レベルマスタ

            #region アリーナキャラデータ
            ArenaEnemyMaster.EnemyDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_enemy_areana.csv", false);
            BigArenaEnemyMaster.EnemyDataFile = Dynolib.ZipDecode(path + "data/Hound_Data_enemy_areana_big.csv", false);
            #endregion アリーナキャラデータ
        }
        catch
        {
            yield break;
        }
        yield return 1;

        try
        {
            #region ランキングタイトル
            RankingMaster.Initialize(Dynolib.ZipDecode(path + "data/Hound_Data_RankTitle.csv", false));
            #endregion ランキングタイトル
        }
        catch
        {
            yield break;
        }

        // This line is reached only when every block above ran without an exception.
        IsError = false;

        yield break;
    }
}
