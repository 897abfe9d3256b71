/*
 * Loading screen that starts loading the scene whose index is in the static level field, and
 * blinks through image pairs meanwhile.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {
	/// <summary>
	/// Set by the level buttons before they load scene 0.
	/// </summary>
	public static int level=1;

	public GameObject[] small;
	/// <summary>
	/// Must be at least as long as small, since Anim indexes both with the same i.
	/// </summary>
	public GameObject[] big;

	void Awake(){
		// Pause and quest panels leave timeScale at 0, which would freeze the WaitForSeconds
		// below.
		Time.timeScale=1f;
	}
	// Use this for initialization
	void Start () {
		StartCoroutine("LaunchLevel");
		StartCoroutine("Anim");
	}
	
	IEnumerator LaunchLevel(){
		Application.LoadLevelAsync(level);
		yield return new WaitForSeconds (0.1f);
	}
	IEnumerator Anim(){
		// Runs until the scene is replaced. Each pair swaps for 0.3 s.
		while(true){
			for(int i=0; i < small.Length;i++){
				NGUITools.SetActive(small[i],false);
				NGUITools.SetActive(big[i],true);
				yield return new WaitForSeconds (0.3f);
				NGUITools.SetActive(small[i],true);
				NGUITools.SetActive(big[i],false);
			}
		}
	}
}
