/*
 * ShopItemInfo pairs an id and model with float values, and ShopBuyInfo links a purchase to its
 * target and goods type.
 */
using UnityEngine;

public class ShopItemInfo {
	public string Id;
	public string modelName;
	public float[] value;
}

public class ShopBuyInfo
{
	public string Id;
	public string targetId;
	public float value;
	public GoodsType goodsType;
	public string expId;
    public string skillid;
}
