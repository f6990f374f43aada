// The timing index of BattleMovie.GetMovie: 0 before the fight, 1 after it.
public enum EventTiming
{
	CHARA_1_WAIT	= 1,
}
