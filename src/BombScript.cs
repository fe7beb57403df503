using UnityEngine;

/// <summary>
/// A tappable bomb that fades out after HIDE_TIME unless clicked, and reports its removal to the
/// battle by index.
/// </summary>
public class BombScript : MonoBehaviour {

	public BattleScript battleScr;
	public int index;
	public ParticleEmitter particle;		//particles for the effect
	public Detonator deton;				//animation script for explotion	
	public Animator m_animator;
	public float destroyTime;			//time before destroy the object

	private float _dissapear = 1f;		//to decrease alpha
	private float _lastDestroy;			//time elapsed after animation start
	private float _liveTime;			//time sinse spawned
	/// <summary>
	/// 0 = counting live time, 1 = fading out, 2 = detonated; state 2 stops both the fade and the
	/// hide timer.
	/// </summary>
	private short _dissapearing;		//if it is dissapearing

	public float HIDE_TIME;				//time till it starts to disappear
	public float HIDE_FACTOR;			//factor to get rid of it

	private SpriteRenderer rend;		//get the render component

	// Use this for initialization
	void Start () {
		rend = this.gameObject.GetComponent<SpriteRenderer> ();
		particle.emit = false;
	}
	
	// Update is called once per frame
	void Update () {

		//check time to hide bomb
		if (_dissapearing == 0) {
			_liveTime += Time.deltaTime;
			if (_liveTime > HIDE_TIME) {
				_dissapearing = 1;
				m_animator.Play("hurry");
			}
		}


		//if the bomb was detonated
		if (particle.emit) {
			// particle.emit doubles as the detonated flag, so destroyTime counts from the click.
			_lastDestroy += Time.deltaTime;
			
			//if time was met, destroy this object
			if (_lastDestroy >= destroyTime) {
				removeObj();
			}
		}

		//if the bomb is disappearing
		if (_dissapearing == 1) {
			//fade out until disappear
			rend.material.color = new Color(rend.material.color.r, rend.material.color.g, rend.material.color.b, _dissapear);
			
			// With HIDE_FACTOR 0.5 the alpha goes from 1 to 0 in about two seconds.
			_dissapear -= HIDE_FACTOR * Time.deltaTime;
			
			//if it is really transparent, remove object
			if(_dissapear <= 0){
				removeObj();
			}
		}
	}

	private void removeObj() {
		// Tell the battle first so it drops this index before the object is gone.
		battleScr.removeBomb (index);
		particle.emit = false;
		
		// The detonator lives on its own object and would outlive the bomb otherwise.
		Destroy (deton.gameObject);
		Destroy (gameObject);
	}

	//on bomb click	
	void  OnMouseDown (){
		SoundController.Instance.playExplosion ();

		particle.emit = true;				//emit particles
		deton.Explode ();					//explode animation

		this.gameObject.GetComponent<Collider2D>().enabled = false;		//disable collider
		rend.enabled = false;											//remove sprite render
		// Leaves the fade branch so only the explosion timer can remove the bomb.
		_dissapearing = 2;

		m_animator.Play ("default");

		battleScr.bombEffect (index);
	}
}
