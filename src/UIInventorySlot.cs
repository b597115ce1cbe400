/*
 * Inventory slot that tells targetObject, by SendMessage, how a pointer gesture on it ended. A
 * press records the down point. Dragging a filled slot 50 or more units away hides the slot image
 * and shows draggingIcon with its sprite; moving back inside 50 undoes that. On release, a visible
 * drag icon sends DiscardItem, a plain tap sends OnClickSlot, and a drag that went out and came
 * back sends InventoryHide. SetSlot, Empty and CopySlot keep itemId, isEmpty and the image and
 * label visibility in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// IPointerDownHandler is needed here as well, because Unity's EventSystem sends OnPointerUp only
/// to handlers that also take pointer-down.
/// </summary>
public class UIInventorySlot : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler {

    public Image itemImage;
    public Text bulletState;
    public int itemId { get; private set; }
    public int slotIndex;
    public bool isEmpty { get; private set; }
    /// <summary>
    /// When false, every pointer handler returns at once and the slot ignores input.
    /// </summary>
    public bool isHandler = true;

    public GameObject draggingIcon;

    public GameObject targetObject;

    private Vector2 downPoint;

    /// <summary>
    /// Set when a drag first shows the icon and cleared on release. It stays set if the pointer
    /// returns inside 50 units, so that release sends InventoryHide instead of OnClickSlot.
    /// </summary>
    private bool isGiveupState = false;

    private void Awake()
    {
        itemId = 0;
        isEmpty = true;
    }

    public void OnDrag(PointerEventData data)
    {
        if (draggingIcon == null || !isHandler) return;
        // Distance from the press point: a press at (100,100) with the pointer now at (130,140)
        // gives 50, enough to start the drag icon.
        float diameter = (downPoint - data.position).magnitude;

        // Empty slots never start a drag icon. With draggingIcon null, the early return above
        // means a release always counts as a tap.
        if (!draggingIcon.activeSelf && diameter >= 50 && !isEmpty)
        {
            itemImage.enabled = false;

            Image draggingImage = draggingIcon.GetComponent<Image>();
            draggingImage.sprite = itemImage.sprite;
            draggingImage.SetNativeSize();
            draggingIcon.SetActive(true);

            if (targetObject != null)
            {
                targetObject.SendMessage("InventoryHideCancel", SendMessageOptions.DontRequireReceiver);
            }

            isGiveupState = true;
        }
        else if (draggingIcon.activeSelf && diameter < 50)
        {
            itemImage.enabled = true;
            draggingIcon.SetActive(false);
        }

        if (draggingIcon.activeSelf)
        {
            RectTransform dragRectTransform = draggingIcon.GetComponent<RectTransform>();
            // The icon sits 80 units above the pointer, so in the example above it is placed at
            // (130,220).
            dragRectTransform.position = data.position + new Vector2(0.0f, 80.0f);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (!isHandler)
            return;
        downPoint = data.position;
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!isHandler)
            return;
        if (targetObject == null)
        {
            // With no receiver the release only ends the gesture, and the slot shows its item again.
            if (draggingIcon != null)
                draggingIcon.SetActive(false);
            itemImage.enabled = !isEmpty;
            isGiveupState = false;
            return;
        }
        if (draggingIcon == null || !draggingIcon.activeSelf)
        {
            if (!isGiveupState)
            {
                targetObject.SendMessage("OnClickSlot", this, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                targetObject.SendMessage("InventoryHide", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // itemImage stays disabled on this path; SetSlot, ItemImageShow or CopySlot turn it
            // back on.
            targetObject.SendMessage("DiscardItem", this, SendMessageOptions.DontRequireReceiver);
            draggingIcon.SetActive(false);
        }

        isGiveupState = false;
    }



    /// <summary>
    /// 스롯을 채운다.
    /// </summary>
    public void SetSlot(int _itemId)
    {
        // Leaves itemImage.sprite untouched, so the image shows whatever sprite it already holds.
        itemId = _itemId;
        isEmpty = false;
        itemImage.enabled = true;
    }

    public void SetSlotBulletState(string state)
    {
        // Also enables the label; Empty or CopySlot can hide it again.
        bulletState.enabled = true;
        bulletState.text = state;
    }

    public void ItemImageShow()
    {
        itemImage.enabled = true;
    }

    /// <summary>
    /// 스롯을 비운다.
    /// </summary>
    public void Empty()
    {
        // itemId 0 goes with isEmpty true, as set here and at Awake.
        itemId = 0;
        isEmpty = true;
        itemImage.enabled = false;
        bulletState.enabled = false;
    }

    /// <summary>
    /// 다른 스롯의 정보를 복사한다.(GumdropBox<->Inventory 이동을 위해)
    /// </summary>
    /// <param name="slot">복사할 원본</param>
    public void CopySlot(UIInventorySlot slot)
    {
        // Copies the id, emptiness, sprite, label text and both enabled flags, but not slotIndex,
        // isHandler or the linked objects.
        itemId = slot.itemId;
        isEmpty = slot.isEmpty;
        itemImage.enabled = slot.itemImage.enabled;
        bulletState.enabled = slot.bulletState.enabled;
        itemImage.sprite = slot.itemImage.sprite;
        bulletState.text = slot.bulletState.text;
    }
}
