/*
 * Keeps two static lookups: ranking keys mapped to bonus types, fixed when the class is first
 * used, and point thresholds mapped to rank titles, loaded from CSV text. Title lookup returns the
 * highest threshold that a score reaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
public class RankTitleInfo
{
	public string Title;
	public int Flag;
}
public class RankingMaster
{
	private static Dictionary<string, BonusType> RankingBonusTypeDic;
	private static SortedDictionary<int, RankTitleInfo> RankingTitleDic;
	/// <summary>
	/// Orders keys from largest to smallest, since the result is y minus x.
	/// </summary>
	internal class Comp : IComparer<int>
	{
		public int Compare(int x, int y)
		{
			return y - x;
		}
	}
	static RankingMaster()
	{
		Dictionary<string, BonusType> dic = new Dictionary<string, BonusType>();
		dic.Add("rank_win", BonusType.RankingBonusWinRatio);
		dic.Add("rank_help_win", BonusType.RankingBonusHelpWinRatio);
		dic.Add("rank_max_damage", BonusType.RankingBonusMaxDamage);
		dic.Add("rank_total", BonusType.RankingBonusTotal);
		RankingBonusTypeDic = dic;
	}
	public static void Clear()
	{
		RankingTitleDic = null;
	}
	/// <summary>
	/// Each line holds the threshold, the title and the flag. Lines with fewer than three fields
	/// are skipped, and a repeated threshold overwrites the earlier entry.
	/// </summary>
	public static void Initialize(string csv_str)
	{
		RankingTitleDic = new SortedDictionary<int, RankTitleInfo>(new Comp());
		string[] line_split = csv_str.Split("\n"[0]);
		for(int i = 0; i < line_split.Length; ++i)
		{
			string[] comma_split = line_split[i].Split(","[0]);
			if(comma_split.Length < 3) continue;
			RankTitleInfo info = new RankTitleInfo();
			info.Title = comma_split[1].Trim();
			info.Flag = int.Parse(comma_split[2].Trim());
			RankingTitleDic[int.Parse(comma_split[0].Trim())] = info;
		}
	}
	/// <summary>
	/// An unknown key gives BonusType.None.
	/// </summary>
	public static BonusType GetBonusType(string key)
	{
		BonusType ret;
		if(RankingBonusTypeDic.TryGetValue(key, out ret))
		{
			return ret;
		}
		return BonusType.None;
	}
	/// <summary>
	/// Walks thresholds in descending order and returns the first one at or below point. With 1000,
	/// 500 and 0, a point of 700 gives the 500 entry. A point below every threshold gets the lowest
	/// entry, and an empty table gives null. Initialize must have run first, because Clear leaves
	/// the dictionary null.
	/// </summary>
	public static RankTitleInfo GetRankTitleInfo(int point)
	{
		RankTitleInfo title_info = null;
		foreach(KeyValuePair<int, RankTitleInfo> it in RankingTitleDic)
		{
			if(it.Key <= point)
			{
				return it.Value;
			}
			title_info = it.Value;
		}
		return title_info;
	}
}
