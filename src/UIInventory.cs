using UnityEngine;

public class UIInventory : MonoBehaviour {
	/// <summary>
	/// Carries no state or behaviour.
	/// </summary>
	public UIInventory() {}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
