/*
 * Drives the computer opponent: every TIMER seconds it may apply one random effect through the
 * battle script, and it separately may strike with a storm.
 */
using UnityEngine;

public class IACotroller : MonoBehaviour {


	public BattleScript m_battle;
	public int difficulty;
	public Animator m_animator;

	public float TIMER;
	private float m_time;

	// Use this for initialization
	void Start () {
		m_time = 0;

		// Without the menu singleton, the Inspector values for difficulty and TIMER stay in use.
		if (MenuCOntroller.Instance != null) {
			difficulty = MenuCOntroller.Instance.dif;
			TIMER = MenuCOntroller.Instance.timer;
		}
	}
	
	// Update is called once per frame
	void Update () {
		m_time += Time.deltaTime;

		if (m_time >= TIMER) {
			applyEffect();

			// Resetting to zero drops any overshoot past TIMER, so the gaps between effects are
			// never shorter than TIMER.
			m_time = 0;
		}
	}

	private void applyEffect(){

		// With difficulty 3 this passes 1 time in 3 and the storm check below passes 1 in 9. The
		// integer Range excludes its upper bound, so effect runs from 1 to 6.
		bool rand = Random.Range(0,difficulty) == 0;

		if(rand){
			int effect = Random.Range(1,7);

			switch(effect){
				case 1: m_battle.moreMaxDamageAlways(false); break;
				case 2: m_battle.moreMinDamageAlways(false); break;
				case 3: m_battle.addMaxDamage(2); m_battle.addMinDamage(2); break;
				case 4: m_battle.addLife(2); break;
				case 5: m_battle.moreLifeAlways(false); break;
				case 6: m_battle.removeLife(1,1); break;
				default: break;
			}
		}

		rand = Random.Range(0,difficulty * 3) == 0;

		if (rand) {
			SoundController.Instance.playThunder();
			m_animator.Play("storm1");
			m_battle.removeLife(1,3);
		}


	}
}
