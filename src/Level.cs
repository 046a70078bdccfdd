using UnityEngine;
using System.Collections;

public class BallAudioCtrl : Singleton<BallAudioCtrl>
{
	/// <summary>
	/// musicAS carries the background music, while the component's own audio source plays the sound
	/// effects.
	/// </summary>
	public AudioSource musicAS;
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip boom;
	public AudioClip goback;
	public AudioClip stop;
	public AudioClip reachPoint;
	public AudioClip touchWall;
	public AudioClip ok;
	public AudioClip move;

	void Awake ()
	{
		// Hooks the volume toggle into AudioButton's callback, so that singleton must already
		// exist when this Awake runs.
		Singleton<AudioButton>.Instance.onChangeVolume = SwitchAudioPlay;
	}

	public void SwitchAudioPlay (bool isPlay)
	{
		// Muting sets both sources' volume to 0 instead of stopping them, so the music keeps
		// playing silently.
		musicAS.volume = isPlay ? 1 : 0;
		audio.volume = isPlay ? 1 : 0;
	}

	public void PlayMenuMusic ()
	{
		musicAS.clip = menuMusic;
		musicAS.Play ();
	}

	public void PlayGameMusic ()
	{
		musicAS.clip = gameMusic;
		musicAS.Play ();
	}

	public void PlayBoom ()
	{
		// Skipped while the effect source is playing, so quick repeats don't stack.
		if (!audio.isPlaying)
			audio.PlayOneShot (boom);
	}

	public void PlayGoBack ()
	{
		audio.PlayOneShot (goback);
	}

	public void PlayStop ()
	{
		if (!audio.isPlaying)
			audio.PlayOneShot (stop);
	}

	public void PlayReachPoint ()
	{
		audio.PlayOneShot (reachPoint);
	}

	public void PlayTouchWall ()
	{
		// Unlike the one-shot methods, this replaces the effect source's clip and only starts it
		// when nothing is playing, so repeated wall hits don't restart it.
		audio.clip = touchWall;
		if (!audio.isPlaying)
			audio.Play ();
	}

	public void PlayOK ()
	{
		audio.PlayOneShot (ok);
	}

	public void PlayMove ()
	{
		audio.PlayOneShot (move);
	}
}

public class BlinkingEyes : GameObjectCacher
{
	/// <summary>
	/// Tracks whether Blinking is running, so Update starts or stops the coroutine once per change
	/// of state.
	/// </summary>
	bool blink;
	public Texture openEyesTexture;
	public Texture closeEyesTexture;
	public Texture noneEyesTexture;
	MovingObject movingObject;

	void Awake ()
	{
		movingObject = GetComponent<MovingObject> ();
	}
	
	void Update ()
	{
		if (movingObject == null || (movingObject != null && !movingObject.isMoving)) {
			if (!blink) {
				blink = true;
				// Starting by name is what lets StopCoroutine("Blinking") stop it.
				StartCoroutine ("Blinking");
			}
		} else if (blink) {
			blink = false;
			StopCoroutine ("Blinking");
			renderer.material.mainTexture = noneEyesTexture;
		}
	}
	
	IEnumerator Blinking ()
	{
		while (true) {
			renderer.material.mainTexture = openEyesTexture;
			// Eyes stay open for 1.5–2 s, then close for 0.1–0.2 s, and this repeats.
			yield return new WaitForSeconds (Random.Range (1.5f, 2));
			renderer.material.mainTexture = closeEyesTexture;
			yield return new WaitForSeconds (Random.Range (0.1f, 0.2f));
		}
	}

	void OnDisable ()
	{
		// Disabling stops the coroutine, and clearing the flag lets Update restart blinking on
		// re-enable.
		blink = false;
	}
}

public class Cross : GameObjectCacher
{
	public CrossType myType;
	public Sprite[] crossSprite;

	public enum CrossType
	{
		Yellow,
		Red
	}

	void Start ()
	{
		// The enum value indexes the sprites: Yellow is 0 and Red is 1, so the array needs at
		// least two entries.
		spriteRenderer.sprite = crossSprite [(int)myType];
	}

	void OnTriggerEnter (Collider other)
	{
		if (!other.gameObject.name.StartsWith ("Ball"))
			return;
		Singleton<BallAudioCtrl>.Instance.PlayStop ();
		if (myType == CrossType.Red) {
			// A red cross ends the game with false, while a yellow one stops the ball at the
			// cross's position.
			other.SendMessage ("RemoveBallAndGameOver", false, SendMessageOptions.DontRequireReceiver);
			Singleton<EffectManager>.Instance.PlayEffect ("Explosion", transform.position, false);
		} else if (myType == CrossType.Yellow) {
			other.SendMessage ("StopMovingPlayer", transform.position, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class GamePoint : MonoBehaviour
{
	public ParticleSystem ps;

	void Start ()
	{
		ps = transform.Find ("GamePointBallEffect").GetComponent<ParticleSystem> ();
		// Dividing by 255 gives the normalized tint (1, 1, 0, about 0.5).
		ps.GetComponent<ParticleSystemRenderer> ().material.SetColor ("_TintColor", new Color (255, 255, 0, 128) / 255);
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag != "Player")
			return;
		
		// On the player's touch, the tint becomes (0, 1, about 0.09, 1) before the effect plays.
		ps.GetComponent<ParticleSystemRenderer> ().material.SetColor ("_TintColor", new Color (0, 255, 23, 255) / 255);
		ps.Play ();
		Singleton<BallAudioCtrl>.Instance.PlayReachPoint ();
		other.gameObject.SendMessage ("RemoveBallAndGameOver", true, SendMessageOptions.DontRequireReceiver);
	}
}
