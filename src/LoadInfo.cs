/*
 * Sets up one level-select button from saved progress, locking it or marking it done.
 */
using UnityEngine;

//вывод описания конкретной кнопки выбора уровня


public class LoadInfo : MonoBehaviour {

	/// <summary>
	/// Zero-based index into the saved Levels array.
	/// </summary>
	public int level;
	public GameObject isDone;
	public GameObject LockSprite;

	// Use this for initialization
	void Start () {
		gameObject.collider.enabled=true;
		gameObject.GetComponent<SerializeSave>().Load();
		// Level 0 is never locked. For example, level 3 is locked while Levels[2] is 0.
		if(level!=0&&StartGame.passageLevel.Levels[level-1]==0){
			NGUITools.SetActive(LockSprite,true);
			gameObject.collider.enabled=false;
		}
		// A finished level shows its done marker and drops the lock.
		if(StartGame.passageLevel.Levels[level]==1){
	    	NGUITools.SetActive(isDone,true);
			NGUITools.SetActive(LockSprite,false);
		}
	}
	
}
