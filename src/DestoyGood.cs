using UnityEngine;

public class DestoyGood : MonoBehaviour {
	GameObject GoodRabbit;// с каким зайцем работает
	GameObject KilledGood;// эффект неверного нажатия
	// Use this for initialization
	void Start () {
		// Takes the paired good rabbit and the wrong-tap effect from the parent MoverBad, so the
		// parent must carry that component.
		GoodRabbit=transform.parent.GetComponent<MoverBad>().GoodRabbit;//алгоритм остановки и гибели зайца при неверном нажатии
		KilledGood=transform.parent.GetComponent<MoverBad>().KilledGood;
	}
	
	void OnTriggerEnter (Collider col) {
		GameObject controller = GameObject.FindGameObjectWithTag ("GameController");
		// Only the paired good rabbit counts; other good rabbits entering the trigger are ignored.
		if (col.gameObject==GoodRabbit.gameObject) {
			Debug.Log(col.name);
			col.gameObject.SendMessage ("SpawnFX");
			// Keeps the effect prefab's own z so it draws on its layer, while x and y follow the
			// hit rabbit.
			Vector3 pos=new Vector3(col.transform.position.x,col.transform.position.y,KilledGood.transform.position.z);
			Instantiate(KilledGood,pos, Quaternion.identity);
			Destroy (col.gameObject);
			iPhoneUtils.Vibrate ();
			// Reports the loss to the controller by message, so a lost good rabbit is counted the
			// same as a wrong tap.
			controller.SendMessage("LostGood");
		}
	}
}
