// Stands in for NGUI's UIBasicSprite: keeps the fill amount and its direction.
public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;

	public bool invert;
}
