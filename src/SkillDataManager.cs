public class SkillDataManager
{
	// Integer flags of the skill data.
	public enum bool_type
	{
		FALSE	= 0,
		TRUE	= 1,
	}
}
