/*
 * Fills one shop row's icon and labels for either gold or crystal goods, and splits a store price
 * string into a currency part and an amount part. Gold rows show the given buy value and hide the
 * currency label. Crystal rows look up the shared static price table by item ID, and fall back to
 * the text "Buy" with a blank currency when the ID has no entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CashItem : MonoBehaviour 
{
	public UISprite spIcon;
	public UISprite spValueIcon;

	public UILabel lbTitle;
	public UILabel lbValue;
	public UILabel lbBuyValue;

	public UIButton button;

	/// <summary>
	/// Shared by every CashItem, so it must be filled before SetItem runs for crystal rows or they
	/// show the fallback text.
	/// </summary>
	public static Dictionary<string, PriceInfo> priceInfos = new Dictionary<string, PriceInfo>();
	public UILabelGroupControl lbCurrency;

	public string ID { get; private set; }

	public void SetItem(GoodsType type, string id, string iconName, string value, string buyValue)
	{
		ID = id;
		spIcon.spriteName = iconName;
		spIcon.MakePixelPerfect();

		if( type == GoodsType.Gold )
		{
			lbTitle.text = "GOLD";
			NGUITools.SetActive(lbCurrency.gameObject, false);
			lbValue.text = value;
			lbBuyValue.text = buyValue;
		}
		else
		{
			lbTitle.text = "Crystal";
			// Crystal rows hide the value icon shown next to gold amounts.
			NGUITools.SetActive(spValueIcon.gameObject, false);
			lbValue.text = value;

			if( priceInfos.ContainsKey(ID) )
			{
				lbBuyValue.text = priceInfos[ID].strPrice;
				lbCurrency.text = priceInfos[ID].strCurrency;
			}
			else
			{
				lbBuyValue.text = "Buy";
				lbCurrency.text = string.Empty;
			}
		}
	}

	public class PriceInfo
	{
		protected PriceInfo()
		{
		}

		public PriceInfo(string str)
		{
			// Only the first match of each pattern is kept: currency is the first run of
			// characters that are neither punctuation nor digits, price the first run of
			// punctuation and digits, so "$1.99" gives "$" and "1.99".
			strCurrency = Regex.Match(str, @"[^\p{P}\d]+").Value;
			strPrice = Regex.Match(str, @"[\p{P}\d]+").Value;
		}

		public string strCurrency { get; private set; }

		public string strPrice { get; private set; }
	}
}
