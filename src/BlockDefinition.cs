using UnityEngine;
using System.Collections.Generic;
using System;

public class BlockDefinition {
	public static int id_counter = 0;		//Used to determine block ID order

	//Constants
	public const UInt32 TAGMASK_ALL = 0xFFFFFFFF;
	public const UInt32 TAGMASK_0   = 0x00000001;
	public const UInt32 TAGMASK_1   = 0x00000002u;
	public const UInt32 TAGMASK_2   = 0x00000004;
	public const UInt32 TAGMASK_3   = 0x00000008;
	public const UInt32 TAGMASK_4   = 0x00000010;
	public const UInt32 TAGMASK_5   = 0x00000020;
	public const UInt32 TAGMASK_6   = 0x00000040;
	public const UInt32 TAGMASK_7   = 0x00000080;
	public const float TEXTURE_UNIT = 0.03125f;

	//
	//Variables per block
	//

	//Block identification
	public int id;	//Determined by number of blocks defined
	public string name = string.Empty;

	//Mesh preparation
	public BlockRenderType blockRenderType = BlockRenderType.Block;
	public int[] texIndex;
	public int[] overlayIndex;
	public int[] cutoffIndex;

	//Buffer settings
	public int transparent = 0;
	public int light = 0;
	public int sunLight = 0;
	public int renderGroup = 0;

	//Animation
	public int frameCount = 0;
	public bool blendAnimation = false;

	//Collision
	public bool solid = true;

	//Tags
	public Dictionary<string, UInt32> tags = new Dictionary<string, UInt32>();

	//Other
	public int HP = 0;
	public int framesPerSecond = 1;
	public int maxStackSize = 1;

	//Optional
	public bool renderBothSides = false;
	public bool doRenderBlock = false;
	public bool varySides = false;

	//
	//Variables to make life easier
	//
	private int variation_size = 1;
	/// <summary>
	/// Left at 0 for one-sided blocks, so the side argument drops out of the index in
	/// getTextureIndexes.
	/// </summary>
	private int variation_sidemultiplier;
	private int variation_counter = 1;
	
	//
	//	blockdef constructor
	//		Name: Name of block (for debugging purposes)
	//		brt: What type of block is it?
	//		isSolid: Does the block have collision?
	//		varySides: Does this block use a unique texture for each side?
	//
	public BlockDefinition(string name, BlockRenderType brt, bool isSolid, bool varySides = false) {
		this.name = name;
		// Ids come from a static counter, so registration order fixes the id; the first definition
		// built gets 0 and the second gets 1, matching Blocks.BLOCK_NULL and BLOCK_AIR.
		this.id = id_counter;
		id_counter++;

		blockRenderType = brt;
		solid = isSolid;

		if (varySides) {
			this.variation_size = 6;
			this.variation_sidemultiplier = 1;
			this.variation_counter = 6;
			this.varySides = varySides;
		}

		// Each array holds 32 variations of variation_size entries: 32 entries for a one-sided
		// block, 192 for a six-sided one.
		this.texIndex = new int[this.variation_size*32];
		this.overlayIndex = new int[this.variation_size*32];
		this.cutoffIndex = new int[this.variation_size*32];
		for (int i=0;i<this.variation_size*32;i++) {
			this.texIndex[i] = 0;
			this.overlayIndex[i] = 0;
			// Every slot starts with cutoff index 2, the third texture registered by initTextures.
			this.cutoffIndex[i] = 2;	//Invalid cutoff
		}
	}

	//
	//	renderBlock()
	//		Called if doRenderBlock is ever set to true. Should return true if the mesh has already been rendered
	//		and should not be passed to BlockRenderer.cs
	//
	public virtual bool renderBlock(MeshBuffer buf, Block b, Vector3i pos) {
		return false;
	}

	//
	//	getColor()
	//		Only ever called if a block or its side has somehow been marked as a block color block.
	//		Should return the biome color for the relevant biome. Examples: grass, foliage
	//
	public virtual Color getColor(BiomeData bd) {
		return Color.white;
	}

	//
	//	prepareBlock()
	//		Mostly used for setting nonstaple block attributes such as light settings
	//
	public void prepareBlock(ref Block b) {
		if (this.light > 0 || this.sunLight > 0) {
			b.setLights(this.sunLight,this.light);
		}
	}

	//
	//	setTag() / addTag() / hasTag()
	//		This is the standard way of managing per-block flags such as whether or not something is mineable
	//		Tags are indexed by name with an 32-bit unsigned mask. 
	//
	public BlockDefinition setTag(string name, UInt32 tagMask) {
		this.tags[name] = tagMask;
		return this;
	}
	public BlockDefinition addTag(string name, UInt32 tagMask) {
		UInt32 val;
		// This ORs the new mask into the old one; a name with no existing entry starts from 0.
		this.tags.TryGetValue(name, out val);
		this.tags[name] = val | tagMask;
		return this;
	}
	public bool hasTag(string name, UInt32 tagMask) {
		UInt32 val;
		if (this.tags.TryGetValue(name, out val))
		{
			// Any shared bit counts as a match, so TAGMASK_ALL matches any nonzero stored mask.
			return (val & tagMask) != 0;
		}
		return false;
	}

	//SET RENDER GROUP
	public BlockDefinition setRenderGroup(int value) {
		this.renderGroup = value;
		return this;
	}

	//SET STACK SIZE
	public BlockDefinition setStackSize(int value) {
		//Override maximum stack size (used for non-item blocks)
		this.maxStackSize = value;
		return this;
	}

	//	offer render both sides for simple meshes (faster!)
	public BlockDefinition setRenderBothSides() {
		this.renderBothSides = true;
		return this;
	}

	//ADD ANIMATION
	public BlockDefinition addAnimation(int frames, int FPS, bool blend = false) {
		this.frameCount = frames;
		this.framesPerSecond = FPS;
		this.blendAnimation = blend;
		return this;
	}

	//ADD LIGHTING
	public BlockDefinition addLight(int value) {
		this.light = value;
		return this;
	}
	public BlockDefinition addSunLight(int value) {
		this.sunLight = value;
		return this;
	}

	//ADD TRANSPARENCY
	public BlockDefinition addTransparency(int value = 1) {
		this.transparent = value;
		return this;
	}

	//
	//	addTexture()
	//		Textures are added by atlas index.
	// 		Blocks of type Block can use the bulk shortcut of just adding all texture indexes at once in an array of 6 ints.
	//
	public BlockDefinition addTexture(int singleTexture) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				// All six faces get the same texture, so one index works for either layout.
				this.texIndex[i] = singleTexture;
			}
		} else {
			this.texIndex[0] = singleTexture;
		}
		return this;
	}
	public BlockDefinition addTexture(int[] textures) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				this.texIndex[i] = textures[i];
			}
		} else {
			Debug.Log("BlockDefinition::addTexture -> Tried to add 6 face array to a one variation definition");
			// Returning null breaks a fluent chain; the next chained call or registerBlock then
			// throws a NullReferenceException.
			return null;
		}
		return this;
	}
	
	//
	//	addOverlay()
	//		Overlays are meant to be easy to batch render, and usually just are colored with the
	//		block color.
	//
	public BlockDefinition addOverlay(int singleTexture) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				this.overlayIndex[i] = singleTexture;
			}
		} else {
			this.overlayIndex[0] = singleTexture;
		}
		return this;
	}
	public BlockDefinition addOverlay(int[] textures) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				this.overlayIndex[i] = textures[i];
			}
		} else {
			Debug.Log("BlockDefinition::addOverlay -> Tried to add 6 face array to a one variation definition");
			return null;
		}
		return this;
	}
	
	//
	//	addCutoff()
	//		Cutoffs are added by atlas index, like textures and overlays.
	//
	public BlockDefinition addCutoff(int singleTexture) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				this.cutoffIndex[i] = singleTexture;
			}
		} else {
			this.cutoffIndex[0] = singleTexture;
		}
		return this;
	}
	public BlockDefinition addCutoff(int[] textures) {
		if (this.varySides) {
			for (int i=0;i<6;i++) {
				this.cutoffIndex[i] = textures[i];
			}
		} else {
			Debug.Log("BlockDefinition::addCutoff -> Tried to add 6 face array to a one variation definition");
			return null;
		}
		return this;
	}

	//
	//	addVariation()
	//		To add textures for special block statuses. Blocks draw the variation most appropriate from the getTextureIndexes() function.
	//		Values of -1 copy the values from the base variation (inherit)
	//
	public BlockDefinition addVariation(int texture=-1, int overlay=-1, int cutoff=-1) {
		// Each six-sided variation takes the next 6 slots; -1 copies the matching face from
		// variation 0.
		if (this.varySides) {		//Translate block to 6-texture array
			if (texture != -1) {
				for (int i=0;i<6;i++) {
					this.texIndex[this.variation_counter+i] = texture;
				}
			} else {
				for (int i=0;i<6;i++) {
					this.texIndex[this.variation_counter+i] = this.texIndex[i];
				}
			}
			if (overlay != -1) {
				for (int i=0;i<6;i++) {
					this.overlayIndex[this.variation_counter+i] = overlay;
				}
			} else {
				for (int i=0;i<6;i++) {
					this.overlayIndex[this.variation_counter+i] = this.overlayIndex[i];
				}
			}
			if (cutoff != -1) {
				for (int i=0;i<6;i++) {
					this.cutoffIndex[this.variation_counter+i] = cutoff;
				}
			} else {
				for (int i=0;i<6;i++) {
					this.cutoffIndex[this.variation_counter+i] = this.cutoffIndex[i];
				}
			}
			// Stone with 7 addVariation calls fills slots 1 to 7; variation 32 would run past the
			// array.
			this.variation_counter+=6;
		} else {					//Keep one texture
			if (texture != -1) {
				this.texIndex[this.variation_counter] = texture;
			} else {
				this.texIndex[this.variation_counter] = this.texIndex[0];
			}
			if (overlay != -1) {
				this.overlayIndex[this.variation_counter] = overlay;
			} else {
				this.overlayIndex[this.variation_counter] = this.overlayIndex[0];
			}
			if (cutoff != -1) {
				this.cutoffIndex[this.variation_counter] = cutoff;
			} else {
				this.cutoffIndex[this.variation_counter] = this.cutoffIndex[0];
			}
			this.variation_counter++;
		}
		return this;
	}

	//
	//	addVariation()
	//		Variation variant for multiple side textures
	//
	public BlockDefinition addVariation(int[] texture, int[] overlay, int[] cutoff) {
		if (this.varySides) {		//Translate block to 6-texture array
			if (texture.Length != 0) {
				for (int i=0;i<6;i++) {
					this.texIndex[this.variation_counter+i] = texture[i];
				}
			} else {
				for (int i=0;i<6;i++) {
					this.texIndex[this.variation_counter+i] = this.texIndex[i];
				}
			}
			if (overlay.Length != 0) {
				for (int i=0;i<6;i++) {
					this.overlayIndex[this.variation_counter+i] = overlay[i];
				}
			} else {
				for (int i=0;i<6;i++) {
					this.overlayIndex[this.variation_counter+i] = this.overlayIndex[i];
				}
			}
			if (cutoff.Length != 0) {
				for (int i=0;i<6;i++) {
					this.cutoffIndex[this.variation_counter+i] = cutoff[i];
				}
			} else {
				for (int i=0;i<6;i++) {
					this.cutoffIndex[this.variation_counter+i] = this.cutoffIndex[i];
				}
			}
			this.variation_counter+=6;
		} else {					//Can't do that here, exit
			if (texture.Length != 0) {
				Debug.Log("BlockDefinition::addVariation -> Tried to add 6 face array to a one variation definition");
				// On a one-sided definition only an empty texture or overlay array passes; the
				// cutoff array is never checked, and a variation slot is still used up.
				return null;
			}
			if (overlay.Length != 0) {
				Debug.Log("BlockDefinition::addVariation -> Tried to add 6 face array to a one variation definition");
				return null;
			}
			this.variation_counter++;
		}
		return this;
	}

	//
	//	getTextureIndexes()
	//		Gets variation-sensitive texture indexes
	//
	public virtual Vector4 getTextureIndexes(Block b, int side) {
		// For a six-sided block, variation 2 on side 3 gives index 6*2+3 = 15; for a one-sided
		// block, variation 2 gives index 2 whatever the side.
		int index = this.variation_size*b.getVariation() + this.variation_sidemultiplier*side;
		int crackHP = 0;
		if (this.HP > 0) {
			// Crack HP is only read from the block when the definition has HP above zero;
			// otherwise it is 0.
			crackHP = b.getHP();
		}
		return new Vector4(this.texIndex[index],this.overlayIndex[index],this.cutoffIndex[index],crackHP);
	}

	//
	//	finalize()
	//		Called when a block is registered.
	//
	public void finalize() {
		if (this.varySides) {		//Translate block to 6-texture array
			this.variation_size = 6;
			this.variation_sidemultiplier = 1;

			// Slots not set by addVariation are filled from variation 0, so any variation 0 to 31
			// reads valid indexes.
			while (this.variation_counter < this.variation_size*32) {
				for (int i=0;i<6;i++) {
					this.texIndex[this.variation_counter+i] = this.texIndex[i];
				}
				// Cutoffs are not copied here, so unset variations keep cutoff 2.
				for (int i=0;i<6;i++) {
					this.overlayIndex[this.variation_counter+i] = this.overlayIndex[i];
				}
				this.variation_counter+=6;
			}
		} else {					//Keep one texture
			while (this.variation_counter < 32) {
				this.texIndex[this.variation_counter] = this.texIndex[0];
				this.overlayIndex[this.variation_counter] = this.overlayIndex[0];
				this.variation_counter++;
			}
		}
	}
}
