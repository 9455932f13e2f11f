/// <summary>
/// Packs a block type and a 16-bit data word into a value type, with accessors that read and write
/// bit fields of that word. The fields overlap: the low byte holds direction (bits 0-2) and
/// variation (bits 3-7), or MP or an extension index, and the high byte holds HP, or sunlight (bits
/// 8-11) and light (bits 12-15). Which view applies depends on the block type, so setters only
/// clear their own bits. Two blocks are equal only when both id and data match.
/// </summary>
public struct Block {

	public static Block nullBlock = new Block(0, 0, 0);

	public ushort id;
	public ushort data;

	public Block (ushort _id, ushort _data) {
		id = _id;
		data = _data;
	}

	public Block (ushort _id, Direction direction) {
		id = _id;
		// Only the low three bits of the direction are kept, so a direction value of 9 is stored
		// as 1.
		data = (ushort)((int)direction & 7);
	}

	public Block (ushort _id) {
		id = _id;
		data = 0;
	}

	public Block (ushort _id, int sunLight, int light) {
		id = _id;
		// Light goes to bits 12-15 and sunlight to bits 8-11, so light 3 with sunLight 5 gives
		// data 0x3500.
		data = (ushort) ((light % 16) * 4096 + (sunLight % 16 ) * 256);
	}

	public bool isEmpty () {
		// Both null and air count as empty.
		return id == Blocks.BLOCK_NULL || id == Blocks.BLOCK_AIR;
	}

	public bool isNull () {
		return id == Blocks.BLOCK_NULL;
	}

	public bool isAir () {
		return id == Blocks.BLOCK_AIR;
	}

	public int getDirection () {
		return data & 7;
	}

	public int getVariation () {
		// With data 0x2B, the masked value is 0x28, so the variation is 5, and getDirection gives
		// 3.
		return ((data & 0xF8) / 8);
	}

	public int getExtBlockIndex () {
		return data & 255;
	}

	public int setExtBlockIndex (byte index) {
		return data & 0xFF00 | index;
	}

	public void setVariation (int variation) {
		// Keeps the direction bits and the high byte.
		data &= 0xFF07;
		data |= (ushort)((variation % 32) * 8);
	}

	public int getHP () {
		return ((data & 0xFF00) / 256);
	}

	public void setHP (int HP) {
		data &= 255;
		data |= (ushort)((HP % 256) * 256);
	}

	public int getMP () {
		return ((data & 255));
	}

	public void setMP (int MP) {
		data &= 0xFF00;
		data |= (ushort)(MP % 256);

	}

	public void setLights (int sunLight, int light) {
		data &= 255;
		data |= (ushort)((light % 16) * 4096 + (sunLight % 16 ) * 256);
	}

	public void setSunLight(int sunLight) {
		// Clears only the sunlight bits.
		data &= 0xF0FF;
		data |= (ushort)((sunLight % 16 ) * 256);
	}
	public void setLight(int light) {
		data &= 0x0FFF;
		data |= (ushort) ((light % 16) * 4096);
	}
	/// <summary>
	/// Indexed by a 4-bit light level; each entry is about 0.8 times the next, from 1.0 at level
	/// 15.
	/// </summary>
	static public float[] lightLevels = new float[] {0.0351f, 0.0439f, 0.0549f, 0.0687f, 0.0858f, 0.1073f, 0.1342f, 0.1677f, 
		0.2097f, 0.2621f, 0.3276f, 0.4096f, 0.512f, 0.64f, 0.8f, 1.0f};
	public float getSunLightFloat () {
		return lightLevels[((data & 0x0F00) / 256)];
	}
	public float getLightFloat() {
		return lightLevels[((data & 0xF000) / 4096)];
	}
	public int getSunLight () {
		return ((data & 0x0F00) / 256);
	}
	public int getLight() {
		return ((data & 0xF000) / 4096);
	}
	public void setDirection (Direction direction) {
		data = (ushort)(data & 0xFFF8 | (int)direction & 7);
	}

	public BlockDefinition getDefinition () {
		return Blocks.definitions[id];
	}

	public static bool operator == (Block d1, Block d2) {
		return d1.id == d2.id && d1.data == d2.data;
	}

	public static bool operator != (Block d1, Block d2) {
		return !(d1.id == d2.id && d1.data == d2.data);
	}

	public override string ToString () {
		return id.ToString("X4") + " : " + data.ToString("X4");
	}

	public override bool Equals(object obj) {
		return obj is Block && (Block)obj == this;
	}

	public override int GetHashCode() {
		return id.GetHashCode() ^ data.GetHashCode ();
	}
}
