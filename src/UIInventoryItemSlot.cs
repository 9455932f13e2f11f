/*
 * Drop target for dragged item stacks. A drop is taken only when the slot is enabled, `canDrop` is
 * set and the dragged item's slot type equals this slot's `slotType`. The slot then parents the
 * item to itself, centres it and sets `UIInventoryItem.itemCaptured` so `OnEndDrag` leaves it
 * there. During a drag, hovering tints the slot green for a valid target and red for an invalid
 * one, and leaving resets the tint. `updateColor` sets alpha 0.9 when enabled and 0.3 when
 * disabled. `image` is only set in `Start`, so colour changes require `Start` to have run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIInventoryItemSlot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	//Class paramters
	public int slotType = 0;
	public bool canDrop = true;

	//Stack object
	public RectTransform slotContents;
	public Text slotAmount;
	public Image slotHealthBar;
	public Image slotHealthCurrent;

	//Metadata
	[SerializeField]
	private bool isEnabled = true;
	private Image image;

	public bool slotEnabled {
		get {return isEnabled;}
		
		set {
			// Every assignment, even of the same value, recolours the slot and drops any hover
			// tint.
			isEnabled = value;
			updateColor();
		}
	}

	public void updateColor() {
		if (isEnabled) {
			this.image.color = new Color(1.0f,1.0f,1.0f,0.9f);
		} else {
			this.image.color = new Color(1.0f,1.0f,1.0f,0.3f);
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		if (!isEnabled) {
			return;
		}
		
		// A refused drop only restores the base colour. The item stays uncaptured, so `OnEndDrag`
		// sends it home.
		if (!canDrop || UIInventoryItem.draggedItemSlotType != this.slotType) {
			updateColor();
			return;
		}

		UIInventoryItem.itemBeingDragged.SetParent(this.transform);
		UIInventoryItem.itemBeingDragged.localPosition = Vector3.zero;
		UIInventoryItem.itemCaptured = true;

		// Clears the green hover tint but keeps the enabled or disabled alpha.
		this.image.color = new Color(1f,1f,1f,this.image.color.a);
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if (UIInventoryItem.itemBeingDragged == null || !isEnabled) {
			return;
		}
		if (!canDrop || UIInventoryItem.draggedItemSlotType != this.slotType) {
			this.image.color = new Color(1f,0.5f,0.5f,this.image.color.a);
			return;
		}
		this.image.color = new Color(0.5f,1f,0.5f,this.image.color.a);
	}
	public void OnPointerExit(PointerEventData eventData) {
		if (UIInventoryItem.itemBeingDragged == null) {
			return;
		}
		this.image.color = new Color(1f,1f,1f,this.image.color.a);
	}

	// Use this for initialization
	public void Start () {
		this.image = this.GetComponent<Image>();
		updateColor();
	}
}
