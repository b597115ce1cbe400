// Stands in for NGUI's UISprite: keeps the sprite name.
public class UISprite : UIBasicSprite
{
	public string spriteName;
}
