/// <summary>
/// HP gauge display modes; NotShow is 0, the default for an unset value.
/// </summary>
public enum HPGaugeType{
	NotShow,
	Green,
	Purple,
}
