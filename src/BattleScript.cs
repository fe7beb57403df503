/*
 * Runs a one-lane battle between two sides of units in a row of slots, with a tower and a castle
 * for each side. Every TIME_CALCULATE seconds, Update clears objects queued for destruction, then
 * recalculate moves or pits each unit and applyDamages settles all hits at once. New units appear
 * every TIMES_MOB ticks at the two ends. Slot moves finish later through iTween callbacks, which
 * update mobPositions. Public methods raise or lower unit stats and place bombs, while TIME_DOWN
 * slowly wears down the stats given to new units.
 */
using UnityEngine;
using System.Collections;

public class BattleScript : MonoBehaviour {
	/// <summary>
	/// Slot anchors found by name in Start; mobPositions and bombPositions use the same indexes, so
	/// index i in all three arrays is one slot.
	/// </summary>
	private GameObject[] positions;
	private GameObject[] mobPositions;
	private GameObject[] bombPositions;
	/// <summary>
	/// Objects queued here stay in the scene until the start of the next calculation tick, so their
	/// die animation or merge can finish first.
	/// </summary>
	private ArrayList m_objectsToDestroy;
	public int POSITIONS_LENGTH;
	public GameObject mob1;
	public GameObject mob2;
	public GameObject bombPrefab;
	public BattleObjectScript castle1;
	public BattleObjectScript castle2;
	public BattleObjectScript tower1;
	public BattleObjectScript tower2;
	/// <summary>
	/// Slot indexes where a unit stops to attack the enemy tower while it still has life, instead
	/// of moving on.
	/// </summary>
	public int positionTower1;
	public int positionTower2;
	public float TIME_CALCULATE;
	public int TIMES_MOB;
	private float m_time;
	private int m_mobtime;
	public float TIME_DOWN;
	private float m_timeDown;
	public int MAX_DAMAGE;
	public int MIN_DAMAGE;
	public int MIN_LIFE;
	/// <summary>
	/// Stats given to the next unit of each side; side 1 spawns at slot 0 and side 2 at the last
	/// slot.
	/// </summary>
	private int m_currentMaxDamage1;
	private int m_currentMinDamage1;
	private int m_currentLife1;
	private int m_currentMaxDamage2;
	private int m_currentMinDamage2;
	private int m_currentLife2;
	/// <summary>
	/// True until the first spawn, which uses a shorter wait than the regular TIMES_MOB cycle.
	/// </summary>
	private bool m_firstime;
	
	// Use this for initialization
	void Start () {
		m_time = 0;
		m_mobtime = 0;
		m_firstime = true;
		positions = new GameObject[POSITIONS_LENGTH];
		mobPositions = new GameObject[POSITIONS_LENGTH];
		bombPositions = new GameObject[POSITIONS_LENGTH];
		m_objectsToDestroy = new ArrayList();
		for (int i = 0; i < positions.Length; ++i) {
			// Slot names start at "Position1", so index i maps to name i+1.
			positions[i] = GameObject.Find("Position"+(i+1));
		}
		m_currentLife1 = MIN_LIFE;
		m_currentLife2 = MIN_LIFE;
		m_currentMaxDamage1 = MAX_DAMAGE;
		m_currentMaxDamage2 = MAX_DAMAGE;
		m_currentMinDamage1 = MIN_DAMAGE;
		m_currentMinDamage2 = MIN_DAMAGE;
	}
	
	// Update is called once per frame
	void Update () {
		m_time += Time.deltaTime;

		if(m_firstime)
		{
			if(m_time>=TIME_CALCULATE)
			{
				removeDeleteObjects();
				recalculate();
				m_mobtime+=1;
				// For any nonzero TIMES_MOB this threshold is 1, so the first units appear on the
				// second tick. After that, each spawn needs TIMES_MOB+1 ticks.
				if(m_mobtime>TIMES_MOB/TIMES_MOB)
				{
					generateMobs();
					m_mobtime = 0;
					m_firstime = false;
				}
				m_time = 0;
			}
		}else
		if(m_time>=TIME_CALCULATE)
		{
			removeDeleteObjects();
			recalculate();
			m_mobtime+=1;
			if(m_mobtime>TIMES_MOB)
			{
				generateMobs();
				m_mobtime = 0;
			}
			m_time = 0;
		}

		m_timeDown += Time.deltaTime;
		if(m_timeDown>TIME_DOWN)
		{
			m_timeDown = 0;
			// Affects only the stats of units spawned later; units already on the field keep
			// theirs.
			downAll();
		}
		if(Input.GetKeyUp(KeyCode.W)){
			
			Application.LoadLevel("win");
		}
		
		if(Input.GetKeyUp(KeyCode.L)){
			
			Application.LoadLevel("lose");
		}

		if(Input.GetKeyUp(KeyCode.D)){
			
			for (int i = 0; i < mobPositions.Length; ++i) {
				if(mobPositions[i]!=null){
					BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
					if(obj.isMob && obj.mobType == 1)
					{
						// Setting life to zero leaves the unit in place until the next
						// applyDamages, which kills any unit at or below zero.
						obj.life = 0;
					}
				}
			}
		}
		
		if(Input.GetKeyUp(KeyCode.F)){
			
			for (int i = 0; i < mobPositions.Length; ++i) {
				if(mobPositions[i]!=null){
					BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
					if(obj.isMob && obj.mobType == 2)
					{
						obj.life =0;
					}
				}
			}
		}

		if(Input.GetKeyUp(KeyCode.B)){
			
			createBomb();
		}
	}

	private void downAll(){
		print("current: "+m_currentLife1+" minus: "+(m_currentLife1/MIN_LIFE));
		// Integer division makes each loss proportional: with MIN_LIFE 10, life 25 loses 2 and
		// becomes 23. Once a value falls below its base, the quotient is 0 and it stops dropping.
		m_currentLife1 -= m_currentLife1/MIN_LIFE;
		m_currentLife2 -= m_currentLife2/MIN_LIFE;
		
		m_currentMaxDamage1 -= m_currentMaxDamage1/MAX_DAMAGE;
		m_currentMaxDamage2 -= m_currentMaxDamage2/MAX_DAMAGE;
		
		m_currentMinDamage1 -= m_currentMinDamage1/MIN_DAMAGE;
		m_currentMinDamage2 -= m_currentMinDamage2/MIN_DAMAGE;
	}

	/// <summary>
	/// Each destroyed object was already removed from mobPositions, so only scene objects are freed
	/// here.
	/// </summary>
	private void removeDeleteObjects(){
		for (int i = 0; i < m_objectsToDestroy.Count; ++i) {
			Destroy((GameObject)m_objectsToDestroy[i]);
			
		}
		m_objectsToDestroy.Clear();
	}

	private void generateMobs(){
		// A side whose spawn slot still holds a unit, blocked there or only starting to leave it on
		// this tick, gets no new unit, so that unit keeps its slot.
		if(mobPositions [0] == null)
		{
			GameObject m1 = (GameObject)Instantiate(mob1);
			m1.transform.parent = positions [0].transform;
			m1.transform.localPosition = new Vector3(0,0,-10);
			mobPositions [0] = m1;
			BattleObjectScript b1 = m1.GetComponent<BattleObjectScript>();
			b1.life = m_currentLife1;
			b1.damageMin = m_currentMinDamage1;
			b1.damageMax = m_currentMaxDamage1;
		}
		if(mobPositions [POSITIONS_LENGTH-1] == null)
		{
			GameObject m2 = (GameObject)Instantiate(mob2);
			m2.transform.parent = positions [POSITIONS_LENGTH-1].transform;
			m2.transform.localPosition = new Vector3(0,0,-10);
			mobPositions [POSITIONS_LENGTH-1] = m2;
			BattleObjectScript b2 = m2.GetComponent<BattleObjectScript>();
			b2.life = m_currentLife2;
			b2.damageMin = m_currentMinDamage2;
			b2.damageMax = m_currentMaxDamage2;
		}
	}

	private void recalculate(){
		int i;
		int lastNext = -1;
		// The sweep runs in a random direction each tick, so neither side always acts first when
		// units compete for the same empty slot.
		bool random = Random.Range(0,2) == 0;

		for(i=0;i<mobPositions.Length;++i){
			int item = 0;
			if(random)
			{
				item = mobPositions.Length-i-1;
			}else{
				item = i;
			}

			if(mobPositions[item] != null)
			{
				BattleObjectScript currObject = mobPositions[item].GetComponent<BattleObjectScript>();
				int next = 0;
				// Side 1 advances toward higher indexes and side 2 toward lower ones.
				if(currObject.isMob && currObject.mobType == 1)
				{
					next = item + 1;
				}else if(currObject.isMob && currObject.mobType == 2)
				{
					next = item - 1;
				}
				if(mobPositions[next] != null)
				{
					BattleObjectScript nextObject = mobPositions[next].GetComponent<BattleObjectScript>();
					// A friendly unit ahead is not blocked: the moving unit merges into it when
					// the move ends.
					if(nextObject.isMob && nextObject.mobType == currObject.mobType)
					{
						moveMob(item,next,currObject.mobType,"endMoveMobUnion");
					}
					else if(nextObject.isMob && nextObject.mobType != currObject.mobType)
					{
						// Damage is only stored here and applied after the sweep, so two facing
						// units hit each other from their life before this tick.
						nextObject.damageToApply = currObject.damage ();
						currObject.m_animator.Play("fight"+currObject.mobType);
					}
					
				}else if(currObject.mobType == 1 && next == positionTower2 && tower2.life > 0)
				{
					tower2.damageToApply = currObject.damage();
					currObject.m_animator.Play("fight"+currObject.mobType);
				}else if(currObject.mobType == 2 && next == positionTower1 && tower1.life > 0)
				{
					tower1.damageToApply = currObject.damage();
					currObject.m_animator.Play("fight"+currObject.mobType);
				}else if(currObject.mobType == 1 && next == POSITIONS_LENGTH-1 && castle2.life > 0)
				{
					castle2.damageToApply = currObject.damage();
					currObject.m_animator.Play("fight"+currObject.mobType);
				}else if(currObject.mobType == 2 && next == 0 && castle1.life > 0){
					castle1.damageToApply = currObject.damage();
					currObject.m_animator.Play("fight"+currObject.mobType);
				}else{
					// Moves finish only when the tween ends, so the target slot still looks empty
					// for the rest of the sweep. lastNext stops a second unit from heading into
					// the same slot. For example, side 1 at slot 2 and side 2 at slot 4 both
					// target 3, and only the one swept first moves.
					if(lastNext != next)
					{
						moveMob(item,next,currObject.mobType,"endMoveMob");
					}
					lastNext = next;
				}
			}
		}

		applyDamages();
	}

	private void applyDamages(){

		bool hurt = false;
		int i;
		for (i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i] != null){
				BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
				// Only unit damage sets this flag for the hurt sound; tower and castle hits play
				// an explosion instead.
				if(obj.damageToApply>0){
					hurt = true;
				}
				obj.life -= obj.damageToApply;
				obj.updateCount();
				obj.damageToApply = 0;
				if(obj.life <= 0)
				{
					killMob(obj, i);
				}else{
					obj.updateCount();
				}
			}
		}

		if(tower1.damageToApply>0 || tower2.damageToApply>0 || castle1.damageToApply>0 || castle2.damageToApply>0){
			SoundController.Instance.playRndExplosion();
		}

		if(hurt){
			SoundController.Instance.playHurt();
		}
		tower1.life -= tower1.damageToApply;
		tower2.life -= tower2.damageToApply;
		castle1.life -= castle1.damageToApply;
		castle2.life -= castle2.damageToApply;
		tower1.damageToApply = 0;
		tower2.damageToApply = 0;
		castle1.damageToApply = 0;
		castle2.damageToApply = 0;
		// A destroyed tower loses its renderer and counter, and recalculate stops stopping at its
		// slot because its life is no longer positive.
		if(tower1.life <= 0 && tower1.gameObject.activeSelf)
		{
			tower1.count.enabled = false;
			tower1.rend.enabled = false;
			tower1.count.gameObject.SetActive(false);
		}

		if(tower2.life <= 0 && tower2.gameObject.activeSelf)
		{
			tower2.count.enabled = false;
			tower2.rend.enabled = false;
			tower2.count.gameObject.SetActive(false);
		}

		if(castle1.life <= 0 && castle1.gameObject.activeSelf)
		{
			castle1.count.enabled = false;
			castle1.rend.enabled = false;
			// A destroyed castle ends the battle: side 1's castle loads the lose scene and side
			// 2's loads the win scene.
			Application.LoadLevel("lose");
		}

		if(castle2.life <= 0 && castle2.gameObject.activeSelf)
		{
			castle2.count.enabled = false;
			castle2.rend.enabled = false;
			Application.LoadLevel("win");
		}
	}

	/// <summary>
	/// Passed to the iTween completion callback so it knows which slot the unit left and which it
	/// is entering.
	/// </summary>
	public struct MobData{
		public int previous,next;
	}

	private void moveMob(int i, int nexti , int mobtype, string oncomplete){
		// Since the unit sits at local x 0 inside slot i, the target local x is the offset from
		// slot i to slot nexti.
		float value = positions [nexti].transform.localPosition.x-positions [i].transform.localPosition.x;
		MobData m = new MobData ();
		m.previous = i;
		m.next = nexti;
		// iTween calls the method named by oncomplete on this object after 1 second. Until then,
		// mobPositions still lists the unit under its old slot.
		iTween.MoveTo(mobPositions[i], iTween.Hash("islocal", true, "x",value,"time",1, "oncomplete", oncomplete,"oncompleteparams",m,"oncompletetarget", this.gameObject));
		BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
		obj.m_animator.Play("roll"+mobtype);
	}

	private void endMoveMob(object values){
		MobData m = (MobData)values;
		// The unit may have died during the tween, because killMob empties its slot. In that case
		// there is nothing to move.
		if (mobPositions [m.previous] == null) {
			return;
		}
		mobPositions [m.next] = mobPositions [m.previous];
		mobPositions [m.previous] = null;
		mobPositions [m.next].transform.parent = positions [m.next].transform;
		mobPositions [m.next].transform.localPosition = new Vector3(0,0,-10);
	}

	private void endMoveMobUnion(object values){
		MobData m = (MobData)values;
		// If the target slot is still occupied, the moving unit's life is added to the unit there.
		// The mover is hidden and queued for destruction. If the slot has emptied meanwhile, this
		// acts as a plain move.
		if(mobPositions[m.next] != null)
		{
			BattleObjectScript o1 = mobPositions[m.next].GetComponent<BattleObjectScript>();
			BattleObjectScript o2 = mobPositions[m.previous].GetComponent<BattleObjectScript>();
			o1.life += o2.life;
			o1.updateCount();
			mobPositions[m.previous].gameObject.SetActive(false);
			m_objectsToDestroy.Add(mobPositions[m.previous].gameObject);
			mobPositions[m.previous] = null;
		}else{
			mobPositions [m.next] = mobPositions [m.previous];
			mobPositions [m.previous] = null;
			mobPositions [m.next].transform.parent = positions [m.next].transform;
			mobPositions [m.next].transform.localPosition = new Vector3(0,0,-10);
		}
	}

	/// <summary>
	/// player true means side 1 (mob type 1) and false means side 2. The change applies to future
	/// units and to every living unit of that side.
	/// </summary>
	internal void moreMaxDamageAlways(bool player){
		if (player) {
			m_currentMaxDamage1 ++;
			addMaxDamage (1);
		}else{
			m_currentMaxDamage2 ++;
			addMaxDamage (2);
		}
	}

	internal void moreMinDamageAlways(bool player){
		if (player) {
			// Keeps min below max: with min 4 and max 5, 5 < 5 fails, so min becomes 5 and max
			// becomes 6.
			if(m_currentMinDamage1+1 < m_currentMaxDamage1)
			{
				m_currentMinDamage1++;
			}else{
				m_currentMinDamage1++;
				m_currentMaxDamage1++;
			}
			addMinDamage (1);
		}else{
			if(m_currentMinDamage2+1 < m_currentMaxDamage2)
			{
				m_currentMinDamage2++;
			}else{
				m_currentMinDamage2++;
				m_currentMaxDamage2++;
			}
			addMinDamage (2);
		}
	}
	
	internal void moreLifeAlways(bool player){
		if (player) {
			m_currentLife1 ++;
			addLife (1);
		}else{
			m_currentLife2 ++;
			addLife (2);
		}
	}

	internal void addMaxDamage(int player){
		for (int i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i]!=null){
				BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
				if(obj.isMob && obj.mobType == player)
				{
					obj.damageMax++;
				}
			}
		}
	}
	
	internal void addMinDamage(int player){
		for (int i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i]!=null){
				BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
				if(obj.isMob && obj.mobType == player)
				{
					if(obj.damageMin+1 < obj.damageMax)
					{
						obj.damageMin+=1;
					}else{
						obj.damageMin+=1;
						obj.damageMax+=1;
					}
				}
			}
		}
	}
	
	internal void addLife(int player){
		for (int i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i]!=null){
				BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
				if(obj.isMob && obj.mobType == player)
				{
					obj.life+=1;
				}
			}
		}
	}

	/// <summary>
	/// Unlike tick damage, this kills at once any unit of the side whose life drops to zero or
	/// below.
	/// </summary>
	internal void removeLife(int player,int count){
		for (int i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i]!=null){
				BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
				if(obj.isMob && obj.mobType == player)
				{
					obj.life-=count;
					if(obj.life <= 0)
					{
						killMob(obj, i);
					}
				}
			}
		}
	}

	internal void createBomb()
	{
		// With a bomb in every slot there is no room for another, so none is made.
		if(System.Array.IndexOf(bombPositions, null) < 0)
			return;
		SoundController.Instance.playBAppear ();
		int rand = Random.Range(0,bombPositions.Length);
		BombScript bs = null;
		// Picks random slots until one has no bomb. The check above guarantees at least one
		// exists.
		while(bs == null){
			if(bombPositions[rand] == null)
			{
				GameObject bomb = (GameObject)Instantiate(bombPrefab);
				bomb.transform.parent = positions [rand].transform;
				bombPositions[rand] = bomb;
				bs = bomb.gameObject.GetComponent<BombScript>();
			}else{
				rand = Random.Range(0,bombPositions.Length);
			}
		}
		// The bomb is given its slot index and this script.
		bs.index = rand;
		bs.battleScr = this;
	}

	/// <summary>
	/// Frees the slot so createBomb can place another bomb there.
	/// </summary>
	internal void removeBomb(int index){
		bombPositions [index] = null;
	}

	private void killMob(BattleObjectScript obj, int i)
	{
		SoundController.Instance.playDie();
		// Stops any tween on the unit and frees its slot immediately. If a move callback still
		// arrives, endMoveMob sees the empty slot and returns.
		iTween.Stop(obj.gameObject);
		obj.m_animator.Play("die"+obj.mobType);
		m_objectsToDestroy.Add(mobPositions[i].gameObject);
		mobPositions[i] = null;
	}

	internal void bombEffect(int index)
	{
		for (int i = 0; i < mobPositions.Length; ++i) {
			if(mobPositions[i]!=null){
				// A blast reaches two slots on each side of the bomb, five slots in all, and skips
				// anything that is not a unit.
				if(i>=index-2 && i<=index+2){
					BattleObjectScript obj = mobPositions[i].GetComponent<BattleObjectScript>();
					int damageCentre = 0,damageNear = 0,damageFar = 0;
					if(obj.isMob && obj.mobType == 2)
					{
						// Side 2 units take twice the damage of side 1 at the centre and near
						// slots, and more at the far ones. For example, a side 2 unit with life 7
						// next to the bomb takes 8 and dies.
						damageCentre = 20; damageNear = 8; damageFar = 3;
					}else if(obj.isMob && obj.mobType == 1)
					{
						damageCentre = 10; damageNear = 4; damageFar = 2;
					}else{
						continue;
					}
					if(i==index){
						// Lethal hits zero the life and kill the unit now, instead of waiting for
						// the next tick.
						if(obj.life <= damageCentre)
						{
							obj.life = 0;
							killMob(obj, i);
						}else{
							obj.life -= damageCentre;
						}
					}else if(i==index-1 || i==index+1 ){
						if(obj.life <= damageNear)
						{
							obj.life = 0;
							killMob(obj, i);
						}else{
							obj.life -= damageNear;
						}
					}else if(i==index-2 || i==index+2){
						if(obj.life <= damageFar)
						{
							obj.life = 0;
							killMob(obj, i);
						}else{
							obj.life -= damageFar;
						}
					}
				} 
			}
		}
	}
}
