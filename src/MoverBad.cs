using UnityEngine;
using System.Collections;

public class MoverBad : MonoBehaviour {
			public Vector3 StartPoint;// мы внезапно появимся
			public Vector3 EndPoint;// мы внезапно исчезнем
			public GameObject HoleTarget;//норка в которую будем смотреть?????
			public Vector3 middlePos;//мы появились уже наверху
			public float DistanceX;//расстояние по абсциссе между старым и новым местом появления
			float journeyLength;
			float startTime;
			public Vector3 final;
			public Vector3 start;
			public float speed;//скорость
			public MoverGood need;//информация о хорошем зайце
			public bool canMove=false;			
			public GameObject GoodRabbit;//заяц которому следует смотреть в глаза?
			public bool isSelect;
			public float waitWait=1.2f;
			tk2dSpriteAnimator Anim;
			bool up;
			float deltaSpeed;
			public GameObject KilledGood;//эффект хце!
			GameObject Child;
			GameObject control;// игровой контролер чтоб вкл tapещ
			
			//переменные для помощи
			Camera gameCamera;
			Camera uiCamera;
			GameObject tempUI;
			public GameObject Hand;
			
			void Start () {
					// The bad rabbit stays untappable until WaitGood enables its colliders after
					// waitWait seconds.
					collider.enabled=false;
					StartCoroutine("WaitGood");//ну чуть чуть надо подождать
					Anim = GetComponent<tk2dSpriteAnimator>();
					Child=transform.Find("Trigger").gameObject;
					Child.collider.enabled=false;
					control=GameObject.FindGameObjectWithTag("GameController");
					// Reloads the save so the first-run hint check in WaitGood uses stored data.
					control.GetComponent<SerializeSave>().Load();

					//назначение главной камеры для спавна подказки
					if (gameCamera == null) 
					{ 
						gameCamera = NGUITools.FindCameraForLayer(gameObject.layer); 
					} 
					if (uiCamera == null) 
					{ 
						GameObject UICamera = GameObject.FindGameObjectWithTag("Camera");
						uiCamera=UICamera.GetComponent<Camera>();
					} 


			}
			
			void Update () {
				// Starts a new animation coroutine every frame; the up flag makes the BadUp clip
				// play only once.
				StartCoroutine("AnimationPlay");//анимация
				if(canMove){//если мы можем двигаться
					// The arc has two legs: first start to middlePos, then, on reaching it,
					// middlePos to EndPoint with the timer reset.
					if(transform.position==final){//если достигли точки появления
						startTime=Time.time;
						start=middlePos;
						final=EndPoint;
						journeyLength= Vector3.Distance(start,final);
					}
					// The Lerp fraction is distance over length; for speed 10 and length 50 it
					// reaches 1 after 5 seconds, and Lerp clamps it there.
					float distCovered = (Time.time-startTime)*speed;
					float fracJourney = distCovered / journeyLength;
					transform.position = Vector3.Lerp (start,final, fracJourney);
					//удаление если достигли конечной точки
					if(transform.position == EndPoint){
						Destroy(gameObject);
					}
				}
			}
			IEnumerator AnimationPlay(){
				if(!up){//только один раз
					Anim.Play("BadUp");
					yield return new WaitForSeconds (0.4f);
					up=true;
				}
				if(Vector3.Distance(transform.position,EndPoint)<15){//близко от кон.точки?
					Anim.Play("BadDown");
					yield return new WaitForSeconds (0.4f);
				}else if(up){
					Anim.Play("BadFly");
				}
				
				
			}
			/// <summary>
			/// Copies the good rabbit's path so the bad rabbit follows the same arc to the same
			/// hole.
			/// </summary>
			public void GetInfo(GameObject good){//информация о плохом от хорошего
				GoodRabbit=good.gameObject;
				need=good.GetComponent<MoverGood>();
				StartPoint=need.StartPoint;//назначение 
				start=StartPoint;
				EndPoint=need.HoleTarget.transform.position;
				HoleTarget=need.HoleTarget;//не нужно?
				DistanceX=Mathf.Abs(EndPoint.x-StartPoint.x);
				// Flips the sprite when moving right, so it faces its direction of travel.
				if(StartPoint.x<EndPoint.x){//если появились слева то спрайт зеркального вида
						transform.localScale=new Vector3(-transform.localScale.x,transform.localScale.y,transform.localScale.z);
					}
				middlePos=need.middlePos;
				final=middlePos;
				journeyLength= Vector3.Distance(StartPoint,final);
				deltaSpeed=need.deltaSpeed;
			}
			/// <summary>
			/// The delay lets the bad rabbit appear partway through the good rabbit's flight.
			/// </summary>
			IEnumerator WaitGood(){//подождать хорошего
				yield return new WaitForSeconds (waitWait);
				collider.enabled=true;
				Child.collider.enabled=true;
				transform.GetComponentInChildren<Collider> ().enabled=true;
				canMove=true;
				gameObject.renderer.enabled=true;
				startTime=Time.time;
				// On first run, the first bad rabbit shows the hand hint and freezes time.
				if(StartGame.passageLevel.start==0){
					HelpUser();
				}
			}

			void HelpUser(){
					tempUI = NGUITools.AddChild(HUDRoot.go,Hand);
					// Converts the world point to viewport space and then into UI camera space, so
					// the hand sits over the rabbit on screen.
					Vector3 v = gameCamera.WorldToViewportPoint(transform.position);
					tempUI.transform.position = uiCamera.ViewportToWorldPoint(v); 
					tempUI.transform.position=new Vector3(tempUI.transform.position.x,tempUI.transform.position.y,-1f);
					tempUI.transform.localScale=Hand.transform.localScale;
					// Freezing time stops movement and spawning until this rabbit is destroyed.
					Time.timeScale=0f;
			}

			void OnDestroy(){
				// Destroying the hint rabbit ends the hint: it restores time and saves, and Save
				// sets start to 1 so the hint won't show again.
				if(StartGame.passageLevel.start==0){
					Destroy(tempUI);
					Time.timeScale=1f;
					control.GetComponent<SerializeSave>().Save();
				}
			}

}
