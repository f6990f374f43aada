// Replaces NGUI: UILabel, a widget that holds its text.
public class UILabel : UIWidget
{
	string mText = "";

	// NGUI keeps an empty string for null.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
