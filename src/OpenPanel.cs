using UnityEngine;

public class OpenPanel : MonoBehaviour {
	 
	public GameObject PanelOpen;
	public GameObject PanelClose;
	
	//открытие окна с доп информацией о герое
	void OnClick(){
		// Opens one panel and closes the other, without touching time.
		NGUITools.SetActive(PanelOpen,true);
		NGUITools.SetActive(PanelClose,false);
	
	}
}
