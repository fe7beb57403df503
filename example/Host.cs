// The console host: builds the scene "start" and plays the game from one typed command a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Host {

	public const float STEP = 0.02f;		//seconds a frame
	TextWriter output;

	public static void Main() {
		Host host = new Host(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null && host.Run(line)) {
		}
	}

	public Host(TextWriter output) {
		this.output = output;
		Engine.Out = output;
		Scenes.Register();
		Engine.Start("start");
		Engine.Step(STEP);
	}

	// Runs one command; false once the game has ended.
	public bool Run(string line) {
		string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string c = w.Length > 0 ? w[0] : "";
		KeyCode key;
		if (c == "look" && w.Length == 1) {
			look();
		} else if (c == "move" && w.Length == 3) {
			frame(w, 1, false, false);
		} else if (c == "click" && w.Length == 3) {
			frame(w, 1, true, false);
			frame(w, 1, false, true);
		} else if (c == "drag" && w.Length == 5) {
			frame(w, 1, true, false);
			frame(w, 3, false, true);
		} else if (c == "key" && w.Length == 2 && Enum.TryParse(w[1], true, out key) && key != KeyCode.None) {
			Engine.keyDown = key;
			Engine.Step(STEP);
			Engine.keyUp = key;
			Engine.Step(STEP);
		} else if (c == "wait" && w.Length == 2) {
			for (int i = (int)Math.Round(number(w[1]) / STEP); i > 0 && !Engine.quit; i--)
				Engine.Step(STEP);
		} else if (c == "quit") {
			return false;
		} else {
			output.WriteLine("commands: look, move X Y, click X Y, drag X1 Y1 X2 Y2, key W|L|D|F|B|Space, wait S, quit");
		}
		return !Engine.quit;
	}

	static float number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string text(float f) {
		return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
	}

	void frame(string[] w, int at, bool down, bool up) {
		Engine.mouse = new Vector3(number(w[at]), number(w[at + 1]), 0);
		Engine.mouseDown = down;
		Engine.mouseUp = up;
		Engine.Step(STEP);
	}

	// Each active object that shows a sprite, a text or a detonator that went off.
	void look() {
		foreach (GameObject g in Engine.Objects()) {
			SpriteRenderer r = g.GetComponent<SpriteRenderer>();
			TypogenicText t = g.GetComponent<TypogenicText>();
			Detonator d = g.GetComponent<Detonator>();
			Animator a = g.GetComponent<Animator>();
			string s = "";
			if (r != null && r.enabled && r.sprite != null)
				s += " " + r.sprite.name;
			if (t != null && t.enabled && t.Text != "")
				s += " \"" + t.Text.Replace("\n", " ") + "\"";
			if (d != null && d.exploded)
				s += " exploded";
			if (s == "")
				continue;
			if (a != null && a.state != "")
				s += " anim " + a.state;
			if (r != null && r.material.color.a != 1)
				s += " alpha " + text(r.material.color.a);
			if (g.transform.localScale.x != 1)
				s += " scale " + text(g.transform.localScale.x);
			output.WriteLine(g.name + " " + text(g.transform.position.x) + " " + text(g.transform.position.y) + s);
		}
	}
}
