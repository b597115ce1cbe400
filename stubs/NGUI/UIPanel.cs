// Stands in for NGUI's UIPanel: keeps the panel alpha.
public class UIPanel : UIRect
{
	public float alpha = 1f;
}
