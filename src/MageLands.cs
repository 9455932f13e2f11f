/*
 * Static hub shared by the rest of the program. It holds chunk and atlas constants, the direction
 * tables, the mod list, and a bank that maps texture names to atlas indexes. Textures must be
 * registered through `addTexture` (by `initTextures` and each mod's `initialize`) before
 * `loadTextures` runs, because `loadTextures` only places names already in `textureBank`.
 * `loadTextures` builds a 1024x1024 RGBA32 atlas of 32 px tiles, one tile per index. The raw bytes
 * are cached on disk under a name built from every mod's `getString`, and later runs with the same
 * mod list reload that cache.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

//
// Mageland is a utility class that holds constants and other information
//

public class MageLands {
	/// <summary>
	/// Starts at -1 so the first `addTexture` call returns index 0.
	/// </summary>
	public static int lastTexID = -1;
	public static Dictionary<string,int> textureBank = new Dictionary<string,int>();
	public static List<MagelandsMod> mods = new List<MagelandsMod>(32);
	public static OpenSimplexNoise simplexNoise = new OpenSimplexNoise(33);

	public static int[] Directions = new int[6] {0,1,2,3,4,5};							//This reduces iterations for basic logic statements done over numerous sides
	/// <summary>
	/// Gives the opposite of each direction. For example, 0 is (0,1,0) and maps to 5, which is
	/// (0,-1,0); 1 (+z) maps to 3 (-z); 2 (+x) maps to 4 (-x).
	/// </summary>
	public static int[] Directions_negative = new int[6] {5,3,4,1,2,0};
	public static Vector3i[] Directions_vectors = new Vector3i[6] {new Vector3i( 0, 1, 0),
																							new Vector3i( 0, 0, 1),
																							new Vector3i( 1, 0, 0),
																							new Vector3i( 0, 0,-1),
																							new Vector3i(-1, 0, 0),
																							new Vector3i( 0,-1, 0)};
	
	public const int ITEM_ID_COUNT = 65536;
	public const int CHUNK_SEE_RANGE  = 4;
	public const int CHUNK_SIZE  = 16;
	/// <summary>
	/// 16*16 = 256 cells per layer and 16*16*16 = 4096 per chunk.
	/// </summary>
	public const int CHUNK_SIZE2 = CHUNK_SIZE * CHUNK_SIZE;
	public const int CHUNK_SIZE3 = CHUNK_SIZE * CHUNK_SIZE * CHUNK_SIZE;

	public const int BASE_TILE_SIZE = 32;
	public const int ATLAS_IMAGECOUNT = 32;
	public static Texture2D mainAtlas;
	public static BlockRenderer blockRenderer;

	//Set up all the texture indexes
	public static void initTextures() {
		addTexture("air");
		addTexture("invalid_texture");
		addTexture("nullCutoff");
	}

	//Basic mod loading
	public static void initMods() {
		for (int i=0;i<mods.Count;i++) {
			mods[i].initialize();
		}
	}
	public static void startMods() {
		for (int i=0;i<mods.Count;i++) {
			mods[i].start();
		}
	}
	public static void stopMods() {
		for (int i=0;i<mods.Count;i++) {
			mods[i].stop();
		}
	}
	public static void deinitializeMods() {
		for (int i=0;i<mods.Count;i++) {
			mods[i].deinitialize();
		}
	}

	//Atlas handling
	public static int addTexture(string texture) {
		// Duplicate names keep their first index, so indexes are dense and run 0..lastTexID in
		// first-registration order.
		if (textureBank.ContainsKey(texture)) {
			return textureBank[texture];
		}
		lastTexID++;
		textureBank.Add(texture,lastTexID);
		return lastTexID;
	}

	public static void SaveTextureToFile(Texture2D texture, string filename) {
		if(!System.IO.Directory.Exists("cache/textures/")) {
			System.IO.Directory.CreateDirectory("cache/textures/");
		}
		// `GetRawTextureData` writes bare pixel bytes with no size or format header. The file can
		// only be reloaded into a texture of the same size and format, which `loadTextures`
		// guarantees by creating the atlas before loading.
		System.IO.File.WriteAllBytes("cache/textures/"+filename, texture.GetRawTextureData());
	}

	public static void LoadTextureFromFile(Texture2D texture, string filename) {
		byte[] raw = System.IO.File.ReadAllBytes("cache/textures/"+filename);
		texture.LoadRawTextureData(raw);
	}

	public static void loadTextures() {
		// With only the Base mod loaded, the key is "Base_0.1.9!". Any change to a mod's name or
		// version, or to the mod order, gives a new key. A changed texture image under the same
		// key still reloads the old cached atlas.
		string hashIndex = string.Empty;
		int i;
		for (i=0;i<mods.Count;i++) {
			hashIndex+=mods[i].getString();
		}

		mainAtlas = new Texture2D(BASE_TILE_SIZE*ATLAS_IMAGECOUNT, BASE_TILE_SIZE*ATLAS_IMAGECOUNT, TextureFormat.RGBA32, false);
		mainAtlas.filterMode = FilterMode.Point;
		mainAtlas.wrapMode = TextureWrapMode.Clamp;
		
		if (File.Exists("cache/textures/"+hashIndex)) {
			LoadTextureFromFile(mainAtlas,hashIndex);
			mainAtlas.Apply();
			return;
		}

		List<string> textureNames = new List<string>(textureBank.Keys);
		Texture2D blank = Resources.Load("Textures/invalid_texture") as Texture2D;
		for (i=0;i<textureNames.Count;i++) {
			Texture2D texture = Resources.Load("Textures/" + textureNames[i]) as Texture2D;
			// Index to tile: x is the column, and rows are flipped because Unity textures start at
			// the bottom-left. Index 0 lands in the top-left tile (0,31); index 37 gives x=5,
			// y=32-1-1=30.
			int x = textureBank[textureNames[i]] % ATLAS_IMAGECOUNT;
			int y = ATLAS_IMAGECOUNT - textureBank[textureNames[i]] / ATLAS_IMAGECOUNT - 1;
			if (texture == null) {
				Debug.Log("Textures/" + textureNames[i] + " not found.");
				// A name with no resource under Textures/ still gets its tile, filled with the
				// `invalid_texture` image, so the indexes already handed out stay valid.
				mainAtlas.SetPixels32(x*BASE_TILE_SIZE, y*BASE_TILE_SIZE,BASE_TILE_SIZE, BASE_TILE_SIZE,blank.GetPixels32());
				continue;
			}
			mainAtlas.SetPixels32(x*BASE_TILE_SIZE, y*BASE_TILE_SIZE,BASE_TILE_SIZE, BASE_TILE_SIZE,texture.GetPixels32());
		}
		mainAtlas.Apply();
		// The cache is written only after a full build and `Apply`, so the early-return branch
		// never rewrites it.
		SaveTextureToFile(mainAtlas,hashIndex);
	}
}
