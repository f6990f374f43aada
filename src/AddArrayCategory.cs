/// <summary>
/// Two add modes; NOT_ADD is 0, so it is the default value.
/// </summary>
public enum AddArrayCategory{
	NOT_ADD,
	ADD_SUMMON
}
