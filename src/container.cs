/*
 * Models item storage. A `ContainerType` is a named pair of allowed and disallowed tag sets that
 * registers itself in the static `types` map when constructed. A `Container` is a fixed array of
 * `ContainerSlot`, created with either a type name looked up in that map or a type object. Items
 * stack only with slots of the same item id and variation, up to the `maxStackSize` of the item's
 * `BlockDefinition`. A slot whose item id is `Blocks.BLOCK_NULL` counts as empty and is reset to
 * `default` when emptied. `canAccept` counts how much would fit, `insert` places items
 * all-or-nothing, and `take` removes from one slot.
 */
using UnityEngine;
using System.Collections.Generic;

//
//ContainType
//	This is helpful for defining container types such as the player inventory, chests, furnaces, and machines.
//
public class ContainerType {
	public string name;

	public HashSet<string> allowedTags = new HashSet<string>();
	public HashSet<string> disallowedTags = new HashSet<string>();

	//
	//ContainerType()
	//
	public static Dictionary<string, ContainerType> types = new Dictionary<string, ContainerType>();

	/// <summary>
	/// `allowedTags` must be non-null, while a null `disallowedTags` is allowed and leaves that set
	/// empty. A second type with the same name replaces the first in `types`.
	/// </summary>
	public ContainerType(string name, string[] allowedTags, string[] disallowedTags) {
		this.name = name;
		for (int i=0;i<allowedTags.Length;i++) {
			this.allowedTags.Add(allowedTags[i]);
		}
		for (int i=0;disallowedTags != null && i<disallowedTags.Length;i++) {
			this.disallowedTags.Add(disallowedTags[i]);
		}

		//Make this type accessible by other things that need it
		types[name] = this;
	}
}

public class Container {
	public ContainerSlot[] contents;
	public ContainerType containerType;

	public Container(int size, string inventoryTypeName) {
		this.contents = new ContainerSlot[size];
		// The type must already be registered, or the dictionary lookup throws.
		this.containerType = ContainerType.types[inventoryTypeName];
	}

	public Container(int size, ContainerType containerType) {
		this.contents = new ContainerSlot[size];
		this.containerType = containerType;
	}

	/// <summary>
	/// Returns -1 if the source holds fewer than `amount`, `amount` if all of it fits, and
	/// otherwise the part that fits. For example, with max stack 64, `amount` 100, one empty slot
	/// and one matching stack of 50: 100-64 = 36, then 36-14 = 22, so the result is 100-22 = 78.
	/// </summary>
	public int canAccept(ContainerSlot slot, int amount) {
		BlockDefinition bd = slot.item.getDefinition();
		if (slot.count < amount) {	//Not enough to insert requested amount
			return -1;
		}

		//Derive how many items total can fit in the container
		int spaceCount = amount;
		for (int i=0;i<this.contents.Length;i++) {
			if (this.contents[i].item.id == Blocks.BLOCK_NULL) {
				this.contents[i] = default(ContainerSlot);
				spaceCount-=bd.maxStackSize;
				if (spaceCount <= 0) {
					break;
				}
				continue;
			}
			if (this.contents[i].item.id == slot.item.id && this.contents[i].item.getVariation() == slot.item.getVariation()) {
				if (this.contents[i].count < bd.maxStackSize) {
					spaceCount-=(bd.maxStackSize-this.contents[i].count);
					if (spaceCount <= 0) {
						break;
					}
					continue;
				}
				continue;
			}
		}

		//Check if stack has enough space
		if (spaceCount <= 0) {
			return amount;
		}
		return amount - spaceCount;
	}
	/// <summary>
	/// All-or-nothing. The first pass collects target slots only until their free space covers
	/// `amount`. If it cannot, nothing is changed and the method returns false. For example, with
	/// max 64, `amount` 20, a matching stack of 50 and then an empty slot: 20-14 = 6, then 6-64
	/// &lt; 0, so both are targets. The fill pass tops the stack up to 64 (6 left) and puts 6 in
	/// the empty slot. A negative `amount` other than -1 fails the count check only if the source
	/// count is below it.
	/// </summary>
	public virtual bool insert(ContainerSlot slot, int amount = -1) {
		BlockDefinition bd = slot.item.getDefinition();
		
		if (amount == -1) {
			amount = slot.count;
		}
		if (slot.count < amount) {	//Not enough to insert amount
			return false;
		}

		//Derive how many items total can fit in the container
		int spaceCount = amount;
		List<int> targets = new List<int>();
		for (int i=0;i<this.contents.Length;i++) {
			if (this.contents[i].item.id == Blocks.BLOCK_NULL) {
				targets.Add(i);
				spaceCount-=bd.maxStackSize;
				if (spaceCount <= 0) {
					break;
				}
			} else if (this.contents[i].item.id == slot.item.id && this.contents[i].item.getVariation() == slot.item.getVariation() && this.contents[i].count < bd.maxStackSize) {
				targets.Add(i);
				spaceCount-=(bd.maxStackSize-this.contents[i].count);
				if (spaceCount <= 0) {
					break;
				}
			}
		}

		//Check if stack has enough space
		if (spaceCount <= 0) {
			spaceCount = amount;
			for (int i=0;i<targets.Count;i++) {
				if (this.contents[targets[i]].item.id == Blocks.BLOCK_NULL) {
					this.contents[targets[i]] = slot;
					this.contents[targets[i]].count = 0;
				}
				if (spaceCount > bd.maxStackSize-this.contents[targets[i]].count) {
					spaceCount -= bd.maxStackSize-this.contents[targets[i]].count;
					this.contents[targets[i]].count = bd.maxStackSize;
				} else {
					this.contents[targets[i]].count += spaceCount;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// An `amount` of -1 takes the whole stack. Asking for more than the slot holds fails with no
	/// change, and a slot brought to 0 is reset to empty.
	/// </summary>
	public virtual bool take(int index, int amount = -1) {
		BlockDefinition bd = this.contents[index].item.getDefinition();
		
		if (amount == -1) {
			amount = contents[index].count;
		}
		if (this.contents[index].count < amount) {	//Not enough to take amount
			return false;
		}
		this.contents[index].count -= amount;
		if (this.contents[index].count == 0) {
			this.contents[index] = default(ContainerSlot);
		}
		return true;
	}
	/// <summary>
	/// Always returns false without moving anything.
	/// </summary>
	public virtual bool move(ContainerSlot source, int amount, ContainerSlot destination) {
		return false;
	}
}
