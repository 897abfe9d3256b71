using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Основные параметры уровня
public class GameController : MonoBehaviour {
	public int IDLevel;//id уровня
	/// <summary>
	/// GoodCount and BadCount are not read here; the real limit for saved rabbits is
	/// CountGoodToQuest.
	/// </summary>
	public int GoodCount;//максимум 10
	public int BadCount;
	public int RabbitCount;//сколько всего зайцев

	public float CountKilledToQuest;//сколько нужно убить
	public float CountGoodToQuest;// сколько должно остаться хороших
	
	public float CurrentCountGood;//текущий счет существующих хороших
	public float CurrentCountKilled;//текущий счет убитых плохих
	
	//игровые объекты
	public GameObject[] Holes;//норки
	public GameObject GoodRabbit;
	public int speedGood;
	public GameObject BadRabbit;
	public int speedBad;
	public GameObject Killed;//эффект убивания плохого
	public GameObject KilledGood;//эффект при убийстве хорошего
	GameObject KilledCur;//временный объект
	
	//параметры спавна зайца
	public float spawnWait;
	public float waveWait;
	public float startWait;
	public float deltaSpawn;
	public float deltaSpeed;
	public LayerMask FindTargetLayer;

	//игровые надписи
	public GameObject GameOverLabel;
	public GameObject PanelGameOver;
	public GameObject PanelWin;
	public UILabel InfoQuest;
	public UILabel InfoQuestlife;
	public UISlider KillSlider;
	public UISlider SaveSlider;
	public TweenAlpha SaveForeground;

	public float timer;
	public UILabel TimerUI = null;
	public GameObject pauseBtn;

	public int isDone;
	bool isGameOver;//посмотрены ли опции конца игры
	bool isWin;//---
	
	GameObject music;//ссылка на музкальный объект
	/// <summary>
	/// Formats the timer as minutes and seconds before the first frame; for example 95 becomes
	/// "1:35".
	/// </summary>
	void Awake(){//расчервание времени таймера
		float minutes = Mathf.FloorToInt(timer / 60); 
		float seconds = Mathf.FloorToInt(timer- minutes * 60); 
		string text=string.Format("{0:0}:{1:00}", minutes, seconds); 
		TimerUI.text = text; 
	}

	void Start () {
		music=GameObject.FindGameObjectWithTag("Music");//ссылка на музыкальный объект
		music.SendMessage("InGameMusic");//включить музыку
		//задание начальных настроек
		isGameOver=false;
		isWin=false;
		KillSlider.value=0f;
		SaveSlider.value=1f;
		isDone=0;
		BadRabbit.GetComponent<MoverBad>().speed=speedBad;
		GoodRabbit.GetComponent<MoverGood>().speed=speedGood;
		CurrentCountKilled=0f;
		// Good rabbits start at the quest target, so the save slider begins full at 1.
		CurrentCountGood=CountGoodToQuest;
		Holes=GameObject.FindGameObjectsWithTag("Hole");
		StartCoroutine ("SpawnWaves");

	}
	
	void Update () {
		//записать выполнение квеста
		float kill=CurrentCountKilled/CountKilledToQuest;
		KillSlider.value=kill;
		float save=CurrentCountGood/CountGoodToQuest;
		SaveSlider.value=save;
		// Once under half of the good rabbits remain, the warning tween is switched on; it is
		// never switched off here.
		if(SaveSlider.value<0.5){
			SaveForeground.enabled=true;
		}

		//секундомер
		if ( Time.timeScale == 1f && !IsInvoking("CountingTime") && timer>0 && !isGameOver && !isWin) {
			Invoke("CountingTime", 1);
		}

		//метки выполнения квеста
		float info=CountKilledToQuest-CurrentCountKilled;
		InfoQuest.text=info.ToString();
		InfoQuestlife.text=CurrentCountGood.ToString();
		//нажатие
		if (Input.GetMouseButtonDown (0)) {//ЛКМ
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit touch;
			// Casts at most 1500 units, and only against FindTargetLayer, so taps on other layers
			// pass through.
			if ( Physics.Raycast(ray,out touch,1500.0F,FindTargetLayer.value)) {//попалали касание на нужном обьекте
			   if(touch.transform.gameObject.layer==10){	
					 if(touch.transform.tag=="BadRabbit"){ //плохо!
										// Taps after the kill target is reached are ignored, so
										// the counter never exceeds CountKilledToQuest.
										if(CurrentCountKilled<CountKilledToQuest){
												CurrentCountKilled++;
												Vector3 pos=new Vector3(touch.transform.position.x,touch.transform.position.y,Killed.transform.position.z);
												KilledCur= (GameObject) Instantiate (Killed,pos,Quaternion.identity);
												// Copies the rabbit's scale so the effect keeps the
												// mirrored facing set in MoverBad.GetInfo.
												KilledCur.transform.localScale=touch.transform.localScale;
												Destroy (touch.transform.gameObject);
												// Win starts only on the exact tap that reaches the
												// target.
												if(CurrentCountKilled==CountKilledToQuest){
													StartCoroutine("Win");
												}
										}
					 }else if(touch.transform.tag=="GoodRabbit"){//хорошо!
					 	iPhoneUtils.Vibrate ();
						touch.transform.gameObject.SendMessage ("SpawnFX");
						Vector3 pos=new Vector3(touch.transform.position.x,touch.transform.position.y,KilledGood.transform.position.z);
						Instantiate(KilledGood,pos, Quaternion.identity);
						Destroy(touch.transform.gameObject);
						LostGood();
					}
			   }
			}
		}

	}

	IEnumerator gameOver(){//конец игры
		// Win and loss exclude each other; whichever starts first sets its flag and the other does
		// nothing.
		if(!isGameOver&&!isWin){
			//задание надписи игры проиграна и запуск процесса вывода самой плашки
			isGameOver=true;
			music.SendMessage("GameOver");
			GameOverLabel.GetComponent<UILabel>().text="G a m e O v e r !";
			NGUITools.SetActive(GameOverLabel,true);
			//остановить спавн
			StopCoroutine("SpawnWaves");
			
			// The label stays alone for four seconds before the loss panel appears.
			yield return new WaitForSeconds(4);
			NGUITools.SetActive(PanelGameOver,true);
			NGUITools.SetActive(pauseBtn,false);
			music.SendMessage("InMenuMusic");
		}
	}
	
	IEnumerator Win(){//конец игры и переход на сцену меню уровня
		if(!isWin&&!isGameOver){
			isWin=true;
			music.SendMessage("Win");
			GameOverLabel.GetComponent<UILabel>().text="W i n !";
			NGUITools.SetActive(GameOverLabel,true);
			// isDone must be set before Save, which writes it into the level slot.
			isDone=1;
			gameObject.GetComponent<SerializeSave>().Save();
			//остановить спавн
			StopCoroutine("SpawnWaves");

			yield return new WaitForSeconds(4);
			NGUITools.SetActive(PanelWin,true);
			NGUITools.SetActive(pauseBtn,false);
			music.SendMessage("InMenuMusic");

		}
	}

	/// <summary>
	/// Spawns RabbitCount good rabbits per wave at random holes and then waits waveWait before the
	/// next wave, until stopped.
	/// </summary>
	IEnumerator SpawnWaves(){
		//ждем
		yield return new WaitForSeconds (startWait);
		while(true){//цикл со рандомным назначением норок для спавна заяцев
					for(int i=0; i < RabbitCount;i++){
								GameObject spawnHole = Holes[Random.Range(0,Holes.Length)];
								// Uses the prefab's z so spawned rabbits keep their draw depth.
								Vector3 spawnPosition=new Vector3(spawnHole.transform.position.x , spawnHole.transform.position.y, GoodRabbit.transform.position.z);
								Quaternion spawnRotation=Quaternion.identity;
								GameObject currGood = (GameObject) Instantiate(GoodRabbit,spawnPosition,spawnRotation);
								currGood.SendMessage("GetInfo",spawnHole.gameObject);
								yield return new WaitForSeconds (spawnWait);
								
								//бонус сложности с каждым выпущенным зайцем
								GoodRabbit.GetComponent<MoverGood>().speed=GoodRabbit.GetComponent<MoverGood>().speed+deltaSpeed;
								BadRabbit.GetComponent<MoverBad>().speed=BadRabbit.GetComponent<MoverBad>().speed+deltaSpeed;
								// spawnWait drops each spawn and is never clamped, so a large
								// deltaSpawn makes it zero or negative and the next spawns come
								// without a delay.
								spawnWait=spawnWait-deltaSpawn;
							}
		//перезапуск спавна
		yield return new WaitForSeconds (waveWait);
		}
	}

	void LostGood(){//потеряли зайца плохоооо
		//отнятие зайца за нажатие на неплохого зайца
		if(CurrentCountGood>0){
			CurrentCountGood--;
		}
		//проверка условий конца игры
		if(CurrentCountGood<=0){
			StartCoroutine("gameOver");
				}
	}

	void CountingTime(){//вывод таймера
		timer--;
		float minutes = Mathf.FloorToInt(timer / 60); 
		float seconds = Mathf.FloorToInt(timer- minutes * 60); 
		string text=string.Format("{0:0}:{1:00}", minutes, seconds); 
		TimerUI.text = text; 
		
		// Only a loss when the kill target is not met; if the timer ends after a win, nothing
		// happens.
		if(timer==0 && CurrentCountKilled<CountKilledToQuest){
			StartCoroutine("gameOver");
		}
		
	}
	//тестовая проверка работы прибиения зайцев
	IEnumerator DestroyKilled(GameObject kill){
		yield return new WaitForSeconds (0.8f);
		Destroy(kill);
	}
}
