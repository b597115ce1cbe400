using UnityEngine;

// One entry of an ItemShop list: the model of a weapon, character, pet, item or skill, its lock and its tick.
public class ShopItem : MonoBehaviour
{
	public UIButton button;

	public UIToggle toggle;

	public Transform tfCharacter;

	public Transform tfModel;

	public UISprite spLock;

	public UILabel lbName;

	private ItemShop shop;

	private Transform model;

	public string value { get; private set; }

	public int index { get; private set; }

	public bool isLock { get; private set; }

	public string shopID { get; private set; }

	private void Update()
	{
		// The ticked entry turns with the shop's shared offset; the others face front.
		if (model != null)
		{
			model.localRotation = toggle.value ? shop.objectRotationOffset : Quaternion.identity;
		}
	}

	public void SetShopID(string id)
	{
		shopID = id;
	}

	public void SetLock(bool isLock)
	{
		this.isLock = isLock;
		NGUITools.SetActive(spLock.gameObject, isLock);
	}

	public void SetWeapon(ItemShop shop, int index, string modelName, string id, bool isLock, bool isCheck)
	{
		SetModel(shop, index, id, ResourceMgr.GetWeapon(modelName), tfModel, isLock);
		lbName.text = TableMgr.LocalizeString(TableMgr.GetWeaponInfo(id).nameId);
		toggle.Set(isCheck);
	}

	public void SetCharacter(ItemShop shop, int index, string id, bool isLock, bool isCheck)
	{
		SetModel(shop, index, id, ResourceMgr.GetCharacterSkin(id), tfCharacter, isLock);
		toggle.Set(isCheck);
	}

	public void SetPet(ItemShop shop, int index, string id, bool isLock, bool isCheck)
	{
		SetModel(shop, index, id, ResourceMgr.GetPet(id), tfModel, isLock);
		toggle.Set(isCheck);
	}

	public void SetItem(ItemShop shop, int index, string modelName, string id)
	{
		SetModel(shop, index, id, ResourceMgr.GetShopItem(modelName), tfModel, false);
	}

	public void SetSkill(ItemShop shop, int index, string modelName, string id)
	{
		SetModel(shop, index, id, ResourceMgr.GetSkillShopModel(modelName), tfModel, false);
		lbName.text = TableMgr.LocalizeString(TableMgr.GetSkillInfo(id).nameId);
	}

	// The model only displays, so its own scripts are switched off before they start; a character
	// keeps its Animator, which ItemShop gives the lobby controller.
	private void SetModel(ItemShop shop, int index, string id, GameObject prefab, Transform parent, bool isLock)
	{
		this.shop = shop;
		this.index = index;
		value = id;
		model = CustomMathf.Instantiate<Transform>(prefab, parent);
		foreach (MonoBehaviour info in model.GetComponentsInChildren<MonoBehaviour>())
		{
			info.enabled = false;
		}
		SetLock(isLock);
	}
}
