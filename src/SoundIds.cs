// Sound ids under the names the scenes use. Each is the index of a clip that SoundSe (SE) or
// Sound (BGM) loads, so each takes the value of the constant it names there.

// SoundSe.Play
public enum SE
{
	Touch		= SoundSe.SE_CMN_DECISION,
	Kettei		= SoundSe.SE_CMN_DECISION,
	Cancel		= SoundSe.SE_CMN_CANCEL,
	GachaBronze	= SoundSe.SE_CMN_GACHA_NOTICE1,
	GachaSilver	= SoundSe.SE_CMN_GACHA_NOTICE2,
	GachaGold	= SoundSe.SE_CMN_GACHA_NOTICE3,
}

// SoundSe.Play (character making)
public enum SE_LIST
{
	DECIDE	= SoundSe.SE_CMN_DECISION,
	CANCEL	= SoundSe.SE_CMN_CANCEL,
	CURSOR	= SoundSe.SE_CMN_EXCHANGE1,
	BACK	= SoundSe.SE_CMN_WINDOW1,		// the next button opens a window
}

// SoundSe.Play (item menu)
public enum SeId
{
	SE_DECISION	= SoundSe.SE_CMN_DECISION,
	SE_CANCEL	= SoundSe.SE_CMN_CANCEL,
	SE_BONUS	= SoundSe.SE_CMN_ITEM,
}

// SoundSe.Play (shop, synthesis)
public static class SoundConst
{
	public const int SE_DECIDE			= SoundSe.SE_CMN_DECISION;
	public const int SE_CANCEL			= SoundSe.SE_CMN_CANCEL;
	public const int SE_SLIDE			= SoundSe.SE_CMN_EXCHANGE1;
	public const int SE_SYNTHESIS_01	= SoundSe.SE_CMN_SYNTHESIS1;
}

public static class SceneCommon
{
	// SoundSe.Play (event quests)
	public enum SeList
	{
		DECIDE_1		= SoundSe.SE_CMN_DECISION,
		GACHA_DECIDE	= SoundSe.SE_CMN_DECISION,
		CANCEL_3		= SoundSe.SE_CMN_CANCEL,
		EV_IMPACT		= SoundSe.JGL_QUEST_CLEAR,	// the floor clear effect
	}
}

// Sound.Play
public enum BGM
{
	GENERAL	= Sound.BGM_MAIN,
}

// Sound.Play (making movies, after the opening)
public enum BGM_LIST
{
	MOVIE_BOOK	= Sound.BGM_OPENING,
}
