// Stands in for NGUI's UIButtonColor: base of UIButton (its colour tinting is not needed).
public class UIButtonColor : UIWidgetContainer
{
}
