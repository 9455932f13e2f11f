/*
 * Makes the Button on the same object load the scene named sceneName when clicked, or quit the
 * application when that name is "quit".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneScript : MonoBehaviour {

	public string sceneName = "MainScene";

	// Use this for initialization
	void Start() {
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(onClick);
	}

	void onClick(){
		if(sceneName == "quit"){
			Application.Quit();
		}else{
			SceneManager.LoadScene(sceneName);
		}
	}
}
