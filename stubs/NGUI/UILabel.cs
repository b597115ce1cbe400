// Stands in for NGUI's UILabel: keeps the text and how it overflows.
public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
	}

	public string text = string.Empty;

	public Overflow overflowMethod;
}
