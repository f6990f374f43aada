/// <summary>
/// Three walk states, with Normal in the middle at 1.
/// </summary>
public enum WalkStatus{
		toWalk,
		Normal,
		toRanning,
}
