// Player.QuestBoss / EventBoothBoss, sent as "is_boss_defeat_flag".
public enum QuestBossState
{
	CLEAR	= 1,
}
