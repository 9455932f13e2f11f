/*
 * Shows debug messages keyed by source. STextDebugger keeps the latest message per key and
 * rewrites the whole Text on each update. TextDebugger supplies that Text in Start, which must
 * happen before update is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class STextDebugger{
	public static Text text;
	public static Dictionary<string, string> texts = new Dictionary<string, string>();
	public static void update(string who, string what){
		texts[who] = what;		
		var sb = new System.Text.StringBuilder();
		foreach(var key in texts.Keys){
			sb.Append("> ");
			sb.Append(key);
			sb.Append("\n");
			sb.Append(texts[key]);
			sb.Append("\n");
		}
		text.text = sb.ToString();
	}
}
public class TextDebugger : MonoBehaviour {
	public Text text;
	// Use this for initialization
	void Start () {
		STextDebugger.text = text;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
