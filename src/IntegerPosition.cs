/*
 * Snaps its object's y down to a whole number after movement each frame, so 2.7 becomes 2 and -0.5
 * becomes -1.
 */
using UnityEngine;

public class IntegerPosition : MonoBehaviour {
	Transform t;
	public float p;

	// Use this for initialization
	void Start () {
		t = transform;
	}

	void LateUpdate(){
		var a = t.position;
		var f = Mathf.Floor(a.y);
		p = f;
		if(a.y != f){
			a.y = f;
			t.position = a;
		}
	}
}
