using UnityEngine;

//static передаваемы значения между сценами
public class StartGame : MonoBehaviour {
	/// <summary>
	/// Static, so progress stays in memory across scene loads.
	/// </summary>
	public static PassageLevel passageLevel = new PassageLevel ();//для прохождения уровней

}
