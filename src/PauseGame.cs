/*
 * Pauses and resumes the game from one button or from Escape. Pausing shows PanelPause, hides the
 * pause button, disables colliders on every rabbit so taps cannot hit them, switches to menu music
 * and sets timeScale to 0. Resuming reverses each step.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour {
		/// <summary>
		/// Static, so its value carries over between scenes.
		/// </summary>
		public static bool _paused;//убивать зайца по клику не надо
		public GameObject PanelPause;//что вывести на паузе
		public GameObject pause;//кнопка паузы
		GameObject music;//ссылка на музыкальный объект
		/// <summary>
		/// Set while paused, so Escape held over several frames triggers only one pause.
		/// </summary>
		bool _escaped;
		// Use this for initialization
		void Start () {
			music=GameObject.FindGameObjectWithTag("Music");
			if(!_paused){
				_paused=false;
			}
		}
		
		void OnClick(){
			// The pause button itself always pauses, whatever _paused says.
			if(gameObject==pause.gameObject){
				_paused=false;
			}
			// Tags are searched on each click, so rabbits spawned later are included.
			GameObject[] AllG=GameObject.FindGameObjectsWithTag("GoodRabbit");
			GameObject[] AllB=GameObject.FindGameObjectsWithTag("BadRabbit");
			
				if(!_paused){
					NGUITools.SetActive(PanelPause,true);
					NGUITools.SetActive(pause,false);
					foreach(GameObject RG in AllG){
						RG.collider.enabled=false;
					}
					foreach(GameObject RB in AllB){
						RB.collider.enabled=false;
					}
					music.SendMessage("InMenuMusic");
					_paused=true;
					_escaped=true;
					Time.timeScale=0f;
				}else{
					Time.timeScale=1f;
					NGUITools.SetActive(PanelPause,false);
					NGUITools.SetActive(pause,true);
					music.SendMessage("InGameMusic");
					foreach(GameObject RG in AllG){
						RG.collider.enabled=true;
					}
					foreach(GameObject RB in AllB){
						RB.collider.enabled=true;
					}
					_paused=false;
					_escaped=false;
				}
		

		}
		
		void Update(){
			if(Input.GetKey(KeyCode.Escape)&&!_escaped){
				OnClick ();
			}
			
		}
	}
