/*
 * Runs the lobby shop panel, with one list per tab: weapons, characters, pets, consumable items
 * and skills. Awake builds a ShopItem for every shop table row, and each row's click is routed by
 * method name to a ClickItem_* handler. Those handlers track a tentative pick per tab in
 * currentTapSelectionCheck and the pending purchase in selectionInfo. ClickItemBuy, ClickBuyAccept
 * and ClickBuyCancel charge or refund currency, update player data, then re-fire the item's click
 * so its handler redraws it. ClickShop slides the panel in or out and ShowMoveFinish completes the
 * move, while isShowMove blocks overlapping toggles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShop : LobbyMono
{
	/// <summary>
	/// Describes the purchase pending in the top group: which item, its tab kind, which currency it
	/// costs and how much. CheckGoods and the buy and cancel methods read it.
	/// </summary>
	private struct SelectionInfo
	{
		public ShopItem shopItem;

		public ShopModel itemType;

		public GoodsType goodsType;

		public int goodsValue;
	}

	public GameObject baseItem;

	public LobbyMain lobbyMian;

	public RuntimeAnimatorController characterDefaultAnim;

	public GameObject shopList;

	public ShopTopGroup shopTopGroup;

	public SelectionItem selectionItem;

	public Transform tfDragCamera;

	public UIDragCamera dragCamera;

	public Transform tfItemListTap;

	/// <summary>
	/// One list parent per tab, in the order 0 weapon, 1 character, 2 pet, 3 item, 4 skill. Every
	/// per-tab index in this class follows that order.
	/// </summary>
	public Transform[] tfLists;

	/// <summary>
	/// Degrees per unit of ApplyDelta's scaled delta, which folds in a factor of 360 (see
	/// ApplyDelta).
	/// </summary>
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	private Transform myTransform;

	private UIDraggableCamera draggableCamera;

	/// <summary>
	/// Horizontal distance the tab strip slides when the shop opens or closes.
	/// </summary>
	private float showTapValue = 144f;

	/// <summary>
	/// Vertical distance the shop panel slides when it opens or closes.
	/// </summary>
	private float showListValue = 200f;

	/// <summary>
	/// Spacing between items in a list, used to turn an item index into a camera x position.
	/// </summary>
	private float itemInterval = 184f;

	private int currentList;

	/// <summary>
	/// Starts true so that OnEnable before Start activates shopList. Start then sets it false for
	/// the hidden starting state.
	/// </summary>
	private bool isShopShow = true;

	private bool isShowMove;

	/// <summary>
	/// Camera position that ShopActive computes when the shop closes. ShowMoveFinish and Start
	/// apply it once the panel is out of view.
	/// </summary>
	private Vector3 itemCameraResetPos;

	private SelectionInfo selectionInfo;

	/// <summary>
	/// Set after the first accept on the not-enough-currency popup. A second accept then opens the
	/// cash screen.
	/// </summary>
	private bool isGaudeCashShop;

	/// <summary>
	/// The drag camera collider plus every item's collider, registered in SetCallback. ShopActive
	/// enables or disables them all together so the lists take input only while the shop is open.
	/// </summary>
	private List<BoxCollider2D> listColliders = new List<BoxCollider2D>();

	/// <summary>
	/// One tentative pick per tab, indexed like tfLists. A null entry means nothing is picked, so
	/// the next click on any item is handled afresh.
	/// </summary>
	private List<ShopItem> currentTapSelectionCheck = new List<ShopItem>();

	/// <summary>
	/// Purchased consumable items, oldest first. ClickItemBuy caps the list at three.
	/// </summary>
	private List<ShopItem> listSelectionItems = new List<ShopItem>();

	/// <summary>
	/// Purchased skill selection, kept at no more than one entry by ClickItemBuy.
	/// </summary>
	private List<ShopItem> listSelectionSkills = new List<ShopItem>();

	/// <summary>
	/// Equipped item for each of the three equipment tabs (0 to 2), or null. Awake adds one slot
	/// per tab index below 3.
	/// </summary>
	private List<ShopItem> equipItems = new List<ShopItem>();

	/// <summary>
	/// Character items keyed by target id, so UnlockCharacter can find them. Dictionary.Add in
	/// LoadItem_Character throws if a target id repeats.
	/// </summary>
	private Dictionary<string, ShopItem> characterItems = new Dictionary<string, ShopItem>();

	/// <summary>
	/// Accumulated preview rotation that ApplyDelta advances every frame. ClickListTap resets it to
	/// identity.
	/// </summary>
	public Quaternion objectRotationOffset { get; private set; }

	private void OnEnable()
	{
		if (isShopShow)
		{
			shopList.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (isShopShow)
		{
			shopList.SetActive(false);
		}
	}

	private void Awake()
	{
		// Tables and player data must load before the loop, because each LoadItem_* reads both.
		SingletonMonoBehaviour<TableMgr>.Instance.LoadTable();
		objectRotationOffset = Quaternion.identity;
		myTransform = transform;
		listColliders.Add(dragCamera.GetComponent<BoxCollider2D>());
		draggableCamera = tfDragCamera.GetComponent<UIDraggableCamera>();
		ResourceMgr.LoadLobbyData();
		GameDataMgr.LoadData();
		for (int i = 0; i < tfLists.Length; i++)
		{
			// Only the first three tabs have an equipped slot. Adding it before the loaders run
			// lets them write equipItems[i].
			if (i < 3)
			{
				equipItems.Add(null);
			}
			if (i == 0)
			{
				LoadItem_Weapon(i);
			}
			else if (i == 1)
			{
				LoadItem_Character(i);
			}
			else if (i == 2)
			{
				LoadItem_Pet(i);
			}
			else if (i == 3)
			{
				LoadItem_Item(i);
			}
			else
			{
				// Any list index of 4 or more is filled as a skill list.
				LoadItem_Skill(i);
			}
			currentTapSelectionCheck.Add(null);
		}
	}

	private System.Collections.IEnumerator Start()
	{
		// The slides below move the panel and tab strip out of view. With the flag false, the
		// ShopActive call below only disables colliders and skips the camera reset computation.
		isShopShow = false;
		myTransform.localPosition += Vector3.down * showListValue;
		tfItemListTap.localPosition += Vector3.left * showTapValue;
		shopTopGroup.HideAll();
		SingletonMonoBehaviour<PlayerMgr>.Instance.CreateCharcter(GameDataMgr.playerData.equipCharacterSkin, true);
		SingletonMonoBehaviour<PlayerMgr>.Instance.SetWeapon(GameDataMgr.playerData.equipWeaponID);
		SingletonMonoBehaviour<PlayerMgr>.Instance.CreatePet(GameDataMgr.playerData.equipPet, true);
		// Waits for the end of the frame before activating just the current list and disabling
		// input.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < tfLists.Length; i++)
		{
			NGUITools.SetActive(tfLists[i].gameObject, i == currentList);
		}
		ShopActive(false);
		tfDragCamera.localPosition = itemCameraResetPos;
	}

	private void Update()
	{
		// Advances the preview rotation every frame, even while the shop is hidden.
		ApplyDelta(Time.deltaTime);
	}

	/// <summary>
	/// Adds a UIDragCamera so that dragging over an item scrolls the shared list camera. Also
	/// registers the item's collider for ShopActive. Binds the click by method name with the item
	/// as its single argument, so callbackFuntion must name a method of this class that takes a
	/// ShopItem.
	/// </summary>
	private void SetCallback(ShopItem item, string callbackFuntion)
	{
		item.gameObject.AddComponent<UIDragCamera>().draggableCamera = draggableCamera;
		listColliders.Add(item.GetComponent<BoxCollider2D>());
		EventDelegate eventDelegate = new EventDelegate(this, callbackFuntion);
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		parameter.obj = item;
		parameter.expectedType = typeof(ShopItem);
		eventDelegate.parameters[0] = parameter;
		EventDelegate.Add(item.button.onClick, eventDelegate);
	}

	private void LoadItem_Weapon(int i)
	{
		// Position of each item within its list, in table order. SetItemCameraPosition later turns
		// it into a camera offset.
		int index = 0;
		string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Weapon);
		foreach (string key in shopBuyInfos)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Weapon, key);
			WeaponInfo weaponInfo = TableMgr.GetWeaponInfo(shopBuyInfo.targetId);
			ShopItem shopItem = CustomMathf.Instantiate<ShopItem>(baseItem, tfLists[i]);
			bool check = false;
			// The row matching the saved equipped weapon becomes the equipped slot and is shown
			// checked.
			if (weaponInfo.Id == GameDataMgr.playerData.equipWeaponID)
			{
				equipItems[i] = shopItem;
				check = true;
			}
			shopItem.SetShopID(shopBuyInfo.Id);
			// The item is locked when the player does not own the weapon.
			shopItem.SetWeapon(this, index++, weaponInfo.modelName, weaponInfo.Id, !GameDataMgr.playerData.possessWeapon.Contains(weaponInfo.Id), check);
			SetCallback(shopItem, "ClickItem_Weapon");
			shopItem.name = shopBuyInfo.Id;
		}
		// Asks the table to lay out the newly added children.
		tfLists[i].GetComponent<UITable>().repositionNow = true;
	}

	private void LoadItem_Character(int i)
	{
		int index = 0;
		string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Character);
		foreach (string key in shopBuyInfos)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Character, key);
			ShopItem shopItem = CustomMathf.Instantiate<ShopItem>(baseItem, tfLists[i]);
			bool check = false;
			if (shopBuyInfo.targetId == GameDataMgr.playerData.equipCharacterSkin)
			{
				equipItems[i] = shopItem;
				check = true;
			}
			shopItem.SetShopID(shopBuyInfo.Id);
			shopItem.SetCharacter(this, index++, shopBuyInfo.targetId, !GameDataMgr.playerData.possessCharacterSkin.Contains(shopBuyInfo.targetId), check);
			// Every character preview uses the shared default animator.
			shopItem.tfCharacter.GetComponentInChildren<Animator>().runtimeAnimatorController = characterDefaultAnim;
			SetCallback(shopItem, "ClickItem_Character");
			characterItems.Add(shopBuyInfo.targetId, shopItem);
			shopItem.name = shopBuyInfo.Id;
		}
		tfLists[i].GetComponent<UITable>().repositionNow = true;
	}

	private void LoadItem_Pet(int i)
	{
		int index = 0;
		string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Pet);
		foreach (string key in shopBuyInfos)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Pet, key);
			ShopItem shopItem = CustomMathf.Instantiate<ShopItem>(baseItem, tfLists[i]);
			bool check = false;
			if (shopBuyInfo.targetId == GameDataMgr.playerData.equipPet)
			{
				equipItems[i] = shopItem;
				check = true;
			}
			shopItem.SetShopID(shopBuyInfo.Id);
			shopItem.SetPet(this, index++, shopBuyInfo.targetId, !GameDataMgr.playerData.possessPet.Contains(shopBuyInfo.targetId), check);
			SetCallback(shopItem, "ClickItem_Pet");
			shopItem.name = shopBuyInfo.Id;
		}
		tfLists[i].GetComponent<UITable>().repositionNow = true;
	}

	private void LoadItem_Item(int i)
	{
		int index = 0;
		string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Item);
		foreach (string key in shopBuyInfos)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Item, key);
			ShopItemInfo itemInfo = TableMgr.GetItemInfo(EItemType.Shop, shopBuyInfo.targetId);
			ShopItem shopItem = CustomMathf.Instantiate<ShopItem>(baseItem, tfLists[i]);
			shopItem.SetShopID(shopBuyInfo.Id);
			shopItem.SetItem(this, index++, itemInfo.modelName, itemInfo.Id);
			SetCallback(shopItem, "ClickItem_Item");
			// With the toggle disabled, clicks do not flip it. ClickItem_Item and the buy methods
			// set its state with toggle.Set.
			shopItem.toggle.enabled = false;
			int selectIndex = -1;
			// Finds the slot this item occupies in the saved selection. If the id appears more
			// than once, the last matching slot wins.
			for (int j = 0; j < GameDataMgr.playerData.selectItem.Count; j++)
			{
				if (itemInfo.Id == GameDataMgr.playerData.selectItem[j])
				{
					selectIndex = j;
				}
			}
			bool isSelected = selectIndex != -1;
			shopItem.toggle.Set(isSelected);
			if (isSelected)
			{
				// Selected items join listSelectionItems in table order, while the slot display
				// uses the saved slot index.
				listSelectionItems.Add(shopItem);
				selectionItem.SetItem(itemInfo.modelName, selectIndex);
			}
			shopItem.name = shopBuyInfo.Id;
		}
		tfLists[i].GetComponent<UITable>().repositionNow = true;
	}

	private void LoadItem_Skill(int i)
	{
		int index = 0;
		string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Skill);
		foreach (string key in shopBuyInfos)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Skill, key);
			SkillInfo skillInfo = TableMgr.GetSkillInfo(shopBuyInfo.targetId);
			ShopItem shopItem = CustomMathf.Instantiate<ShopItem>(baseItem, tfLists[i]);
			shopItem.SetShopID(shopBuyInfo.Id);
			shopItem.SetSkill(this, index++, skillInfo.modelName, skillInfo.Id);
			SetCallback(shopItem, "ClickItem_Skill");
			bool isSelected = GameDataMgr.playerData.selectSkills.Contains(skillInfo.Id);
			shopItem.toggle.Set(isSelected);
			if (isSelected)
			{
				listSelectionSkills.Add(shopItem);
			}
			shopItem.name = shopBuyInfo.Id;
		}
		tfLists[i].GetComponent<UITable>().repositionNow = true;
	}

	public override void Close(Stack<LobbyMono> popupMono)
	{
		// Back navigation from the popup stack closes the shop through the same path as the shop
		// button.
		ClickShop();
	}

	public void ApplyDelta(float delta)
	{
		// Scales the frame time by 360 before applying rotationsPerSecond. With the default y of
		// 0.1, one second of delta adds 36 degrees around Y, and a 0.016 delta adds about 0.58
		// degrees.
		delta *= 360f;
		objectRotationOffset *= Quaternion.Euler(rotationsPerSecond * delta);
	}

	private void ShopActive(bool b)
	{
		// When closing an open shop, this computes where the camera should rest: on the equipped
		// item for tabs 0 to 2, otherwise index 0. It then restores the current position, so the
		// view does not jump during the slide-out. ShowMoveFinish applies the stored value.
		if (!b && isShopShow)
		{
			int index = 0;
			if (currentList < 3)
			{
				ShopItem shopItem = equipItems[currentList];
				if (shopItem != null)
				{
					shopItem.toggle.value = true;
					index = shopItem.index;
				}
			}
			Vector3 localPosition = tfDragCamera.localPosition;
			itemCameraResetPos = SetItemCameraPosition(index);
			tfDragCamera.localPosition = localPosition;
		}
		for (int i = 0; i < listColliders.Count; i++)
		{
			listColliders[i].enabled = b;
		}
	}

	/// <summary>
	/// A press and release, followed by zeroing the momentum, leaves no drag motion running after
	/// the jump. The x offset is 184*(index-2), so index 0 gives -368, index 2 gives 0 and index 5
	/// gives 552. ConstrainToBounds(true) then clamps to the list bounds, and the clamped position
	/// is returned.
	/// </summary>
	private Vector3 SetItemCameraPosition(int index)
	{
		draggableCamera.Press(true);
		draggableCamera.Press(false);
		draggableCamera.currentMomentum = Vector2.zero;
		tfDragCamera.localPosition = Vector3.right * itemInterval * (index - 2);
		draggableCamera.ConstrainToBounds(true);
		return tfDragCamera.localPosition;
	}

	/// <summary>
	/// Deducts selectionInfo.goodsValue from the chosen currency when the balance covers it, and
	/// returns false. Otherwise it charges nothing, shows a choose popup and returns true. Any
	/// goods type other than Crystal is paid in Gold.
	/// </summary>
	private bool CheckGoods()
	{
		bool isNotEnough = false;
		if (selectionInfo.goodsType == GoodsType.Crystal)
		{
			if (lobbyMian.Crystal >= selectionInfo.goodsValue)
			{
				lobbyMian.Crystal -= selectionInfo.goodsValue;
			}
			else
			{
				isNotEnough = true;
			}
		}
		else if (lobbyMian.Gold >= selectionInfo.goodsValue)
		{
			lobbyMian.Gold -= selectionInfo.goodsValue;
		}
		else
		{
			isNotEnough = true;
		}
		if (isNotEnough)
		{
			LobbyPopup.SetChoosePopup(TableMgr.LocalizeString("OI2A"), delegate
			{
				// The first accept only sets the flag. The second accept hides the popup and opens
				// the crystal or gold cash screen, then clears the flag.
				if (!isGaudeCashShop)
				{
					isGaudeCashShop = true;
				}
				else
				{
					LobbyPopup.Hide();
					if (selectionInfo.goodsType == GoodsType.Crystal)
					{
						lobbyMian.ClickCashCrystal();
					}
					else
					{
						lobbyMian.ClickCashGold();
					}
					isGaudeCashShop = false;
				}
			}, delegate
			{
				LobbyPopup.Hide();
				isGaudeCashShop = false;
			});
		}
		return isNotEnough;
	}

	/// <summary>
	/// Undoes tentative picks on the tab being left. On the pet tab, a previewed locked pet is
	/// unchecked when no pet is equipped; optionCanBeNone is briefly allowed so the toggle can turn
	/// off. On the item and skill tabs, the preview is unchecked and purchased selections are
	/// re-checked. Finally every tab's tentative pick is cleared.
	/// </summary>
	private void ResetTepList()
	{
		if (currentList == 2)
		{
			if (equipItems[2] == null && selectionInfo.shopItem != null && GameDataMgr.playerData.equipPet == string.Empty)
			{
				selectionInfo.shopItem.toggle.optionCanBeNone = true;
				selectionInfo.shopItem.toggle.value = false;
				selectionInfo.shopItem.toggle.optionCanBeNone = false;
			}
		}
		else if (currentList == 3)
		{
			if (currentTapSelectionCheck[3] != null)
			{
				currentTapSelectionCheck[3].toggle.Set(false);
				currentTapSelectionCheck[3] = null;
				for (int i = 0; i < listSelectionItems.Count; i++)
				{
					listSelectionItems[i].toggle.Set(true);
				}
			}
		}
		else if (currentList == 4 && currentTapSelectionCheck[4] != null)
		{
			currentTapSelectionCheck[4].toggle.Set(false);
			currentTapSelectionCheck[4] = null;
			for (int j = 0; j < listSelectionSkills.Count; j++)
			{
				listSelectionSkills[j].toggle.Set(true);
			}
		}
		for (int k = 0; k < currentTapSelectionCheck.Count; k++)
		{
			currentTapSelectionCheck[k] = null;
		}
	}

	public void ClickListTap(UIToggle toggle)
	{
		// Radio toggles also fire when they turn off, so only the newly checked tab is handled.
		if (!toggle.value)
		{
			return;
		}
		// Any name that is not Gun, Character, Pet or Item maps to the skill tab, 4.
		int targetList = ((toggle.name == "Gun") ? 0 : ((toggle.name == "Character") ? 1 : ((toggle.name == "Pet") ? 2 : ((toggle.name == "Item") ? 3 : 4))));
		if (currentList == targetList)
		{
			return;
		}
		// Removes a running spring on the camera, so it cannot pull the camera away from the
		// position set below.
		SpringPosition springPosition = tfDragCamera.GetComponent<SpringPosition>();
		if (springPosition != null)
		{
			Destroy(springPosition);
		}
		ResetTepList();
		objectRotationOffset = Quaternion.identity;
		NGUITools.SetActive(tfLists[currentList].gameObject, false);
		currentList = targetList;
		NGUITools.SetActive(tfLists[currentList].gameObject, true);
		int index = 0;
		if (currentList < 3)
		{
			ShopItem shopItem = equipItems[currentList];
			if (shopItem != null)
			{
				shopItem.toggle.value = true;
				index = shopItem.index;
			}
		}
		// Jumps to the equipped item on tabs 0 to 2, otherwise to index 0.
		SetItemCameraPosition(index);
		selectionInfo.shopItem = null;
		shopTopGroup.HideAll();
	}

	public void ClickShop()
	{
		// Ignores clicks while a slide is still running. ShowMoveFinish clears the flag.
		if (isShowMove)
		{
			return;
		}
		if (isShopShow)
		{
			ShopActive(false);
			shopTopGroup.HideAll();
		}
		else
		{
			// While open, the shop sits on the popup stack, so back navigation reaches Close.
			lobbyMian.popupMono.Push(this);
		}
		lobbyMian.ClickShop(isShopShow);
		isShopShow = !isShopShow;
		// Once isShopShow has been flipped, opening moves the panel up by 200 and the tabs right
		// by 144, and closing moves them back. Both tweens take 0.3 seconds.
		TweenPosition tweenPosition = TweenPosition.Begin(gameObject, 0.3f, myTransform.localPosition + Vector3.down * (isShopShow ? -showListValue : showListValue));
		tweenPosition.from = myTransform.localPosition;
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition = TweenPosition.Begin(tfItemListTap.gameObject, 0.3f, tfItemListTap.localPosition + Vector3.left * (isShopShow ? -showTapValue : showTapValue));
		tweenPosition.method = UITweener.Method.EaseInOut;
		isShowMove = true;
	}

	public void ShowMoveFinish()
	{
		if (isShopShow)
		{
			ShopActive(true);
		}
		else
		{
			lobbyMian.popupMono.Pop();
			ResetTepList();
			selectionInfo.shopItem = null;
			tfDragCamera.localPosition = itemCameraResetPos;
		}
		isShowMove = false;
	}

	public void ClickItemBuy()
	{
		// Equipment purchases go through a confirmation popup whose accept runs ClickBuyAccept.
		// Items and skills are charged immediately.
		if (selectionInfo.itemType == ShopModel.Weapon || selectionInfo.itemType == ShopModel.Character || selectionInfo.itemType == ShopModel.Pet)
		{
			LobbyPopup.SetChoosePopup(TableMgr.LocalizeString("LAlR"), ClickBuyAccept, delegate
			{
				LobbyPopup.Hide();
			});
		}
		else if (!CheckGoods())
		{
			if (selectionInfo.itemType == ShopModel.Item)
			{
				// Adds the previewed item as the newest selection. Past three, the oldest is
				// refunded in Gold and unchecked. With [A,B,C] and D bought, the list becomes
				// [A,B,C,D], then A is refunded and removed, giving [B,C,D] in slots 0 to 2.
				listSelectionItems.Add(currentTapSelectionCheck[3]);
				if (listSelectionItems.Count > 3)
				{
					ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Item, listSelectionItems[0].value);
					lobbyMian.Gold += (int)shopBuyInfo.value;
					listSelectionItems[0].toggle.Set(false);
					listSelectionItems.RemoveAt(0);
				}
				// Rebuilds the saved selection and the three slot displays from
				// listSelectionItems. Slots with no item are cleared.
				GameDataMgr.playerData.selectItem.Clear();
				for (int i = 0; i < 3; i++)
				{
					if (listSelectionItems.Count > i)
					{
						selectionItem.SetItem(TableMgr.GetItemInfo(EItemType.Shop, listSelectionItems[i].value).modelName, i);
						GameDataMgr.playerData.selectItem.Add(listSelectionItems[i].value);
					}
					else
					{
						selectionItem.RemoveItem(i);
					}
				}
				currentTapSelectionCheck[3] = null;
			}
			else if (selectionInfo.itemType == ShopModel.Skill)
			{
				listSelectionSkills.Add(currentTapSelectionCheck[4]);
				// Only one skill is kept: buying another refunds the older one in Gold and drops
				// it.
				if (listSelectionSkills.Count > 1)
				{
					ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Skill, listSelectionSkills[0].value);
					lobbyMian.Gold += (int)shopBuyInfo.value;
					listSelectionSkills.RemoveAt(0);
				}
				GameDataMgr.playerData.selectSkills.Clear();
				GameDataMgr.playerData.selectSkills.Add(listSelectionSkills[0].value);
				currentTapSelectionCheck[4] = null;
			}
			// Clearing the tab's tentative pick first means this re-click is handled as new, so
			// the item redraws as purchased.
			EventDelegate.Execute(selectionInfo.shopItem.button.onClick);
			NGUITools.PlaySound(ResourceMgr.GetSound("Ui_shop_buy"));
		}
	}

	public void ClickBuyAccept()
	{
		LobbyPopup.Hide();
		if (!CheckGoods())
		{
			if (selectionInfo.itemType == ShopModel.Weapon)
			{
				// Records ownership and unlocks the item. Clearing the tentative pick lets the
				// re-click below pass the unlocked branch of ClickItem_Weapon and equip it.
				GameDataMgr.AddItem(selectionInfo.itemType, selectionInfo.shopItem.value);
				selectionInfo.shopItem.SetLock(false);
				currentTapSelectionCheck[0] = null;
				GoogleAnalyticsV3.getInstance().LogItem(selectionInfo.shopItem.shopID, selectionInfo.shopItem.value, string.Empty, "무기", selectionInfo.goodsValue, 1L);
				string[] shopBuyInfos = TableMgr.GetShopBuyInfos(BuyType.Weapon);
				string text = string.Empty;
				// Builds one character per weapon shop row in table order: 1 when the row's key is
				// in possessWeapon, 0 otherwise. The result is sent to analytics.
				for (int i = 0; i < shopBuyInfos.Length; i++)
				{
					text += (GameDataMgr.playerData.possessWeapon.Contains(shopBuyInfos[i]) ? "1" : "0");
				}
				GoogleAnalyticsV3.getInstance().LogEvent("무기 구매 순서", "무기 구매 순서 (테이블 순 - 0:미보유, 1:보유)", text, 0L);
				GoogleAnalyticsV3.getInstance().LogEvent("아이템 구매", "무기", selectionInfo.shopItem.value, 1L);
			}
			else if (selectionInfo.itemType == ShopModel.Character)
			{
				GameDataMgr.AddItem(selectionInfo.itemType, selectionInfo.shopItem.value);
				selectionInfo.shopItem.SetLock(false);
				currentTapSelectionCheck[1] = null;
				// A bought character is revealed through the random machine screen, which goes on
				// the popup stack so back navigation can close it.
				lobbyMian.randomMachine.SetActive(true);
				RandomMachine randomMachine = lobbyMian.randomMachine.GetComponent<RandomMachine>();
				randomMachine.ShowResult(selectionInfo.shopItem.value);
				lobbyMian.popupMono.Push(randomMachine);
				GoogleAnalyticsV3.getInstance().LogItem(selectionInfo.shopItem.shopID, selectionInfo.shopItem.value, string.Empty, "캐릭터", selectionInfo.goodsValue, 1L);
				GoogleAnalyticsV3.getInstance().LogEvent("아이템 구매", "캐릭터", selectionInfo.shopItem.value, 1L);
			}
			else if (selectionInfo.itemType == ShopModel.Pet)
			{
				GameDataMgr.AddItem(selectionInfo.itemType, selectionInfo.shopItem.value);
				selectionInfo.shopItem.SetLock(false);
				currentTapSelectionCheck[2] = null;
				GoogleAnalyticsV3.getInstance().LogItem(selectionInfo.shopItem.shopID, selectionInfo.shopItem.value, string.Empty, "펫", selectionInfo.goodsValue, 1L);
				GoogleAnalyticsV3.getInstance().LogEvent("아이템 구매", "펫", selectionInfo.shopItem.value, 1L);
			}
			EventDelegate.Execute(selectionInfo.shopItem.button.onClick);
			NGUITools.PlaySound(ResourceMgr.GetSound("Ui_shop_buy"));
		}
	}

	public bool UnlockCharacter(string id)
	{
		// The indexer throws if the id has no character item. Returns true only when the character
		// was locked and has now been unlocked and recorded.
		if (characterItems[id].isLock)
		{
			characterItems[id].SetLock(false);
			GameDataMgr.AddItem(ShopModel.Character, id);
			return true;
		}
		return false;
	}

	public void ClickBuyCancel()
	{
		// Refunds goodsValue in Gold for the previewed purchase, on the item or skill tab, and
		// removes it from the selection.
		if (currentList == 3)
		{
			listSelectionItems.Remove(currentTapSelectionCheck[3]);
			lobbyMian.Gold += selectionInfo.goodsValue;
			GameDataMgr.playerData.selectItem.Clear();
			for (int i = 0; i < 3; i++)
			{
				if (listSelectionItems.Count > i)
				{
					selectionItem.SetItem(TableMgr.GetItemInfo(EItemType.Shop, listSelectionItems[i].value).modelName, i);
					GameDataMgr.playerData.selectItem.Add(listSelectionItems[i].value);
				}
				else
				{
					selectionItem.RemoveItem(i);
				}
			}
			// The item is read before its tentative pick is cleared, so the re-click below treats
			// it as new and shows its price again.
			ShopItem shopItem = currentTapSelectionCheck[3];
			currentTapSelectionCheck[3] = null;
			EventDelegate.Execute(shopItem.button.onClick);
		}
		else if (currentList == 4)
		{
			listSelectionSkills.Remove(currentTapSelectionCheck[4]);
			lobbyMian.Gold += selectionInfo.goodsValue;
			GameDataMgr.playerData.selectSkills.Clear();
			ShopItem shopItem = currentTapSelectionCheck[4];
			currentTapSelectionCheck[4] = null;
			EventDelegate.Execute(shopItem.button.onClick);
		}
		NGUITools.PlaySound(ResourceMgr.GetSound("Ui_cancel"));
	}

	public void ClickItem_Weapon(ShopItem item)
	{
		// Reacts only when the toggle is now on and the item differs from the tab's tentative
		// pick. A locked item shows its price for buying, while an owned one is equipped if it is
		// not already.
		if (item.toggle.value && currentTapSelectionCheck[0] != item)
		{
			if (item.isLock)
			{
				ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Weapon, item.value);
				selectionInfo = new SelectionInfo
				{
					shopItem = item,
					itemType = ShopModel.Weapon,
					goodsType = shopBuyInfo.goodsType,
					goodsValue = (int)shopBuyInfo.value
				};
				shopTopGroup.ShowButton(shopBuyInfo.goodsType, shopBuyInfo.value.ToString());
			}
			else
			{
				if (GameDataMgr.playerData.equipWeaponID != item.value)
				{
					SingletonMonoBehaviour<PlayerMgr>.Instance.SetWeapon(item.value);
					GameDataMgr.playerData.equipWeaponID = item.value;
					equipItems[0] = item;
				}
				shopTopGroup.HideButton();
			}
			currentTapSelectionCheck[0] = item;
		}
		// The explanation shows on every click whenever the shop row has an expId.
		ShopBuyInfo explanationInfo = TableMgr.GetShopBuyInfo(BuyType.Weapon, item.value);
		if (explanationInfo.expId != string.Empty)
		{
			shopTopGroup.ShowExplanation(TableMgr.LocalizeString(explanationInfo.expId));
		}
	}

	public void ClickItem_Character(ShopItem item)
	{
		if (item.toggle.value && currentTapSelectionCheck[1] != item)
		{
			if (item.isLock)
			{
				ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Character, item.value);
				selectionInfo = new SelectionInfo
				{
					shopItem = item,
					goodsType = shopBuyInfo.goodsType,
					goodsValue = (int)shopBuyInfo.value
				};
				shopTopGroup.ShowButton(shopBuyInfo.goodsType, shopBuyInfo.value.ToString());
			}
			else
			{
				if (GameDataMgr.playerData.equipCharacterSkin != item.value)
				{
					// The character is recreated, and the saved weapon is then re-applied to the
					// new model.
					SingletonMonoBehaviour<PlayerMgr>.Instance.CreateCharcter(item.value, true);
					SingletonMonoBehaviour<PlayerMgr>.Instance.SetWeapon(GameDataMgr.playerData.equipWeaponID);
					GameDataMgr.playerData.equipCharacterSkin = item.value;
					equipItems[1] = item;
				}
				shopTopGroup.HideButton();
			}
			currentTapSelectionCheck[1] = item;
		}
	}

	public void ClickItem_Pet(ShopItem item)
	{
		if (item.toggle.value && currentTapSelectionCheck[2] != item)
		{
			if (item.isLock)
			{
				ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Pet, item.value);
				selectionInfo = new SelectionInfo
				{
					shopItem = item,
					itemType = ShopModel.Pet,
					goodsType = shopBuyInfo.goodsType,
					goodsValue = (int)shopBuyInfo.value
				};
				shopTopGroup.ShowButton(shopBuyInfo.goodsType, shopBuyInfo.value.ToString());
			}
			else
			{
				if (GameDataMgr.playerData.equipPet != item.value)
				{
					SingletonMonoBehaviour<PlayerMgr>.Instance.CreatePet(item.value, true);
					GameDataMgr.playerData.equipPet = item.value;
					equipItems[2] = item;
				}
				shopTopGroup.HideButton();
			}
			currentTapSelectionCheck[2] = item;
		}
		ShopBuyInfo explanationInfo = TableMgr.GetShopBuyInfo(BuyType.Pet, item.value);
		if (explanationInfo.expId != string.Empty)
		{
			shopTopGroup.ShowExplanation(TableMgr.LocalizeString(explanationInfo.expId));
		}
	}

	public void ClickItem_Item(ShopItem item)
	{
		if (currentTapSelectionCheck[3] != item)
		{
			// A previous pick that was never purchased is unchecked before the new one is taken.
			if (currentTapSelectionCheck[3] != null && !listSelectionItems.Contains(currentTapSelectionCheck[3]))
			{
				currentTapSelectionCheck[3].toggle.Set(false);
			}
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Item, item.value);
			selectionInfo = new SelectionInfo
			{
				shopItem = item,
				itemType = ShopModel.Item,
				goodsValue = (int)shopBuyInfo.value
			};
			// An unpurchased item is checked and its Gold price shown. An already selected item
			// shows the button with no price instead.
			if (!listSelectionItems.Contains(item))
			{
				item.toggle.Set(true);
				shopTopGroup.ShowButton(GoodsType.Gold, shopBuyInfo.value.ToString());
			}
			else
			{
				shopTopGroup.ShowButton(GoodsType.None, string.Empty);
			}
			currentTapSelectionCheck[3] = item;
		}
		ShopBuyInfo explanationInfo = TableMgr.GetShopBuyInfo(BuyType.Item, item.value);
		if (explanationInfo.expId != string.Empty)
		{
			shopTopGroup.ShowExplanation(TableMgr.LocalizeString(explanationInfo.expId));
		}
	}

	public void ClickItem_Skill(ShopItem item)
	{
		if (currentTapSelectionCheck[4] != item)
		{
			ShopBuyInfo shopBuyInfo = TableMgr.GetShopBuyInfo(BuyType.Skill, item.value);
			selectionInfo = new SelectionInfo
			{
				shopItem = item,
				itemType = ShopModel.Skill,
				goodsValue = (int)shopBuyInfo.value
			};
			if (!listSelectionSkills.Contains(item))
			{
				item.toggle.Set(true);
				shopTopGroup.ShowButton(GoodsType.Gold, shopBuyInfo.value.ToString());
			}
			else
			{
				shopTopGroup.ShowButton(GoodsType.None, string.Empty);
			}
			currentTapSelectionCheck[4] = item;
		}
		ShopBuyInfo explanationInfo = TableMgr.GetShopBuyInfo(BuyType.Skill, item.value);
		if (explanationInfo.expId != string.Empty)
		{
			shopTopGroup.ShowExplanation(TableMgr.LocalizeString(explanationInfo.expId));
		}
	}
}
