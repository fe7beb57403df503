/*
 * Drives the menus through the host's text commands, checking printed "sound:" and "scene:" lines
 * and which named objects exist. Every test begins with saved prefs deleted and a fresh host.
 * PlayerPrefs written mid-test outlive Restart, so later steps see the unlock.
 */
using UnityEngine;
using Xunit;

public class MenuTests : HostTest {

	[Fact]
	public void StartShowsTheTitleMenuWithItsMusic() {
		Assert.Contains("sound: music1", Play("look"));
		foreach (string shown in new string[] { "menuOpt1", "menuOpt3", "menuOpt4", "menuOpt5" })
			Assert.NotNull(GameObject.Find(shown));
		foreach (string hidden in new string[] { "ball", "choose", "easy", "medium", "hard" })
			Assert.Null(GameObject.Find(hidden));
	}

	[Fact]
	public void PlayShowsTheMainMenuHalfASecondLaterWithTheUnlockedOpponents() {
		// The main menu is not there yet at 0.3 s; it appears only after the second 0.3 s wait.
		Assert.Contains("sound: click", Play("click 0 2", "wait 0.3"));
		Assert.Null(GameObject.Find("easy"));
		Play("wait 0.3");
		Assert.Null(GameObject.Find("menuOpt1"));
		Assert.NotNull(GameObject.Find("ball"));
		Assert.NotNull(GameObject.Find("easy"));
		Assert.Null(GameObject.Find("medium"));

		// A saved win against easy makes medium appear on the next visit to the main menu.
		PlayerPrefs.SetInt("easy", 1);
		Restart();
		Play("click 0 2", "wait 0.6");
		Assert.NotNull(GameObject.Find("medium"));
		Assert.Null(GameObject.Find("hard"));
	}

	[Fact]
	public void HoverColoursTheOptionAndPlaysItsSoundOncePerEntry() {
		TypogenicText text = Get<TypogenicText>("menuOpt4");
		Color before = text.ColorTopLeft;
		// Split count minus one counts occurrences, so two moves onto the same option give exactly
		// one hover sound.
		Assert.Equal(1, Play("move 0 1", "move 0 1").Split("sound: over").Length - 1);
		Assert.Equal(Get<MenuObject>("menuOpt4").scolor, text.ColorTopRight);
		Play("move 3 -5");
		Assert.Equal(before, text.ColorTopLeft);
		Assert.Contains("sound: over", Play("move 0 1"));
	}

	[Fact]
	public void InstructionsAndCreditsGoBackToTheTitleMenu() {
		Assert.Contains("scene: instructions", Play("click 0 1"));
		Assert.Contains("scene: start", Play("click 0 -2", "wait 0.1"));
		Assert.NotNull(GameObject.Find("menuOpt1"));
		Assert.Contains("scene: credits", Play("click 0 0"));
		Assert.Contains("scene: start", Play("click 0 -2", "wait 0.1"));
		Assert.Null(GameObject.Find("easy"));
	}

	[Fact]
	public void QuitEndsTheHost() {
		// Run returns false once the quit option is clicked.
		Assert.False(host.Run("click 0 -1"));
	}

	[Fact]
	public void ChoosingAnOpponentTravelsItsPathThenLoadsTheGame() {
		Play("click 0 2", "wait 0.6");
		Assert.Contains("sound: select", Play("click -4 1", "wait 0.5"));
		// Half a second after choosing, the ball has moved, so its y is no longer -3.
		Assert.NotEqual(-3f, GameObject.Find("ball").transform.position.y);
		// A second click while travelling plays no second select sound.
		string rest = Play("click -4 1", "wait 1.5");
		Assert.DoesNotContain("sound: select", rest);
		Assert.Contains("sound: music2", rest);
		Assert.Contains("scene: game", rest);
		IACotroller ai = Get<IACotroller>("AI");
		// The option at -4 1 loads the game with difficulty 3 and a timer of 4.
		Assert.Equal(3, ai.difficulty);
		Assert.Equal(4f, ai.TIMER);
	}

	[Fact]
	public void EndScreensNameTheOpponentAndOnlyAWinIsSaved() {
		StartGame();
		Assert.Contains("sound: lose", Play("key L", "wait 0.1"));
		Assert.Equal("You lost\nagainst\nMini Ball!", Get<TypogenicText>("text").Text);
		// A loss saves nothing, so the default 0 comes back.
		Assert.Equal(0, PlayerPrefs.GetInt("easy", 0));
		Assert.Contains("scene: start", Play("key Space", "wait 0.1"));
		Assert.NotNull(GameObject.Find("menuOpt1"));

		StartGame();
		Assert.Contains("sound: win", Play("key W", "wait 0.1"));
		Assert.Equal("You\ndefeated\nMini Ball!", Get<TypogenicText>("text").Text);
		Assert.Equal(1, PlayerPrefs.GetInt("easy", 0));
	}
}
