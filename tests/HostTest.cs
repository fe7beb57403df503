using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host's commands, from a fresh start with no saved win.
public class HostTest {
	StringWriter output = new StringWriter();
	protected Host host;

	public HostTest() {
		File.Delete("playerprefs.txt");
		Restart();
	}

	// A fresh host at the start scene; saved wins stay.
	protected void Restart() {
		host = new Host(output);
	}

	// Runs the commands and gives what was printed since the last call.
	protected string Play(params string[] commands) {
		foreach (string c in commands)
			host.Run(c);
		string s = output.ToString();
		output.GetStringBuilder().Clear();
		return s;
	}

	protected static T Get<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	// From a fresh start, Play, then the first opponent: the game scene is running.
	protected void StartGame() {
		Restart();
		Play("click 0 2", "wait 0.6", "click -4 1", "wait 2");
	}
}
