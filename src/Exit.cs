/*
 * Quits the application when clicked or when Escape is held.
 */
using UnityEngine;

public class Exit : MonoBehaviour {
	void OnClick(){
		Application.Quit ();
	}


	void Update () {
		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
	}

}
