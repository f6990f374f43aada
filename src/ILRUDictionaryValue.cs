/// <summary>
/// Lets a stored value report its size as an int through Size.
/// </summary>
public interface ILRUDictionaryValue
{
	int Size();
}
