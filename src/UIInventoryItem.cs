/*
 * Drag handler for one item stack; its static fields are the state it shares with
 * `UIInventoryItemSlot`. `OnBeginDrag` moves the item under `carryObject` and hides the cursor,
 * and `OnDrag` keeps it at the mouse. A matching slot's `OnDrop` can reparent it and set
 * `itemCaptured`. `OnEndDrag` then sends an uncaptured item back to its origin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//Class for each item stack
//	has to be able to be dragged
public class UIInventoryItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	//Static properties
	public static RectTransform itemBeingDragged;
	public static RectTransform itemOrigin;
	public static bool itemCaptured = false;
	public static int draggedItemSlotType = 0;

	//Parameters
	public Transform carryObject;
	public int slotType = 0;

	public void OnBeginDrag( PointerEventData eventData )
	{
		//Reset
		if (itemBeingDragged != null) {
			// If a previous drag never reached `OnEndDrag`, its item is first returned to its
			// origin so two items are never carried at once.
			if (!itemCaptured) {
				itemBeingDragged.SetParent(itemOrigin);
				itemBeingDragged.localPosition = Vector3.zero;
			}
			itemBeingDragged = null;
			itemOrigin = null;
			Cursor.visible = true;
		}

		itemBeingDragged = (RectTransform)transform;
		itemOrigin = (RectTransform)itemBeingDragged.parent;
		itemBeingDragged.SetParent(carryObject);
		Cursor.visible = false;
		
		// Cleared on every new drag, so only an `OnDrop` during this drag can keep the item in a
		// new slot.
		itemCaptured = false;
		draggedItemSlotType = this.slotType;
	}

	public void OnDrag( PointerEventData eventData )
	{
		itemBeingDragged.position = Input.mousePosition;
	}

	public void OnEndDrag( PointerEventData eventData )
	{
		if (!itemCaptured) {
			itemBeingDragged.SetParent(itemOrigin);
			itemBeingDragged.localPosition = Vector3.zero;
		}
		itemBeingDragged = null;
		itemOrigin = null;
		Cursor.visible = true;
	}
}
