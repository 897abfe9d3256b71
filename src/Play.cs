using UnityEngine;

//Переход в игровую сцену
public class Play : MonoBehaviour {
	void OnClick(){
		gameObject.GetComponent<SerializeSave>().Load();//загрузить информацию об уровне
		LoadScene.level=StartGame.passageLevel.LevelCur;
		// Level 20 maps to scene 2.
		if(LoadScene.level==20){//хак для 20 уровня) - запуск без заставки во вторую локацию
			LoadScene.level=2;
		}
		Debug.Log(LoadScene.level.ToString());
		Application.LoadLevel(0);
	}
}
