/*
 * Plays sounds through two AudioSources: music swaps the clip on the assigned musicAS and restarts
 * it, while effects use the GameObject's own AudioSource, mostly via PlayOneShot, so overlapping
 * effects leave that source's clip untouched.
 */
using UnityEngine;

public class StackerAudioCtrl : Singleton<StackerAudioCtrl> {

	public AudioSource musicAS;
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip gameWin;
	public AudioClip gameFail;
	public AudioClip place;
	public AudioClip tick;
	public AudioClip goback;
	public AudioClip ok;
	
	void Start () {

	}
	
	public void PlayMenuMusic () {
        musicAS.clip = menuMusic;
        musicAS.Play();
	}

    public void PlayGameMusic()
    {
        musicAS.clip = gameMusic;
        musicAS.Play();
    }
	public void PlayPlaceAudio() {
        audio.PlayOneShot(place);
	}

    public void PlayTickAudio(bool play)
    {
		if (play) {
			audio.clip=tick;
			audio.loop=true;
        	// The isPlaying check lets this be called every frame without restarting the tick loop
        	// from its beginning.
        	if(!audio.isPlaying)
            {
            	audio.Play();
            }
		} else {
			audio.Stop();
		}
    }
	
	public void PlayGoBack() {
		audio.PlayOneShot(goback);
	}
	
	public void PlayOK() {
		audio.PlayOneShot(ok);
	}
	public void PlayGameWin(){
        
        audio.PlayOneShot(gameWin);
	}
    public void PlayGameLose()
    {
        audio.PlayOneShot(gameFail);
    }
}
