/*
 * Shows a win or loss message and sound, picked by whether the text reads "lose" at Start, and
 * names the opponent from the menu's difficulty string; Space reloads the start scene.
 */
using UnityEngine;

public class EndController : MonoBehaviour {

	public TypogenicText text;

	// Use this for initialization
	void Start () {
		if (text.Text == "lose") {
			SoundController.Instance.playLose();
			switch (MenuCOntroller.Instance.diffString) {
			case "easy": text.Text = "You lost\nagainst\nMini Ball!"; break;
			case "medium": text.Text = "You lost\nagainst\nBall Breaker!"; break;
			case "hard":  text.Text = "You lost\nagainst\nDon Patch!"; break;
			}

		}
		else {
			SoundController.Instance.playWin();
			switch (MenuCOntroller.Instance.diffString) {
			case "easy": text.Text = "You\ndefeated\nMini Ball!"; break;
			case "medium": text.Text = "You\ndefeated\nBall Breaker!"; break;
			case "hard":  text.Text = "You\ndefeated\nDon Patch!"; break;
			}

			// On a win, stores 1 in PlayerPrefs under the difficulty string; setMainMenu reads
			// flags like this one to decide which enemies to show.
			PlayerPrefs.SetInt (MenuCOntroller.Instance.diffString, 1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			Application.LoadLevel("start");
		}
	}
}
