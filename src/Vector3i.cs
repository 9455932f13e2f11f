using UnityEngine;

/// <summary>
/// Integer block position. Division and % keep to whole blocks; % and floor round toward negative
/// infinity, so -1 % 256 is 255.
/// </summary>
public struct Vector3i {
	public int x;
	public int y;
	public int z;

	public Vector3i (int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// The block that holds the point: each axis is floored, so x = -0.2 gives -1.
	/// </summary>
	public Vector3i (Vector3 v) {
		x = Mathf.FloorToInt(v.x);
		y = Mathf.FloorToInt(v.y);
		z = Mathf.FloorToInt(v.z);
	}

	public static explicit operator Vector3i (Vector3 v) {
		return new Vector3i(v);
	}

	public static Vector3i operator + (Vector3i a, Vector3i b) {
		return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3i operator - (Vector3i a, Vector3i b) {
		return new Vector3i(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3i operator - (Vector3i a, int b) {
		return new Vector3i(a.x - b, a.y - b, a.z - b);
	}

	public static Vector3i operator * (Vector3i a, int b) {
		return new Vector3i(a.x * b, a.y * b, a.z * b);
	}

	public static Vector3i operator / (Vector3i a, int b) {
		return new Vector3i(a.x / b, a.y / b, a.z / b);
	}

	public static Vector3i operator % (Vector3i a, int b) {
		return new Vector3i(mod(a.x, b), mod(a.y, b), mod(a.z, b));
	}

	public static bool operator == (Vector3i a, Vector3i b) {
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	public static bool operator != (Vector3i a, Vector3i b) {
		return !(a == b);
	}

	public override bool Equals (object obj) {
		return obj is Vector3i && (Vector3i)obj == this;
	}

	public override int GetHashCode () {
		return x ^ (y << 10) ^ (z << 20);
	}

	public static int mod (int a, int n) {
		int r = a % n;
		return r < 0 ? r + n : r;
	}

	/// <summary>
	/// Each axis down to a multiple of n: -1 gives -256 for 256.
	/// </summary>
	public Vector3i floor (int n) {
		return new Vector3i(x - mod(x, n), y - mod(y, n), z - mod(z, n));
	}

	public Vector2i getXZ () {
		return new Vector2i(x, z);
	}

	public Vector3i add (int x, int y, int z) {
		return new Vector3i(this.x + x, this.y + y, this.z + z);
	}

	/// <summary>
	/// Shifts this vector by WORLD_CENTER on each axis, in place, and returns it.
	/// </summary>
	public Vector3i toUnsigned () {
		x += Vector_consts.WORLD_CENTER;
		y += Vector_consts.WORLD_CENTER;
		z += Vector_consts.WORLD_CENTER;
		return this;
	}

	public int toArrCoords (int n) {
		return x + y * n + z * n * n;
	}

	public long toArrCoordsLong (long n) {
		return x + y * n + z * n * n;
	}

	public override string ToString () {
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
