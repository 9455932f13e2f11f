/*
 * `SlotCollection` groups inventory types, UI slots and a `Container`, and both of its methods
 * return at once. `UISlotCollection` stores a default `SlotCollection` under `slotName` in
 * `Start`. Because the type is a struct, the map entry is a copy that later changes to the private
 * field do not reach.
 */
using UnityEngine;
using System.Collections.Generic;

public struct SlotCollection {
	public HashSet<int> inventoryTypes;
	public List<UIInventoryItemSlot> slots;
	public Container container;

	public void initializeSlotsFromContainer() {
		return;
	}

	public void clearContainer() {
		return;
	}
}

public class UISlotCollection : MonoBehaviour
{
	public static Dictionary<string, SlotCollection> collections = new Dictionary<string, SlotCollection>();
	public string slotName;
	private SlotCollection collection;

	private void Start() {
		this.collection = default(SlotCollection);
		collections[this.slotName] = collection;
	}
}
