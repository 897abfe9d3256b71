/*
 * Shows the level's kill and save targets and stops game time until ClosePanelQuest resumes it.
 */
using UnityEngine;

public class QuestStart : MonoBehaviour {
	public UILabel Kill;//лейблы количества квеста
	public UILabel Save;
	// Use this for initialization
	void Awake () {
		GameObject controller = GameObject.FindGameObjectWithTag ("GameController");
		
		// Needs the GameController-tagged object to be in the scene when Awake runs.
		GameController q = controller.GetComponent<GameController>();
		Kill.text=q.CountKilledToQuest.ToString();
		Save.text=q.CountGoodToQuest.ToString();
		Time.timeScale=0f;
	}
}
