// Replaces NGUI: UISprite, a sprite named by its atlas entry.
public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}
