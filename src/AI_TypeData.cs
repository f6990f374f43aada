/// <summary>
/// Three AI type values; nonAI is 0, so an unset field reads as nonAI.
/// </summary>
public enum AI_TypeData
{
	nonAI,
	Low_Now_HP,
	ETC_Char_Target
}
