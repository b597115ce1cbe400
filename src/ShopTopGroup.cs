using UnityEngine;

// Price and buy button above the shop list, and the explanation of the tapped entry. goBuy's button
// calls ItemShop.ClickItemBuy, goCancel's ItemShop.ClickBuyCancel.
public class ShopTopGroup : MonoBehaviour
{
	public GameObject goBuy;

	public GameObject goCancel;

	public GameObject goExplanation;

	public UISprite spGoodsIcon;

	public UILabel lbGoodsValue;

	public UILabel lbExplanation;

	// GoodsType.None marks an item or skill already chosen: the cancel button shows instead of the price.
	public void ShowButton(GoodsType type, string value)
	{
		NGUITools.SetActive(goBuy, type != GoodsType.None);
		NGUITools.SetActive(goCancel, type == GoodsType.None);
		spGoodsIcon.spriteName = type.ToString();
		lbGoodsValue.text = value;
	}

	public void HideButton()
	{
		NGUITools.SetActive(goBuy, false);
		NGUITools.SetActive(goCancel, false);
	}

	public void ShowExplanation(string text)
	{
		NGUITools.SetActive(goExplanation, true);
		lbExplanation.text = text;
	}

	public void HideAll()
	{
		HideButton();
		NGUITools.SetActive(goExplanation, false);
	}
}
