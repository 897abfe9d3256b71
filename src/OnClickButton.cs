using UnityEngine;

//все сценные переходы в игре
public class OnClickButton : MonoBehaviour {
	public int levelLoad;//id игорового уровня
	public bool restart;//кнопка в окне неудачного окончания - сразу стартует уровень.
	public bool next;//кнопка в окне удачного окончания - идет следующий уровень, но не все выполнено запуск если или добиблся всех побед или проиграл
	GameController gc;
	void Start () {
		GameObject controller = GameObject.FindGameObjectWithTag ("GameController");
		if (controller != null) {
			gc = controller.GetComponent<GameController>();
		}
		// Scene numbers are IDLevel plus one for this level's scene and plus two for the next.
		if (restart) {
			levelLoad=gc.IDLevel+1;
		}
		if (next) {
			levelLoad=gc.IDLevel+2;
			// After level 27, Next goes back to scene 1.
			if (gc.IDLevel==27){
					levelLoad=1;
			}
		}
	}
	void OnClick () {
		LoadScene.level=levelLoad;
		// Always goes through scene 0, the loading scene, which then opens LoadScene.level.
		Application.LoadLevel(0);//поставить ловудскрин - 
	}
	
	void Update () {
		// Escape acts only on buttons that lead to scene 1.
		if (Input.GetKey(KeyCode.Escape) && levelLoad==1) {
			LoadScene.level=levelLoad;
			Application.LoadLevel(0);
		}
	}
}
