/*
 * Data record for a cash entry: id, icon name, two integer amounts and goods type.
 */
using UnityEngine;

public class CashInfo {
	public string Id;
	public string iconName;
	public int value;
	public int buyValue;

	public GoodsType goodsType;
}
