/*
 * xUnit tests drive the game through the GameTest helpers: they press named buttons, move the
 * mouse, advance time with Scene.Wait, and fire contacts and app events through Scene. Afterwards
 * they check canvases, label text, saved preferences and the log that Said returns. Tests with no
 * setup call act on the menu state that StartShowsTheMenu checks. Said gives only the log text
 * gathered since its last call, so a bare Said () discards earlier output before a check. Saved
 * scores and coins are read through Cipher.DecipherInt, because the stored strings are not the
 * plain numbers.
 */
using System;
using System.Linq;
using PelviNia.AndroidNativeAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each feature, driven as the start drives the game.</summary>
public class FeatureTests : GameTest
{
	[Fact]
	public void StartShowsTheMenu ()
	{
		Assert.True (E.MainMenuCanvas.enabled);
		Assert.Equal ("New game", Label (E.MainMenuCanvas, 0));
		Assert.Equal ("Sound: On", E.SoundToggleBtnText.text);
		Assert.Equal ("High score\n\n<size=48>0</size>", E.MainHighscoreText.text);
		Assert.Equal ("0", Label (E.MainBillingButton, 1));
		// The menu scene shows three cats and four items; a new game raises the cat count to five.
		Assert.Equal (3, Count ("Cat:"));
		Assert.Equal (4, Count ("Item:"));
		Assert.True (E.MusicSource.isPlaying);
		Assert.Contains ("sound Music/mus_menu", Said ());
		// The first entries of the three sound id arrays are expected to be 1, 2 and 3, in that
		// order.
		Assert.Equal (new [] { 1, 2, 3 }, new [] { "sound_click", "sound_pop", "sound_stamp" }.Select (s => ((int[])Field (s)) [0]));
	}

	[Fact]
	public void ToggleSoundSilencesClicks ()
	{
		Press ("ToggleSound");
		Assert.Equal ("Sound: Off", E.SoundToggleBtnText.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("sound", 1));
		// This clears the log, so the check below sees only what the shop button produces.
		Said ();
		Press ("OpenShop");
		Assert.DoesNotContain ("native sound", Said ());
	}

	[Fact]
	public void ToggleMusicPausesIt ()
	{
		Press ("ToggleMusic");
		Assert.Equal ("Music: Off", E.MusicToggleBtnText.text);
		Assert.False (E.MusicSource.isPlaying);
		Assert.Equal (0, PlayerPrefs.GetInt ("music", 1));
	}

	[Fact]
	public void SwitchLanguageRelabels ()
	{
		Press ("SwitchLanguage");
		Assert.Equal ("Новая игра", Label (E.MainMenuCanvas, 0));
		Assert.Equal ("Звук: Вкл", E.SoundToggleBtnText.text);
		Assert.Equal (2, PlayerPrefs.GetInt ("language"));
	}

	[Fact]
	public void NewGameEjectsCatsThenRunsTheTimer ()
	{
		Press ("NewGame");
		Scene.Wait (1f);
		Assert.Equal ("Level 1", E.BackgroundLevelText.text);
		Assert.Equal ("Get ready!", E.AnnounceText.GetComponent<Text> ().text);
		Scene.Wait (5f);
		Assert.Equal (150f, E.GameTimerSlider.maxValue);
		Assert.Equal (150f, E.GameTimerSlider.value);
		// By twelve seconds in, every cat has left the holding container and the timer has begun
		// to fall from its 150-second maximum.
		Scene.Wait (6f);
		Assert.Equal (0, E.TempCatContainer.transform.childCount);
		Assert.Equal (5, Count ("Cat:"));
		Assert.True (E.GameTimerSlider.value < 150f);
	}

	[Fact]
	public void FlickThrowsAGrabbedCat ()
	{
		Level ();
		Rigidbody cat = Placed (1);
		Mouse (640, 180, down: true);
		Assert.Equal (1, Stats.throws);
		Assert.True (E.TapTimeoutImage.fillAmount > 0.9f);
		Vector3 before = cat.velocity;
		Mouse (1040, 180);
		Mouse (1040, 180, up: true);
		// The 400-pixel horizontal flick should change the velocity by exactly this amount.
		// AddForce in Force mode adds force × deltaTime / mass, so a force of 220 × scale^1.25
		// gives it. With scale 1 and mass 1 that is 220 × deltaTime, all of it in x.
		float cap = 220f * Mathf.Pow (cat.transform.localScale.x, 1.25f) * Time.deltaTime / cat.mass;
		Assert.Equal (cap, (cat.velocity - before).x, 3);
		Assert.Equal (0f, (cat.velocity - before).y, 3);

		before = cat.velocity;
		// A drag of zero length and zero time leaves the velocity unchanged but sets the z-freeze
		// constraint.
		Scene.Drag (new Vector3 (640, 180), new Vector3 (640, 180), 0f);
		Assert.Equal (RigidbodyConstraints.FreezePositionZ, cat.constraints);
		Assert.Equal (before, cat.velocity);

		// A drag that lasts 2.5 s throws nothing and empties the tap-timeout image.
		Scene.Drag (new Vector3 (640, 180), new Vector3 (700, 180), 2.5f);
		Assert.Equal (before, cat.velocity);
		Assert.Equal (0f, E.TapTimeoutImage.fillAmount);
	}

	[Fact]
	public void ACatInTheBoxScoresWithTheCombo ()
	{
		Level ();
		Scene.Enter ("Cat:1");
		Assert.Equal ("100", E.ScoreboardPointsText.text);
		Scene.Enter ("Cat:2");
		// The second cat scores 100 × the 2x combo = 200, for a total of 300.
		Assert.Equal ("300", E.ScoreboardPointsText.text);
		Assert.Equal ("2x", Label (E.ComboTimerSlider, 2));
		// 2.1 s after entering the box, the first cat can no longer be found.
		Scene.Wait (2.1f);
		Assert.Null (Cat (1));
	}

	[Fact]
	public void LevelCompleteAddsBonusesAndMoreCats ()
	{
		Level ();
		for (int i = 1; i <= 5; i++) Scene.Enter ("Cat:" + i);
		Scene.Wait (1.5f);
		Assert.True (E.InterLevelCanvas.enabled);
		Transform screen = E.InterLevelCanvas.transform.GetChild (1);
		int bonuses = int.Parse (Label (screen, 4)) + int.Parse (Label (screen, 5));
		Scene.Wait (13f);
		// 1500 fits 100 + 200 + 300 + 400 + 500 with the combo rising by one per cat. The two
		// bonus labels read earlier are added to it.
		Assert.Equal ((1500 + bonuses).ToString (), Label (screen, 1));
		Press ("StartNextLevel");
		Scene.Wait (12f);
		Assert.Equal (6, Count ("Cat:"));
		Assert.Equal ((1500 + bonuses).ToString (), E.ScoreboardPointsText.text);
		// Level 2 holds 6 cats and gets 6 × 28.5 = 171 s, against 150 s for 5 cats at level 1.
		Assert.Equal (6 * 28.5f, E.GameTimerSlider.maxValue);
	}

	[Fact]
	public void TimeOutSavesTheHighScore ()
	{
		GameOver ();
		Assert.True (E.GameOverCanvas.enabled);
		Assert.Equal ("New high score!", Label (E.GameOverCanvas, 0));
		string saved = PlayerPrefs.GetString ("highscore");
		// The high score is saved enciphered, so the stored string is not "100".
		Assert.NotEqual ("100", saved);
		Assert.Equal (100, Cipher.DecipherInt (saved));
		Press ("ReturnFromGameOverToMenu");
		Scene.Wait (2f);
		Assert.Contains (">100<", E.MainHighscoreText.text);
	}

	[Fact]
	public void RetryCostsACoin ()
	{
		GameOver ();
		Press ("SelectedLevelRestart");
		Assert.True (E.CoinPurchaseCanvas.enabled);
		Press ("ClosePurchaseBtnClick");
		// The single coin credited here pays for the retry, which leaves 0 coins (checked below).
		E.CoinPurchasing (1);
		Press ("SelectedLevelRestart");
		Scene.Wait (1f);
		Assert.False (E.GameOverCanvas.enabled);
		Assert.Equal ("0", E.ScoreboardPointsText.text);
		Assert.Equal (5, E.TempCatContainer.transform.childCount);
		Assert.Equal (0, Cipher.DecipherInt (PlayerPrefs.GetString ("coins")));
	}

	[Fact]
	public void GameOverReturnsToTheMenu ()
	{
		GameOver ();
		Press ("ReturnFromGameOverToMenu");
		Scene.Wait (2f);
		Assert.True (E.MainMenuCanvas.enabled);
		Assert.False (E.GameOverCanvas.enabled);
		Assert.Equal (3, Count ("Cat:"));
	}

	[Fact]
	public void PauseStopsTheLevel ()
	{
		// Going to the background before a level starts leaves the pause canvas hidden; the same
		// event during a level opens it (last check).
		Scene.Run ("background");
		Scene.Wait (0.5f);
		Assert.False (E.PauseCanvas.enabled);
		Level ();
		Press ("PauseGame", "pause");
		Scene.Wait (0.5f);
		Assert.True (E.PauseCanvas.enabled);
		float left = E.GameTimerSlider.value;
		Scene.Wait (1f);
		// The timer holds still while the game is paused.
		Assert.Equal (left, E.GameTimerSlider.value);
		Press ("UnpauseGame");
		Scene.Wait (0.5f);
		Assert.False (E.PauseCanvas.enabled);
		Assert.True (E.GameTimerSlider.value < left);
		Scene.Run ("background");
		Scene.Wait (0.5f);
		Assert.True (E.PauseCanvas.enabled);
	}

	[Fact]
	public void QuitDialogAsksFirst ()
	{
		Level ();
		Press ("PauseGame", "pause");
		Press ("ShowQuitDialog");
		Assert.True (E.LeaveGameCanvas.enabled);
		Press ("HideQuitDialog");
		Assert.False (E.LeaveGameCanvas.enabled);
		Assert.False (E.MainMenuCanvas.enabled);
		Press ("ShowQuitDialog");
		Press ("QuitFromMidGame");
		Scene.Wait (2f);
		Assert.True (E.MainMenuCanvas.enabled);
	}

	[Fact]
	public void BoostersCostCoinsAndTakeEffect ()
	{
		Level ();
		Press ("PauseGame", "boosters_pause");
		Scene.Wait (0.5f);
		Scene.Slide ("BoosterActivationCanvas/4/0/4/0", 1f);
		Assert.Equal ("Score multiplier: 95 %", Label (E.BoosterActivationCanvas, 2));
		Press ("AcceptBoosters");
		Assert.True (E.CoinPurchaseCanvas.enabled);
		E.CoinPurchasing (5);
		for (int i = 1; i < 4; i++) Scene.Slide ("BoosterActivationCanvas/4/" + i + "/4/0", 1f);
		Press ("AcceptBoosters");
		Assert.Equal ("1", Label (E.BoosterActivationCanvas, 3));
		Assert.Equal (10.5f, E.CatBox.GetComponent<Rigidbody> ().mass);
		Press ("CloseBoosters");
		Scene.Wait (0.5f);

		GameObject item = GameObject.FindGameObjectsWithTag ("game_field_object").First (o => o.name.StartsWith ("Item:"));
		Said ();
		Scene.Enter (item.name);
		// This uses the == operator of UnityEngine.Object, which treats a destroyed object as
		// null; Assert.Null would compare only the reference.
		Assert.True (item == null);
		Assert.Contains ("particles Box/10", Said ());

		Placed (1);
		Mouse (640, 180, down: true);
		Mouse (700, 180);
		Assert.True (E.LaserPointer.enabled);
		Scene.Wait (3f);
		Assert.True (E.TapTimeoutImage.fillAmount > 0f);
	}

	[Fact]
	public void ShopCreditsCoins ()
	{
		Press ("OpenShop");
		Assert.True (E.CoinPurchaseCanvas.enabled);
		Press ("ClosePurchaseBtnClick");
		Assert.False (E.CoinPurchaseCanvas.enabled);
		E.CoinPurchasing (5);
		Assert.Equal ("5", Label (E.MainBillingButton, 1));
		Assert.Equal (5, Cipher.DecipherInt (PlayerPrefs.GetString ("coins")));
		Assert.Contains ("sound Sounds/UI/ui_purchase", Said ());
	}

	[Fact]
	public void ExitSavesAndQuits ()
	{
		Press ("ToggleMusic");
		Press ("ExitGame");
		Scene.Wait (1f);
		Assert.True (EngineHost.QuitRequested);
		Assert.False (E.MainMenuCanvas.enabled);
		EngineHost.SendToAll ("OnApplicationQuit", null);
		Assert.Contains ("native pool released", Said ());
		// Restart reads the saved preferences again, so the music setting is expected to survive
		// it.
		Restart ();
		Assert.Equal ("Music: Off", E.MusicToggleBtnText.text);
	}

	[Fact]
	public void ImpactsMeowAndKnock ()
	{
		Level ();
		Said ();
		// An impact speed of 3.9 stays silent and 4 meows. For the box, 0.9 is silent, 2 plays at
		// volume 0.5 and 3 plays at volume 1.
		Scene.Hit ("Cat:1", "Cat:2", 3.9f);
		Assert.DoesNotContain ("meow", Said ());
		Scene.Hit ("Cat:1", "Box", 4f);
		Assert.Contains ("Sounds/Cat/meow_mew_", Said ());
		Scene.Hit ("Box", "Cat:1", 0.9f);
		Assert.DoesNotContain ("Sounds/Box", Said ());
		Scene.Hit ("Box", "PB:Left", 2f);
		Assert.Matches ("Sounds/Box/box_[0-6] volume 0.5 ", Said ());
		Scene.Hit ("Box", "Cat:2", 3f);
		Assert.Matches ("Sounds/Box/box_[0-6] volume 1 ", Said ());
	}

	[Fact]
	public void RestartReadsSavedSettings ()
	{
		GameOver ();
		Press ("ReturnFromGameOverToMenu");
		Scene.Wait (2f);
		Press ("ToggleSound");
		Press ("ToggleMusic");
		Press ("SwitchLanguage");
		E.CoinPurchasing (3);
		Restart ();
		Assert.Equal ("Звук: Выкл", E.SoundToggleBtnText.text);
		Assert.Equal ("Музыка: Выкл", E.MusicToggleBtnText.text);
		Assert.False (E.MusicSource.isPlaying);
		Assert.Contains (">100<", E.MainHighscoreText.text);
		Assert.Equal ("3", Label (E.MainBillingButton, 1));
	}

	[Fact]
	public void NativeClicksStopTheLastStream ()
	{
		Said ();
		Press ("OpenShop");
		Assert.Contains ("native sound ui_click.wav stream 1", Said ());
		Press ("ClosePurchaseBtnClick");
		// The second click stops the first click's stream before starting its own as stream 2.
		Assert.Equal ("native stop stream 1\nnative sound ui_click.wav stream 2\n", Said ());
		int loaded = 0;
		// The load callback must receive the same id that load returns.
		int id = AndroidNativeAudio.load ("ui_pop.wav", false, s => loaded = s);
		Assert.Equal (id, loaded);
	}

	[Fact]
	public void NativeMusicPausesInTheBackground ()
	{
		ANAMusic.play (ANAMusic.load ("ui_click.wav", false, null), null);
		ANAMusic.play (ANAMusic.load ("ui_pop.wav", true, null), null);
		Said ();
		Scene.Run ("background");
		// Of the two tracks played, only the one loaded with false is reported as paused and then
		// started again.
		Assert.Equal ("native music ui_click.wav pause\n", Said ());
		Scene.Run ("foreground");
		Assert.Equal ("native music ui_click.wav start\n", Said ());
	}
}
