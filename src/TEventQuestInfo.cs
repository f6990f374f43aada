/*
 * Builds an event quest record from a string-keyed dictionary and answers status questions about
 * it. The factory copies the shared fields first. Then, only for weekly-rule quests, it also reads
 * the remaining time and a prize table into four parallel 50-slot arrays. The status checks
 * compare the stored Status, and the factory itself calls isClose, so Status must be set before
 * the weekly block runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TEventQuestInfo
{
	private TEventQuestInfo()
	{
	}

	public static TEventQuestInfo infoWithDictionary(Dictionary<string, object> arenaDict)
	{
		if (arenaDict == null)
		{
			return null;
		}
		TEventQuestInfo tEventQuestInfo = new TEventQuestInfo
		{
			OpenId = arenaDict.GetInt("open_id", 0),
			EventId = arenaDict.GetInt("event_id", 0),
			Status = (EventQuestStatus)arenaDict.GetInt("status", 0),
			Rule = (EventQuestRule)arenaDict.GetInt("rule", 0),
			Type = arenaDict.GetInt("type", 0),
			Name = arenaDict.GetStr("name"),
			Description = arenaDict.GetStr("description"),
			StartTime = arenaDict.GetStr("start_date"),
			EndTime = arenaDict.GetStr("end_date")
		};
		// Quests with any other rule keep LastHour, LastMinute, MyRank and PrizeMax at 0 and every
		// prize slot at 0, since those fields are left at their defaults.
		if (tEventQuestInfo.Rule == EventQuestRule.WEEKLY)
		{
			// Status is already assigned in the initializer above, so the rank is read only for a
			// closed quest; an open weekly quest leaves MyRank at 0.
			if (tEventQuestInfo.isClose())
			{
				tEventQuestInfo.MyRank = arenaDict.GetInt("rank", 0);
			}
			tEventQuestInfo.LastHour = arenaDict.GetInt("last_hour", -1);
			tEventQuestInfo.LastMinute = arenaDict.GetInt("last_minute", -1);
			List<Dictionary<string, object>> list = arenaDict.GetList("prize");
			tEventQuestInfo.PrizeMax = list.Count;
			// Entry i fills slot i of all four arrays, so a list of 3 prizes sets PrizeMax to 3
			// and leaves slots 3 to 49 at 0.
			for (int i = 0; i < list.Count; i++)
			{
				tEventQuestInfo.PrizeItem[i] = list[i].GetInt("prize_item", 0);
				tEventQuestInfo.PrizeType[i] = list[i].GetInt("prize_type", 0);
				tEventQuestInfo.PrizePoint[i] = list[i].GetInt("prize_point", 0);
				tEventQuestInfo.PrizeNum[i] = list[i].GetInt("prize_num", 0);
			}
		}
		return tEventQuestInfo;
	}

	public bool isClose()
	{
		return this.Status == EventQuestStatus.CLOSE;
	}

	public bool isOpen()
	{
		return this.Status == EventQuestStatus.OPEN;
	}

	public bool isCollectiong()
	{
		return this.Status == EventQuestStatus.COLLECTING || this.Status == EventQuestStatus.COLLECTING_BEFORE;
	}

	public int OpenId;

	public int EventId;

	public EventQuestStatus Status;

	public int JoinNum;

	public int MemberMax;

	public int Group;

	public int Grade;

	public int RoomId;

	public EventQuestRule Rule;

	public int Type;

	public string StartTime;

	public string EndTime;

	public string Name;

	public string Description;

	public int Item1;

	public int Item2;

	public int Item3;

	public int Item4;

	public int Item1Rank;

	public int Item2Rank;

	public int Item3Rank;

	public int Challenge;

	public const int PRIZE_MAX = 50;

	public int PrizeMax;

	public int[] PrizeItem = new int[50];

	public int[] PrizePoint = new int[50];

	public int[] PrizeType = new int[50];

	public int[] PrizeNum = new int[50];

	public int LastHour;

	public int LastMinute;

	public int GetItemNum;

	public int GetBonusNum;

	public int MyRank;

	public int MyPoint;
}
