/// <summary>
/// Integer column position (x, z of the world as x, y); % and floor round toward negative infinity.
/// </summary>
public struct Vector2i {
	public int x;
	public int y;

	public Vector2i (int x, int y) {
		this.x = x;
		this.y = y;
	}

	public Vector2i add (int x, int y) {
		return new Vector2i(this.x + x, this.y + y);
	}

	public Vector2i floor (int n) {
		return new Vector2i(x - Vector3i.mod(x, n), y - Vector3i.mod(y, n));
	}

	/// <summary>
	/// Shifts this vector by WORLD_CENTER on each axis, in place, and returns it.
	/// </summary>
	public Vector2i toUnsigned () {
		x += Vector_consts.WORLD_CENTER;
		y += Vector_consts.WORLD_CENTER;
		return this;
	}

	public int toArrCoords (int n) {
		return x + y * n;
	}

	public static Vector2i operator / (Vector2i a, int b) {
		return new Vector2i(a.x / b, a.y / b);
	}

	public static Vector2i operator % (Vector2i a, int b) {
		return new Vector2i(Vector3i.mod(a.x, b), Vector3i.mod(a.y, b));
	}

	public override string ToString () {
		return "(" + x + ", " + y + ")";
	}
}
