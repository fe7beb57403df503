using UnityEngine;

/// <summary>
/// A unit, tower or castle of the lane. mobType 1 is the player's side, 2 the opponent's.
/// </summary>
public class BattleObjectScript : MonoBehaviour {

	public bool isMob;
	public int mobType;
	public int life;
	public int damageMin;
	public int damageMax;
	public int damageToApply;
	public Animator m_animator;
	public TypogenicText count;		//shows the life
	public SpriteRenderer rend;

	// Use this for initialization
	void Start () {
		updateCount ();
	}

	public int damage(){
		return Random.Range (damageMin, damageMax + 1);
	}

	public void updateCount(){
		count.Text = "" + life;
	}
}
