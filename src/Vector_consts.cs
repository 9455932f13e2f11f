/*
 * Holds one shared integer constant.
 */
using UnityEngine;

public class Vector_consts {
	/// <summary>
	/// Equals 2^27, that is 134217728.
	/// </summary>
	public const int WORLD_CENTER = 1 << (12+15);
}
