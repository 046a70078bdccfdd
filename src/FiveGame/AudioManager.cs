/*
 * Plays background music through musicAS and short effects through the legacy audio property,
 * which reads the AudioSource on this GameObject.
 */
using UnityEngine;
using FiveGame;

namespace FiveGame{
public class AudioManager : Singleton<AudioManager>{
	public AudioSource musicAS;
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip gameFail;
	public AudioClip gameWin;
	public AudioClip goback;
	public AudioClip ok;
	public AudioClip move;

	public void PlayMenuMusic(){
		musicAS.clip=menuMusic;
		musicAS.Play();
	}

	public void PlayGameMusic(){
		musicAS.clip=gameMusic;
		musicAS.Play();
	}

	public void PlayGoBack(){
		// PlayOneShot overlaps effects without replacing the current clip.
		audio.PlayOneShot(goback);
	}

	public void PlayOK(){
		audio.PlayOneShot(ok);
	}

	public void PlayMove(){
		audio.PlayOneShot(move);
	}

	public void PlayGameLose(){
		audio.PlayOneShot(gameFail);
	}

	public void PlayGameWin(){
		audio.PlayOneShot(gameWin);
	}
}
}
