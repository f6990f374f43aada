public enum BonusType
{
	/// <summary>
	/// 闘技場 ランキング報酬
	/// </summary>
	ArenaRankBonus = 0,

	/// <summary>
	/// 闘技場 ポイント報酬
	/// </summary>
	ArenaPointBonus,

	/// <summary>
	/// 招待報酬（招待者）
	/// </summary>
	InviteHost,

	/// <summary>
	/// 招待報酬（招待された人）
	/// </summary>
	InviteGuest,

	/// <summary>
	/// デイリーボーナス
	/// </summary>
	DailyBonus,

	/// <summary>
	/// ホーテン報酬
	/// </summary>
	HotenBonus,

	/// <summary>
	/// ドロップアップ
	/// </summary>
	TokutenBonus,

	/// <summary>
	/// バディインセンティブ
	/// </summary>
	BuddyIncentive,

	/// <summary>
	/// フレンドインセンティブ
	/// </summary>
	FriendIncentive,

	/// <summary>
	/// バディボーナス プラス
	/// </summary>
	BuddyExIncentive,

	/// <summary>
	/// ノア討伐フレンドインセンティブ
	/// </summary>
	NoahIncentive,

	/// <summary>
	/// 闘技場 賞品報酬
	/// </summary>
	ArenaSurpriseBonus,

	//20130625 RPチャレンジランキング報酬
	RankingBonusWinRatio,
	RankingBonusHelpWinRatio,
	RankingBonusMaxDamage,
	RankingBonusTotal,

	// カード精錬抽選確定カード報酬
	GachaOmake,
	GachaOmakeOver,

	/// <summary>
	/// None is 18, not zero, so default(BonusType) is ArenaRankBonus, and any member inserted above
	/// shifts None.
	/// </summary>
	None,
};
