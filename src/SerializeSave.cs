/*
 * Saves and loads level progress as a binary file under the persistent data path. Save merges the
 * current GameController result into the shared StartGame.passageLevel, then overwrites the whole
 * file with it. Load replaces that object from the file, if the file exists.
 */
using UnityEngine;

using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

//структура для записи в файл
[Serializable]
public class PassageLevel
{
	/// <summary>
	/// Scene index of the next level to open. For example, a win on IDLevel 5 stores 7.
	/// </summary>
	public int LevelCur=2;//сцена текущего максимально открытого уровня
	/// <summary>
	/// 0 until the first save. MoverBad shows its tutorial hand while it is 0.
	/// </summary>
	public int start;//первый запуск
	public int[] Levels=new int[30];//пройден/не запускался/не пройден
}

//допускает при чтении только структуру прохождения
sealed class PassageLevelBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		// Any type name other than PassageLevel's makes the read throw.
		if (typeName == typeof(PassageLevel).FullName) {
			return typeof(PassageLevel);
		}
		throw new SerializationException("Unexpected type in save file: " + typeName);
	}
}

//запись данных в формате бинарника
public class SerializeSave : MonoBehaviour {
	void Start () {
	}
	public void Save(){
		GameController control=gameObject.GetComponent<GameController>();
		FileStream file;
		BinaryFormatter bf = new BinaryFormatter();
		// FileMode.Create truncates any existing save.
		file = File.Open(Application.persistentDataPath + "/RabbitInfo.dat", FileMode.Create);
		int t=control.IDLevel-1;
		// A level's status is only ever raised, so a later loss does not erase a win.
		if (StartGame.passageLevel.Levels[t]<control.isDone){
			StartGame.passageLevel.Levels[t]=control.isDone;
		}

		if (StartGame.passageLevel.LevelCur< control.IDLevel+2){
			StartGame.passageLevel.LevelCur=control.IDLevel+2;
		}
		if(StartGame.passageLevel.start==0){
			StartGame.passageLevel.start=1;
		}
		bf.Serialize(file, StartGame.passageLevel);
		file.Close();
	}
	public void Load(){
		if (File.Exists(Application.persistentDataPath + "/RabbitInfo.dat")) {
			//запись в структуру текущих значений
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new PassageLevelBinder();
			FileStream file = File.Open (Application.persistentDataPath + "/RabbitInfo.dat", FileMode.Open);
			// With no file, the default in-memory values stay in use.
			StartGame.passageLevel = (PassageLevel)bf.Deserialize (file);
			file.Close ();
		}
	}
}
