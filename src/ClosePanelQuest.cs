/*
 * Hides the quest panel, shows Pause again and resumes game time at normal speed.
 */
using UnityEngine;

public class ClosePanelQuest : MonoBehaviour {

	public GameObject panel;
	public GameObject Pause;

	//возвращаемся к предыдущей странице
	void OnClick(){
		NGUITools.SetActive(Pause,true);
		NGUITools.SetActive(panel,false);
		Time.timeScale = 1f;
	}

}
