using UnityEngine;
using System.Collections;

public class MoverGood : MonoBehaviour {

	public Vector3 StartPoint;//начальное положение хорошего зверька
	public GameObject GameController;
	public GameController gameControl;
	public float speed;//скорость
	public Vector3 EndPoint;//мы направляемся в норку
	public float DistanceX;//расстояние по абсциссе между старым и новым местом появления
	float journeyLength;//длина траектории
	float startTime;//время для слйнейного движения
	public float point; //расстоение между тчк прилетри и пункта назначения - нерновно?
	public Vector3 middlePos;//средняя позиция для параболы
	public GameObject HoleTarget;//норка назначения
	public Vector3 final;//конечная точка для гладкости
	public GameObject BadRabbit;//нужен для случайного появления плохих зайцев
	public Vector3 start;//старт для гладкости
	public GameObject[] All;//массив всех зайцев
	public GameObject[] needHole;//норки
	public GameObject[] nearHole;//норки
	public float radius;//не нужно
	public LayerMask FindTargetLayer;//не нужно
	public float deltaSpeed;//прибавка скорости
	int count;
	tk2dSpriteAnimator Anim;
	bool up;
	public GameObject Fx;
	public GameObject myHole;
	
	void Start () {
		Anim = GetComponent<tk2dSpriteAnimator>();
		startTime=Time.time;
		GameController=GameObject.FindGameObjectWithTag("GameController");
		gameControl=GameController.GetComponent<GameController>();//ссылка на игр.борд
		StartPoint=transform.position;//положение спавна
		start=StartPoint;
		ChoiseHole();//нахождение доступной норки
		// needHole excludes the spawn hole, so a rabbit never lands where it rose; at least two
		// holes must exist.
		HoleTarget=needHole[Random.Range(0,needHole.Length)].gameObject;//выбор норки
		
		EndPoint=new Vector3(HoleTarget.transform.position.x,HoleTarget.transform.position.y,transform.position.z);
		point=Vector3.Distance(StartPoint,EndPoint);
		DistanceX=Mathf.Abs(EndPoint.x-StartPoint.x);
		if(transform.position.x<=EndPoint.x){
			// The arc peak is halfway along x, at a random height from 10 to 25.
			middlePos=new Vector3(transform.position.x+DistanceX/2,Random.Range(10f,25f),transform.position.z);
		}else{
			middlePos=new Vector3(transform.position.x-DistanceX/2,Random.Range(10f,25f),transform.position.z);
		}

		final=middlePos;
		journeyLength= Vector3.Distance(start,final);
		// Random.Range with ints excludes 5, so a bad rabbit joins in four of five cases.
		int number=Random.Range(0,5);//где появится заяц плохой(в случайном месте полета, вернее до достижемния конеч тчк, но не обязательно посередине
		if(number!=0){
			// The bad rabbit spawns at the same point and copies this rabbit's path through
			// GetInfo.
			GameObject badTemp= (GameObject)Instantiate(BadRabbit, transform.position, Quaternion.identity);
			badTemp.SendMessage("GetInfo",gameObject);//передать плохому кто с ним работает
		}

	}
	
	void Update () {
		StartCoroutine("AnimationPlay");
		if(transform.position==final){//проверка достижения конечной точки полета
			startTime=Time.time;
			start=middlePos;
			final=EndPoint;
			journeyLength= Vector3.Distance(start,final);
		}
		float distCovered = (Time.time-startTime)*speed;
		float fracJourney = distCovered / journeyLength;
		transform.position = Vector3.Lerp (start,final, fracJourney); 
		if(transform.position == EndPoint){
			Destroy(gameObject);
		}
	}
	IEnumerator AnimationPlay(){
		if(!up){
			Anim.Play("GoodUp");
			yield return new WaitForSeconds (0.4f);
			up=true;
		}
		if(Vector3.Distance(transform.position,EndPoint)<10){
			Anim.Play("GoodDown");
			yield return new WaitForSeconds (0.4f);
		 }else if(up){
			Anim.Play("GoodFly");
		 }
	}
	void ChoiseHole(){//проверка на то что норка обитаема
		All=GameObject.FindGameObjectsWithTag("Hole");
		count=All.Length;
		// Sized for one fewer than all holes; if myHole is not among them, the last write goes out
		// of range.
		needHole=new GameObject[count-1];
		int c=0;
		for(int i=0;i<All.Length;i++){
					if(All[i]!=myHole.gameObject){
							needHole[c]=All[i];
							c++;
					}
		}
	}
	public void SpawnFX(){// эффект - присоска
		Instantiate(Fx,transform.position, Quaternion.identity);
	}
	/// <summary>
	/// Receives the spawn hole from SpawnWaves before Start runs, so ChoiseHole can leave it out.
	/// </summary>
	public void GetInfo(GameObject hole){//плохой запрашивает инфу о расположении хорошего
		myHole=hole;
	}
}
