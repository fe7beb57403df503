using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameTests : HostTest {

	BoardController board;
	BattleScript battle;
	IACotroller ai;

	// No run of three anywhere; the top row (y -2) first.
	static string[] BASE = { "123456", "561234", "345612", "123456", "561234", "345612", "123456" };

	// The game as the first opponent, with the AI switched off; the battle runs.
	void Begin() {
		StartGame();
		ai = Get<IACotroller>("AI");
		ai.gameObject.SetActive(false);
		board = Get<BoardController>("Board");
		battle = Get<BattleScript>("Battleplace");
	}

	// Sets the jewel ids; rows given replace the bottom rows of BASE.
	void Layout(params string[] rows) {
		for (int r = 0; r < 7; r++)
			for (int i = 0; i < 6; i++)
				board.board[i, 6 - r].changeSprite((r < 7 - rows.Length ? BASE[r] : rows[r - 7 + rows.Length])[i] - '0');
	}

	string Bottom() {
		string s = "";
		for (int i = 0; i < 6; i++)
			s += board.board[i, 0].id;
		return s;
	}

	static object Field(object o, string name) {
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static void SetField(object o, string name, object value) {
		o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	// A unit of that side put on a slot of the lane.
	BattleObjectScript Place(int type, int slot, int life, int damage) {
		GameObject m = (GameObject)Object.Instantiate(type == 1 ? battle.mob1 : battle.mob2);
		m.name = "placed";
		m.transform.parent = ((GameObject[])Field(battle, "positions"))[slot].transform;
		m.transform.localPosition = new Vector3(0, 0, -10);
		((GameObject[])Field(battle, "mobPositions"))[slot] = m;
		BattleObjectScript b = m.GetComponent<BattleObjectScript>();
		b.life = life;
		b.damageMin = b.damageMax = damage;
		return b;
	}

	List<BattleObjectScript> Units(int type) {
		List<BattleObjectScript> units = new List<BattleObjectScript>();
		foreach (GameObject g in Engine.Objects()) {
			BattleObjectScript b = g.GetComponent<BattleObjectScript>();
			if (b != null && b.isMob && b.mobType == type)
				units.Add(b);
		}
		return units;
	}

	[Fact]
	public void ClicksOrADragSwapAdjacentJewelsAndAFarPickDropsBoth() {
		Begin();
		Layout();
		Play("click -3 -8");
		Assert.Equal("jewel1s", board.board[0, 0].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Contains("sound: swap", Play("click -2 -8", "wait 0.6"));
		Assert.Equal("213456", Bottom());
		Play("drag -3 -8 -3 -7", "wait 0.6");
		Assert.Equal(3, board.board[0, 0].id);
		Assert.Equal(2, board.board[0, 1].id);
		Assert.DoesNotContain("sound: swap", Play("click -3 -8", "click 0 -5", "wait 0.6"));
		Assert.Equal("313456", Bottom());
		Assert.Equal("jewel3", board.board[0, 0].GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(board.canClick);
	}

	[Fact]
	public void RunsFadeFlyToTheirCounterFallRefillAndClearInTurn() {
		Begin();
		Layout("341612", "114456");
		Assert.Contains("sound: combo", Play("click -1 -8", "click -1 -7", "wait 0.6"));
		Assert.False(board.canClick);
		Assert.True(board.board[0, 0].GetComponent<SpriteRenderer>().material.color.a < 1);
		Assert.Contains("sound: combo", Play("wait 1.6"));
		Assert.Equal(0.6f, GameObject.Find("hud1").transform.localScale.x, 3);
		Play("wait 4");
		Assert.Equal("361656", Bottom());
		Assert.Null(GameObject.Find("jewel(Clone)"));
		Assert.True(board.canClick);
		foreach (JewelScript j in board.board)
			Assert.InRange(j.id, 1, 6);
	}

	[Fact]
	public void TheMatchScanFindsRowsAndColumnsButNoRunAcrossTheirEnds() {
		Begin();
		Layout("623456", "663334", "345612", "123656", "561634", "245612", "163422");
		board.GetType().GetMethod("checkForMatches", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(board, null);
		Play("wait 0.7");
		string cleared = "";
		for (int j = 6; j >= 0; j--)
			for (int i = 0; i < 6; i++)
				if (board.board[i, j].id == 0)
					cleared += i + "," + j + " ";
		Assert.Equal("2,5 3,5 4,5 3,4 3,3 3,2 3,1 ", cleared);
	}

	[Fact]
	public void AFullCounterResetsAndPowersTheBattle() {
		Begin();
		((int[])Field(board, "m_actualScore"))[0] = 5;
		Layout("341612", "113456");
		string output = Play("click -1 -8", "click -1 -7", "wait 3");
		Assert.Contains("sound: power", output);
		Assert.True(GameObject.Find("hud1").transform.localScale.x < 1);
		Assert.Equal(0, ((int[])Field(board, "m_actualScore"))[0]);
		Assert.NotNull(GameObject.Find("sparks(Clone)"));
		Assert.Equal(4, Field(battle, "m_currentMaxDamage1"));
	}

	[Fact]
	public void AClearOfFiveDropsABomb() {
		Begin();
		Layout("341612", "113114");
		Assert.Contains("sound: bAppear", Play("click -1 -8", "click -1 -7", "wait 0.6"));
		Assert.NotNull(GameObject.Find("bomb(Clone)"));
	}

	[Fact]
	public void AClickedBombExplodesAndALeftOneFadesAway() {
		Begin();
		// No side-2 unit stands on slot 0, side 1's spawn, so the first bomb is kept off it.
		((GameObject[])Field(battle, "bombPositions"))[0] = battle.gameObject;
		Play("key B");
		BombScript bomb = Get<BombScript>("bomb(Clone)");
		BattleObjectScript near = Place(2, bomb.index, 30, 0);
		Vector3 p = bomb.transform.position;
		Assert.Contains("sound: explosion", Play("click " + p.x + " " + p.y));
		Assert.True(bomb.deton.exploded);
		Assert.Equal(10, near.life);
		Play("wait 1.1");
		Assert.False(bomb);
		Assert.Null(((GameObject[])Field(battle, "bombPositions"))[bomb.index]);

		Play("key B", "wait 8.5");
		bomb = Get<BombScript>("bomb(Clone)");
		Assert.Equal("hurry", bomb.m_animator.state);
		Assert.True(bomb.GetComponent<SpriteRenderer>().material.color.a < 1);
		Play("wait 2.5");
		Assert.False(bomb);
	}

	[Fact]
	public void TheBombFallsOffWithDistanceAndHitsTheOpponentHarder() {
		Begin();
		BattleObjectScript[] units = { Place(1, 8, 30, 0), Place(1, 9, 3, 0), Place(2, 10, 30, 0), Place(2, 11, 30, 0), Place(2, 12, 30, 0), Place(2, 13, 30, 0) };
		battle.bombEffect(10);
		int[] lives = { 28, 0, 10, 22, 27, 30 };
		for (int i = 0; i < units.Length; i++)
			Assert.Equal(lives[i], units[i].life);
		Assert.Equal("die1", units[1].m_animator.state);
	}

	[Fact]
	public void UnitsSpawnAdvanceFightAndBringDownTowersAndCastles() {
		Begin();
		BattleObjectScript a = Place(1, 9, 10, 2), b = Place(2, 10, 10, 2);
		battle.tower2.life = 1;
		battle.castle2.life = 1;
		Place(1, 15, 10, 2);
		Place(1, 19, 10, 2);
		Assert.Contains("scene: win", Play("wait 1.3"));
		Assert.Equal(8, a.life);
		Assert.Equal(8, b.life);
		Assert.False(battle.tower2.rend.enabled);
		Assert.False(battle.tower2.count.gameObject.activeSelf);

		Begin();
		battle.castle1.life = 1;
		Place(2, 1, 10, 2);
		Assert.Contains("scene: lose", Play("wait 1.3"));

		Begin();
		Play("wait 2.5");
		Assert.Equal(-10f, GameObject.Find("mob1(Clone)").transform.position.x);
		Assert.Equal(10f, GameObject.Find("mob2(Clone)").transform.position.x);
		Play("wait 2.5");
		Assert.Equal("Position2", GameObject.Find("mob1(Clone)").transform.parent.name);
		Assert.Equal("Position20", GameObject.Find("mob2(Clone)").transform.parent.name);
		Play("wait 2");
		Assert.Equal(2, Units(1).Count);

		// A unit held at its spawn slot keeps it: that side spawns nothing over it.
		Begin();
		Place(1, 0, 50, 0);
		Place(2, 1, 50, 0);
		Play("wait 2.5");
		Assert.Single(Units(1));
		Assert.Equal(2, Units(2).Count);
	}

	[Fact]
	public void AUnitMergesIntoTheAllyAhead() {
		Begin();
		BattleObjectScript rear = Place(1, 5, 4, 0), front = Place(1, 6, 7, 0);
		Place(2, 7, 50, 0);
		Play("wait 2.5");
		Assert.Equal(11, front.life);
		Assert.False(rear.gameObject.activeSelf);
		Assert.Null(((GameObject[])Field(battle, "mobPositions"))[5]);
	}

	[Fact]
	public void RaisingMinDamageRaisesMaxWhenTheyWouldMeet() {
		Begin();
		BattleObjectScript low = Place(1, 5, 10, 1), wide = Place(1, 7, 10, 1), enemy = Place(2, 12, 10, 1);
		low.damageMax = 2;
		wide.damageMax = 3;
		battle.addMinDamage(1);
		Assert.Equal(new int[] { 2, 3, 2, 3, 1, 1 }, new int[] { low.damageMin, low.damageMax, wide.damageMin, wide.damageMax, enemy.damageMin, enemy.damageMax });
		battle.moreMinDamageAlways(true);
		Assert.Equal(2, Field(battle, "m_currentMinDamage1"));
		Assert.Equal(3, Field(battle, "m_currentMaxDamage1"));
		battle.moreMinDamageAlways(true);
		Assert.Equal(3, Field(battle, "m_currentMinDamage1"));
		Assert.Equal(4, Field(battle, "m_currentMaxDamage1"));
	}

	[Fact]
	public void EveryTimeDownLaterSpawnsGetLessLifeAndDamage() {
		Begin();
		SetField(battle, "m_currentLife1", 25);
		SetField(battle, "m_currentMaxDamage1", 9);
		SetField(battle, "m_currentMinDamage1", 4);
		Assert.Contains("current: 25 minus: 2", Play("wait 10"));
		Assert.Equal(23, Field(battle, "m_currentLife1"));
		Assert.Equal(6, Field(battle, "m_currentMaxDamage1"));
		Assert.Equal(0, Field(battle, "m_currentMinDamage1"));
		Assert.Equal(9, Field(battle, "m_currentLife2"));
	}

	[Fact]
	public void TheAIBoostsItsSideAndStrikesWithTheStorm() {
		Begin();
		BattleObjectScript struck = Place(1, 10, 100, 0);
		ai.gameObject.SetActive(true);
		ai.difficulty = 1;
		ai.TIMER = 0.1f;
		Assert.Contains("sound: thunder", Play("wait 6"));
		Assert.True(struck.life <= 75);
		Assert.Equal("storm1", ai.m_animator.state);
		Assert.True((int)Field(battle, "m_currentLife2") > 10 || (int)Field(battle, "m_currentMaxDamage2") > 3);
	}

	[Fact]
	public void KeysClearEitherSideAndDropABomb() {
		Begin();
		Play("wait 2.5");
		Play("key D");
		Assert.NotEmpty(Units(2));
		Assert.All(Units(1), u => Assert.Equal(0, u.life));
		Assert.All(Units(2), u => Assert.True(u.life > 0));
		Play("key F");
		Assert.All(Units(2), u => Assert.Equal(0, u.life));
		Assert.Contains("sound: bAppear", Play("key B"));
		Assert.NotNull(GameObject.Find("bomb(Clone)"));

		// 20 more fill the lane's 21 slots; the last press finds no room and the game goes on.
		string[] presses = new string[21];
		for (int i = 0; i < presses.Length; i++)
			presses[i] = "key B";
#pragma warning disable xUnit1031	// Play is not async; the wait only bounds a press that never returns
		Assert.True(Task.Run(() => Play(presses)).Wait(10000));
#pragma warning restore xUnit1031
		Assert.DoesNotContain(null, (GameObject[])Field(battle, "bombPositions"));
	}
}
