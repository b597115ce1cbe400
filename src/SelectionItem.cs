using UnityEngine;

// The bar of chosen consumables: slot i shows the sprite of the i-th item of playerData.selectItem.
public class SelectionItem : MonoBehaviour
{
	public UISprite[] spItems;

	public void SetItem(string modelName, int index)
	{
		spItems[index].spriteName = modelName;
	}

	public void RemoveItem(int index)
	{
		spItems[index].spriteName = string.Empty;
	}
}
