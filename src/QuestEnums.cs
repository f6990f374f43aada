/// <summary>
/// イベントイベント種別.
/// </summary>
public enum QuestEvent
{
	DUMMY	= -1,
	NORMAL	= 0,
	LUCKY	= 1,
	ITEM	= 2,
	BATTLE	= 3,
	BOSS	= 4,
}

public enum QuestUiStatus
{
	MAP = 0,
	QUEST,
	QUEST_EXEC,
	QUEST_RESULT,
	BATTLE_RESULT,
	RESULT_ITEM,
	CLEAR,

	/// <summary>
	/// Numbering continues from CLEAR = 6, so BOSS is 7 and ERROR ends at 10.
	/// </summary>
	BOSS,
	BOSS_KILL,

	NEWCHARACTER,
	ERROR,
}
