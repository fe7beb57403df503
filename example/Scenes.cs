// The scenes the engine would load from its scene files, built in code with the values the
// inspector would give. Sprites and sounds are blank named placeholders.
using UnityEngine;

public static class Scenes {

	public static void Register() {
		Engine.scenes["start"] = Start;
		Engine.scenes["game"] = Game;
		Engine.scenes["win"] = () => End("win");
		Engine.scenes["lose"] = () => End("lose");
		Engine.scenes["instructions"] = () => Page("Match three or more jewels to power your side.\nClick a bomb to blow it up.");
		Engine.scenes["credits"] = () => Page("Made by the team.");
	}

	static GameObject Obj(string name, float x, float y, GameObject parent = null) {
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static Sprite Sp(string name) { return new Sprite { name = name }; }

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static SpriteRenderer Show(GameObject g, string sprite) {
		SpriteRenderer r = g.AddComponent<SpriteRenderer>();
		r.sprite = Sp(sprite);
		return r;
	}

	static TypogenicText Text(GameObject g, string text) {
		TypogenicText t = g.AddComponent<TypogenicText>();
		t.Text = text;
		return t;
	}

	static GameObject Option(string name, string text, float x, float y) {
		GameObject g = Obj(name, x, y);
		g.AddComponent<Collider2D>();
		MenuObject m = g.AddComponent<MenuObject>();
		m.text = Text(g, text);
		m.scolor = new Color(1, 0.8f, 0, 1);
		return g;
	}

	static void Sound() {
		GameObject g = Obj("SoundController", 0, 0);
		g.AddComponent<AudioSource>();
		SoundController s = g.AddComponent<SoundController>();
		s.click = Clip("click"); s.over = Clip("over"); s.select = Clip("select");
		s.hurt = Clip("hurt"); s.die = Clip("die"); s.explosion = Clip("explosion");
		s.explosions = new AudioClip[] { Clip("explosion1"), Clip("explosion2"), Clip("explosion3") };
		s.bAppear = Clip("bAppear"); s.thunder = Clip("thunder"); s.power = Clip("power");
		s.win = Clip("win"); s.lose = Clip("lose"); s.music1 = Clip("music1"); s.music2 = Clip("music2");
	}

	static void Start() {
		Sound();
		Obj("Main Camera", 0, 0).AddComponent<Camera>();
		string[] names = { "easy", "medium", "hard" };
		string[] shown = { "Mini Ball", "Ball Breaker", "Don Patch" };
		GameObject ball = Obj("ball", 0, -3);
		Show(ball, "ball");
		GameObject[] enemies = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			enemies[i] = Option(names[i], shown[i], 4 * i - 4, 1);
			iTweenPath p = Obj(names[i] + "Path", 0, 0).AddComponent<iTweenPath>();
			p.pathName = names[i];
			p.nodes.Add(new Vector3(0, -3, 0));
			p.nodes.Add(new Vector3(2 * i - 2, -1, 0));
			p.nodes.Add(new Vector3(4 * i - 4, 0, 0));
		}
		GameObject choose = Obj("choose", 0, 3);
		Text(choose, "Choose your opponent");
		MenuCOntroller menu = Obj("MenuController", 0, 0).AddComponent<MenuCOntroller>();
		menu.firstMenuObjs = new GameObject[] { Option("menuOpt1", "Play", 0, 2), Option("menuOpt3", "Quit", 0, -1), Option("menuOpt4", "Instructions", 0, 1), Option("menuOpt5", "Credits", 0, 0) };
		menu.mainMenuObjs = new GameObject[] { ball, choose };
		menu.enemyObjs = enemies;
		Obj("InitMain", 0, 0).AddComponent<InitMain>();
	}

	static BattleObjectScript Unit(GameObject g, string sprite, int life) {
		BattleObjectScript b = g.AddComponent<BattleObjectScript>();
		b.rend = Show(g, sprite);
		b.life = life;
		b.count = Text(Obj(g.name + "Life", 0, -1, g), "");
		return b;
	}

	static GameObject Mob(int type) {
		GameObject g = Engine.Prefab(Obj("mob" + type, 0, 0));
		BattleObjectScript b = Unit(g, "mob" + type, 0);
		b.isMob = true;
		b.mobType = type;
		b.m_animator = g.AddComponent<Animator>();
		return g;
	}

	static void Game() {
		Sound();
		Obj("Main Camera", 0, 0).AddComponent<Camera>();
		GameObject place = Obj("Battleplace", 0, 3);
		BattleScript battle = place.AddComponent<BattleScript>();
		battle.POSITIONS_LENGTH = 21;
		for (int i = 0; i < 21; i++)
			Obj("Position" + (i + 1), i - 10, 0, place);
		battle.castle1 = Unit(Obj("castle1", -10, 1.5f), "castle1", 30);
		battle.tower1 = Unit(Obj("tower1", -6, 1.5f), "tower1", 20);
		battle.tower2 = Unit(Obj("tower2", 6, 1.5f), "tower2", 20);
		battle.castle2 = Unit(Obj("castle2", 10, 1.5f), "castle2", 30);
		battle.positionTower1 = 4;
		battle.positionTower2 = 16;
		battle.TIME_CALCULATE = 1.2f;
		battle.TIMES_MOB = 3;
		battle.TIME_DOWN = 10;
		battle.MIN_LIFE = 10;
		battle.MIN_DAMAGE = 1;
		battle.MAX_DAMAGE = 3;
		battle.mob1 = Mob(1);
		battle.mob2 = Mob(2);

		GameObject bomb = Engine.Prefab(Obj("bomb", 0, 1));
		BombScript bs = bomb.AddComponent<BombScript>();
		bs.particle = bomb.AddComponent<ParticleEmitter>();
		bs.deton = bomb.AddComponent<Detonator>();
		bs.m_animator = bomb.AddComponent<Animator>();
		Show(bomb, "bomb");
		bomb.AddComponent<Collider2D>();
		bs.destroyTime = 1;
		bs.HIDE_TIME = 8;
		bs.HIDE_FACTOR = 0.5f;
		battle.bombPrefab = bomb;

		GameObject jewel = Engine.Prefab(Obj("jewel", 0, 0));
		JewelScript js = jewel.AddComponent<JewelScript>();
		Show(jewel, "jewel0");
		jewel.AddComponent<Collider2D>();
		js.jewel0 = Sp("jewel0");
		js.jewel1 = Sp("jewel1"); js.jewel2 = Sp("jewel2"); js.jewel3 = Sp("jewel3");
		js.jewel4 = Sp("jewel4"); js.jewel5 = Sp("jewel5"); js.jewel6 = Sp("jewel6");
		js.jewel1s = Sp("jewel1s"); js.jewel2s = Sp("jewel2s"); js.jewel3s = Sp("jewel3s");
		js.jewel4s = Sp("jewel4s"); js.jewel5s = Sp("jewel5s"); js.jewel6s = Sp("jewel6s");

		GameObject board = Obj("Board", -4, -8);
		board.AddComponent<AudioSource>();
		BoardController bc = board.AddComponent<BoardController>();
		bc.jewel = jewel;
		bc.swapaudio = Clip("swap");
		bc.comboaudio = Clip("combo");
		bc.cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		bc.sparks = Engine.Prefab(Obj("sparks", 0, 0));
		Show(bc.sparks, "sparks");
		bc.hudObjects = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			bc.hudObjects[i] = Obj("hud" + (i + 1), 5, i - 8);
			Show(bc.hudObjects[i], "jewel" + (i + 1));
		}

		GameObject storm = Obj("storm", 0, 6);
		Show(storm, "storm");
		IACotroller ai = Obj("AI", 0, 0).AddComponent<IACotroller>();
		ai.m_battle = battle;
		ai.m_animator = storm.AddComponent<Animator>();
		ai.difficulty = 4;
		ai.TIMER = 5;
	}

	static void End(string text) {
		Obj("EndController", 0, 0).AddComponent<EndController>().text = Text(Obj("text", 0, 0), text);
	}

	static void Page(string text) {
		Text(Obj("text", 0, 1), text);
		Option("menuOpt6", "Back", 0, -2);
	}
}
