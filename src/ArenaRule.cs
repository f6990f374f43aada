/// <summary>
/// Arena rule kinds; Normal is 0, so an unset value reads as Normal.
/// </summary>
public enum ArenaRule{
	Normal,
	Grandprix,
	Normal2
}
