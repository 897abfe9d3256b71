using UnityEngine;

//музыкальный объект, переключается сообщениями
public class Music : MonoBehaviour {
	public AudioClip game;//музыка уровня
	public AudioClip menu;//музыка меню
	public AudioClip over;//проигрыш
	public AudioClip win;//победа

	/// <summary>
	/// These are called by message name; a renamed method gets no message.
	/// </summary>
	void InGameMusic(){
		PlayClip(game);
	}
	void InMenuMusic(){
		PlayClip(menu);
	}
	void GameOver(){
		PlayClip(over);
	}
	void Win(){
		PlayClip(win);
	}
	void PlayClip(AudioClip clip){
		audio.clip=clip;
		audio.Play();
	}
}
