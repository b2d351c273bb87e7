/*
 * Tests the game's rules by playing fresh scenes through the GameTest helpers and checking UI
 * labels, timer slider bounds, component fields and the calls caught by a recorder. Most tests
 * first start a game with Level, then change its state by entering cats, waiting simulated seconds
 * or setting the level through reflection, and then assert on what the engine shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the features rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Gathers calls to ColorFiller and GameTimeExpired on the engine's object, so a test can count
	/// how often each one arrived.
	/// </summary>
	class Recorder : MonoBehaviour
	{
		public readonly List<string> Got = new List<string> ();
		void ColorFiller (string message) => Got.Add (message);
		void GameTimeExpired () => Got.Add ("expired");
	}

	[Fact]
	public void CipherKeepsItsFormatAndRejectsBadInput ()
	{
		Assert.Equal (1234567, Cipher.DecipherInt (Cipher.CipherInt (1234567)));
		// Apart from the round trip, each of these fixed strings must decipher to 0, not throw.
		Assert.Equal (42, Cipher.DecipherInt ("BA4AAAA2AAA"));
		Assert.Equal (0, Cipher.DecipherInt ("A1234"));
		Assert.Equal (0, Cipher.DecipherInt ("Z1AAAA2AAAA"));
		Assert.Equal (0, Cipher.DecipherInt ("AxAAAA"));
		Assert.Equal (0, Cipher.DecipherInt ("A" + string.Concat (Enumerable.Repeat ("9AAAA", 10))));
	}

	[Fact]
	public void LocalizerIgnoresCaseAndReportsUnknownIds ()
	{
		Localizer l = E.GetComponent<Localizer> ();
		// The second argument picks the language, and an unknown id returns the fixed text "locale
		// error".
		Assert.Equal ("Новая игра", l.GetString ("NewGame", 2));
		Assert.Equal ("locale error", l.GetString ("nosuchid", 1));
	}

	[Theory]
	[InlineData (1, 150f, 5f)]
	[InlineData (20, 72f, 2f)]
	public void LevelTimeAndComboWindowHaveFloors (int level, float time, float comboWindow)
	{
		Level ();
		// The level is set after Level, so the combo window that the next cat entry sets uses it,
		// and StartLevel then works out the game time again. Level 1 gives 150 s and 5 s, and
		// level 20 is held at the floors of 72 s and 2 s.
		SetLevel (level);
		Scene.Enter ("Cat:1");
		Assert.Equal (comboWindow, E.ComboTimerSlider.maxValue);
		E.StartLevel (level);
		Assert.Equal (time, E.GameTimerSlider.maxValue);
	}

	[Theory]
	[InlineData (10, 0f, 333, "UI/levelpass_2")]
	[InlineData (20, 80f, 0, "UI/levelpass_0")]
	public void BonusesPickTheStamp (int throws, float idle, int accuracyBonus, string stamp)
	{
		Level ();
		Throw (throws);
		Scene.Wait (idle);
		// Landing cats 1 to 5 finishes the level, and 1.5 s later the screen between levels is
		// filled in.
		for (int i = 1; i <= 5; i++) Scene.Enter ("Cat:" + i);
		Scene.Wait (1.5f);
		Transform screen = E.InterLevelCanvas.transform.GetChild (1);
		Assert.Equal (accuracyBonus.ToString (), Label (screen, 5));
		// The time bonus is the time left over 150, times 500, floored: 120 s left gives 400.
		Assert.Equal (Mathf.FloorToInt (E.GameTimerSlider.value / 150f * 500f).ToString (), Label (screen, 4));
		Assert.Equal (stamp, E.InterLevelCanvas.transform.GetChild (0).GetComponent<Image> ().sprite.name);
	}

	[Theory]
	[InlineData (0, "<size=18>1/0</size> 0%")]
	[InlineData (2, "<size=18>1/2</size> 50%")]
	public void GameOverShowsAccuracy (int throws, string shown)
	{
		GameOver (throws);
		// The label shows landed cats over throws with a percent: 1/2 gives 50%, and zero throws
		// shows 0%.
		Assert.Equal (shown, Label (E.GameOverCanvas, 4));
	}

	[Fact]
	public void FillReachesItsTargetAndReportsOnce ()
	{
		var r = E.gameObject.AddComponent<Recorder> ();
		E.ColorFill.SetFill (0.5f, 0.2f, "half");
		Scene.Wait (1f);
		Assert.Equal (0.5f, E.ColorFill.GetComponent<Image> ().color.a);
		Assert.Equal (new [] { "half" }, r.Got);
	}

	[Fact]
	public void GameTimerExpiresOnce ()
	{
		Level ();
		var r = E.gameObject.AddComponent<Recorder> ();
		GameTimer timer = E.GameTimerSlider.GetComponent<GameTimer> ();
		timer.SetAtStart (0.1f);
		timer.TimerStart ();
		Scene.Wait (1f);
		// Single with a value checks that exactly one "expired" arrived, even though the timer ran
		// out a whole second earlier.
		Assert.Single (r.Got, "expired");
	}

	[Fact]
	public void ComboResetsWhenItsTimeRunsOut ()
	{
		Level ();
		Scene.Enter ("Cat:1");
		// The 5.1 s wait passes level 1's 5 s combo window, so the rate and the bar's width fall
		// to 0, and the next cat brings the score to just 200.
		Scene.Wait (5.1f);
		Assert.Equal (0, E.ComboTimerSlider.GetComponent<ComboTimer> ().rate);
		Assert.Equal (0f, E.ComboTimerSlider.transform.localScale.x);
		Scene.Enter ("Cat:2");
		Assert.Equal ("200", E.ScoreboardPointsText.text);
	}

	[Fact]
	public void AnnouncementFadesInItsSecondHalf ()
	{
		Text text = E.AnnounceText.GetComponent<Text> ();
		E.AnnounceText.Show ("Meow!", 1f, 2f);
		Scene.Wait (0.5f);
		Assert.Equal (1f, text.color.a);
		Scene.Wait (1f);
		// At 1.5 s the text is halfway through its fade from 1 s to 2 s.
		Assert.InRange (text.color.a, 0.45f, 0.55f);
		Scene.Wait (1f);
		Assert.Equal (0f, text.color.a);

		// A second text while one fades restarts that fade; it runs at the same pace.
		E.AnnounceText.Show ("Meow!", 1f, 2f);
		Scene.Wait (0.5f);
		E.AnnounceText.Show ("2x", 1f, 2f);
		Scene.Wait (1.5f);
		Assert.InRange (text.color.a, 0.45f, 0.55f);
	}

	[Fact]
	public void PauseKeepsTheMotionForTheUnpause ()
	{
		Level ();
		Rigidbody cat = Cat (1).GetComponent<Rigidbody> ();
		cat.velocity = new Vector3 (1f, 2f, 0f);
		Press ("PauseGame", "pause");
		Assert.Equal (new Vector3 (), cat.velocity);
		// The stored velocity survives a second pause press and comes back after UnpauseGame.
		Press ("PauseGame", "pause");
		Press ("UnpauseGame");
		Scene.Wait (0.5f);
		Assert.Equal (new Vector3 (1f, 2f, 0f), cat.velocity);
	}
}
