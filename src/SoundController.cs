using UnityEngine;

/// <summary>
/// Persistent singleton that plays every sound of the game through its AudioSource.
/// </summary>
public class SoundController : MonoBehaviour {

	private static SoundController instance = null;

	public AudioClip click;
	public AudioClip over;
	public AudioClip select;
	public AudioClip hurt;
	public AudioClip die;
	public AudioClip explosion;
	public AudioClip[] explosions;
	public AudioClip bAppear;
	public AudioClip thunder;
	public AudioClip power;
	public AudioClip win;
	public AudioClip lose;
	public AudioClip music1;
	public AudioClip music2;

	public static SoundController Instance {
		get {return instance;}
	}

	//make sure it is the unique instance in the game
	void Awake(){
		if(instance != null && instance != this){
			Destroy(this.gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	public void playClick(){ audio.PlayOneShot (click); }
	public void playOver(){ audio.PlayOneShot (over); }
	public void playSelect(){ audio.PlayOneShot (select); }
	public void playHurt(){ audio.PlayOneShot (hurt); }
	public void playDie(){ audio.PlayOneShot (die); }
	public void playExplosion(){ audio.PlayOneShot (explosion); }
	public void playBAppear(){ audio.PlayOneShot (bAppear); }
	public void playThunder(){ audio.PlayOneShot (thunder); }
	public void playPower(){ audio.PlayOneShot (power); }
	public void playWin(){ audio.PlayOneShot (win); }
	public void playLose(){ audio.PlayOneShot (lose); }

	public void playRndExplosion(){
		audio.PlayOneShot (explosions[Random.Range (0, explosions.Length)]);
	}

	public void playMusic1(){ playMusic (music1); }
	public void playMusic2(){ playMusic (music2); }

	private void playMusic(AudioClip music){
		audio.clip = music;
		audio.loop = true;
		audio.Play ();
	}
}
