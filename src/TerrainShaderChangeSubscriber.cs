/*
 * Gives this object's renderer the shared world terrain material on start.
 */
using UnityEngine;

public class TerrainShaderChangeSubscriber : MonoBehaviour {
	void Start ()
	{
		GetComponent<Renderer>().sharedMaterial = World.terrainMaterial;
	}
}
