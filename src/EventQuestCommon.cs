/// <summary>
/// Event quest enums. Member types skip 3 and jump to LEADER = 4, and status skips to CLOSE = 9.
/// DUMMY is -1, except in EventQuestRule, where it is 0.
/// </summary>
public enum EventQuestMemberType {
	GROUP	= 0, //<!関係なし
	MEMBER	= 1, //<!控えメンバー
	SELF	= 2, //<!ただのプレイヤー
	LEADER	= 4, //<!リーダー
};

public enum EventQuestStatus {
	DUMMY				= -1,
	COMING				= 0,
	OPEN				= 1,
	COLLECTING_BEFORE	= 2,
	COLLECTING			= 3,
	CLOSE				= 9,
}

public enum EventQuestRule
{
	DUMMY,
	DAILY,
	WEEKLY
}

public enum EventQuestEvent {
	DUMMY	= -1,
	NORMAL	= 0,
	ITEM	= 1,
	BATTLE	= 2,
	BOSS	= 3,
}

public enum EventQuestCellType
{
	OPEN,
	CLOSE
}
