/*
 * Toggles between the name panel and the level pages.
 */
using UnityEngine;

public class OpenLevels : MonoBehaviour {
	
	public GameObject PanelLevels;
	public GameObject PanelLevels2;
	public GameObject PanelLevels3;
	public GameObject PanelName;
	bool isOpen;

	void Start () {
		// The first click always opens.
		isOpen=false;
	}
	void OnClick(){
		//меняем доступные уровни их 30 на двух страницах
		if(!isOpen){
			NGUITools.SetActive(PanelLevels,true);
			NGUITools.SetActive(PanelName,false);
			isOpen=true;
		}else{
			// Closing hides all three pages, whichever is showing, and brings back PanelName.
			NGUITools.SetActive(PanelLevels,false);
			NGUITools.SetActive(PanelLevels2,false);
			NGUITools.SetActive(PanelLevels3,false);
			NGUITools.SetActive(PanelName,true);
			isOpen=false;
		}
	
	}
}
