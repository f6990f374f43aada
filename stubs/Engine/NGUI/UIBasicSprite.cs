// Replaces NGUI: UIBasicSprite, the sprite base with its flip setting.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public Flip flip { get; set; }
}
