/// <summary>
/// Six tutorial collider identifiers, numbered 0 to 5 in declared order.
/// </summary>
public enum TutorialColliderEnum
{
	DOCK_CARD_01,
	DOCK_CARD_02,
	DOCK_CLOSE,
	DETAIL_DECIDE,
	DETAIL_SELL,
	DETAIL_TABBED_X1
}
