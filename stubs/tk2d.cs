// Stand-in for 2D Toolkit's sprite animator, not 2D Toolkit: it draws nothing and keeps the clip it plays.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {
	public string clip;
	public void Play(string name) {
		clip = name;
	}
}
