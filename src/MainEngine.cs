/*
 * Runs one touch-driven round-based game of flinging cats into a box, and also handles the menu,
 * settings, music, coins and boosters. Start builds the shared interf and gdata objects and reads
 * saved settings. From then on, taps start, steer and release a held cat, and each cat that lands
 * in the box adds score and combo. Screen changes go through ColorFill.SetFill with a tag string,
 * and ColorFiller switches on that same tag to show the next screen. Level end, game over, restart
 * and menu return all pass through there, and several steps use coroutines to play timed reveals
 * and counters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class MainEngine : MonoBehaviour {
	private const int base_points_per_cat = 100; // number of points for landing a cat in the box (multiplied by multiplier percentage)
	/// <summary>
	/// Range for the random scale each cat gets in CreateCats; that scale later sets throw power,
	/// force cap, tap-timer size and sound pitch.
	/// </summary>
	private const float min_cat_size = 0.65f;
	private const float max_cat_size = 1.4f;
	/// <summary>
	/// Clip counts used as exclusive upper bounds for Random.Range, so kick sounds are Box/box_0 to
	/// box_6, enter sounds box_enter_0 to 4 and game tracks mus_game_0 to 5.
	/// </summary>
	private const int box_kick_sounds = 7;
	private const int box_enter_sounds = 5;
	private const int music_tracks_count = 6;
	/// <summary>
	/// Lower bound in seconds for the combo window computed in CatEntersTheBox.
	/// </summary>
	private const float min_combo_time = 2f;
	/// <summary>
	/// Seconds a tapped cat may be held frozen before the tap timer runs out; the soft booster
	/// doubles it.
	/// </summary>
	private const float basic_cat_hold_duration = 2f;

	/// <summary>
	/// Indices into interf.boosters. The same order is used for the children of ActiveBoostersPanel
	/// and of child 4 of BoosterActivationCanvas, so all three must stay in step.
	/// </summary>
	private const int boost_box = 0;
	private const int boost_soft = 1;
	private const int boost_pack = 2;
	private const int boost_laser = 3;
	
	// sounds get set on inialization
	// 0 holds sound ID
	// 1 holds latest sound stream ID
	private int[] sound_click;
	private int[] sound_pop;
	private int[] sound_stamp;
	
	[Header("Camera and backgrounds")]
	public Camera MainCamera;
	public GameObject MainObjectContainer;
	public GameObject TempCatContainer;
	
	public GameObject MeowerTemplate;
	public GameObject[] ItemTemplates;
	
	public Canvas CoinPurchaseCanvas;
	public Canvas MainMenuCanvas;
	public Canvas BackgroundCanvas;
	public GameObject Background3DPlane;
	
	public Image MenuBackPanel;
	public Image GameBackPanel;
	
	public Canvas BoosterActivationCanvas;
	
	public Canvas TransitionCanvas;
	public Canvas ControlCanvas;
	public Canvas BordersImageCanvas;
	public Canvas GameOverCanvas;
	public Canvas InterLevelCanvas;
	public Canvas PauseCanvas;
	public Canvas LeaveGameCanvas;
	
	public GameObject PlayFieldBordersContainer;
	
	public Slider GameTimerSlider;
	public Slider ComboTimerSlider;
	public Image ActiveBoostersPanel;
	
	[Header("Loading")]
	public Slider TransitionLoadingSlider;
	
	[Header("Effects")]
	public Image TapTimeoutImage;
	public Image LaserPointer;
	public ColorFill ColorFill;
	
	[Header("Music and sound")]
	public AudioSource MusicSource;
	public AudioSource BonusCounterAudio;
	public CatBox CatBox;
	public Text SoundToggleBtnText;
	public Text MusicToggleBtnText;
	public Text BackgroundLevelText;
	public Text ScoreboardPointsText;
	
	public AlphaFadeText AnnounceText;
	
	public ParticleSystem MainscreenPurchaseParticles;
	public Button MainBillingButton;
	public Button LevelRestartButton;
	public Button PauseButton;
	public Button InGameBoosterButton;
	
	public Text MainHighscoreText;
	
	/// <summary>
	/// Both are created in InitializeInterface, and nearly every method reads them, so nothing here
	/// may run before Start has called it.
	/// </summary>
	private InterfaceData interf;
	private GameData gdata;
	/// <summary>
	/// The cat currently held by a tap, or null when none is held; Update uses it to decide between
	/// starting, steering and releasing.
	/// </summary>
	private GameObject tapped;
	private string music_file;
	private string music_crossfade_file;
	/// <summary>
	/// True while a fade-out/fade-in is running; ToggleMusic refuses to act during it so the fade
	/// loop and a pause cannot fight over MusicSource.
	/// </summary>
	private bool music_is_crossfading;
	/// <summary>
	/// Kept so StartNextLevel can stop the staggered reveal if the player leaves the screen early.
	/// </summary>
	private IEnumerator interlevel_info;
	
	/// <summary>
	/// Fades the current track out at 1.5 volume units per second, swaps in the clip named by
	/// music_crossfade_file, then fades back up to a 0.6 cap. From 0.6 each half takes about 0.4 s.
	/// With music off it only pauses and does not load the new clip.
	/// </summary>
	private IEnumerator ProcessCrossfadeMusic() {
		music_is_crossfading = false;
		if (!interf.music) {
			MusicSource.Pause();
			yield break;
		}
		
		// An empty file name skips the whole swap, leaving the current clip playing.
		if ((music_crossfade_file != string.Empty) & interf.music) {
			music_is_crossfading = true;
			do {
				MusicSource.volume -= (Time.deltaTime * 1.5f);
				yield return null;
			} while (MusicSource.volume > 0);
			// The clip is loaded from the Resources folder under Music/, so the name passed to
			// CrossfadeMusic must match an asset there.
			MusicSource.clip = Resources.Load("Music/" + music_crossfade_file) as AudioClip;
			MusicSource.volume = 0f;
			MusicSource.Play();
			// The volume is raised after the yield so the first frame of the new clip starts at
			// exactly 0; the loop stops once the volume passes 0.6 and clamps it there.
			while (true) {
				yield return null;
				MusicSource.volume += (Time.deltaTime * 1.5f);
				if (MusicSource.volume > 0.6f) {
					MusicSource.volume = 0.6f;
					break;
				}
			}
			music_is_crossfading = false;
		}
	}

	/// <summary>
	/// Stores the target track and starts a new fade coroutine; it does not stop one already
	/// running.
	/// </summary>
	private void CrossfadeMusic(string mus) {
		music_crossfade_file = mus;
		StartCoroutine(ProcessCrossfadeMusic());
	}

	private void ShowSoundStatus() {
		// Update UI sound/music status labels
		if (interf.sound) {
			SoundToggleBtnText.text = GetComponent<Localizer>().GetString("sound", interf.language) + ": " + GetComponent<Localizer>().GetString("on", interf.language);
		} else {
			SoundToggleBtnText.text = GetComponent<Localizer>().GetString("sound", interf.language) + ": " + GetComponent<Localizer>().GetString("off", interf.language);
		}
		if (interf.music) {
			MusicToggleBtnText.text = GetComponent<Localizer>().GetString("music", interf.language) + ": " + GetComponent<Localizer>().GetString("on", interf.language);
		} else { 
			MusicToggleBtnText.text = GetComponent<Localizer>().GetString("music", interf.language) + ": " + GetComponent<Localizer>().GetString("off", interf.language);
		}
	}
	
	/// <summary>
	/// Copies the current sound flag onto every Mewer in the scene; CreateCats calls it after
	/// spawning so new cats match the setting.
	/// </summary>
	private void SwitchMewers() {
		Mewer[] m = FindObjectsOfType<Mewer>();
		foreach (Mewer meow in m) {
			meow.sound = interf.sound;
		}
	}

	/// <summary>
	/// Flips sound, refreshes the labels, saves, then mutes the bonus counter and every Mewer to
	/// match. The click is played before the flip, so it is heard when turning sound off.
	/// </summary>
	public void ToggleSound() {
		UINativeSound("click");
		interf.sound = !interf.sound;
		ShowSoundStatus();
		SaveSettings();
		BonusCounterAudio.mute = !interf.sound;
		SwitchMewers();
	}
	
	/// <summary>
	/// Ignored while a crossfade runs. Otherwise it flips music, saves, and resumes or pauses the
	/// current clip without restarting it.
	/// </summary>
	public void ToggleMusic() {
		if (music_is_crossfading) return;
		UINativeSound("click");
		interf.music = !interf.music;
		ShowSoundStatus();
		SaveSettings();
		BonusCounterAudio.mute = !interf.sound;
		if (interf.music) 
			MusicSource.Play();
			else MusicSource.Pause();
	}
	
	public void OpenShop() {
		UINativeSound("click");
		CoinPurchaseCanvas.enabled = true;
	}
	
	private void PurchaseDone() {
		SaveCoins();
		RefreshCoinLabels();
		PlaySoundFX("UI/ui_purchase", 1f, 1f);
	}
	
	/// <summary>
	/// Plays one of three short UI sounds through the native pool, stopping that sound's previous
	/// stream first so rapid taps do not stack. It needs InitializeSounds to have filled the
	/// arrays, and names other than click, pop or stamp do nothing.
	/// </summary>
	public void UINativeSound(string sound) {
		if (!interf.sound) return;
		if (sound == "click") {
			if (sound_click[1] != -999) AndroidNativeAudio.stop (sound_click[1]);
			sound_click[1] = AndroidNativeAudio.play (sound_click[0], 1, -1, 1, 0, 1);
		}
		if (sound == "pop") {
			if (sound_pop[1] != -999) AndroidNativeAudio.stop (sound_pop[1]);
			sound_pop[1] = AndroidNativeAudio.play (sound_pop[0], 1, -1, 1, 0, 1);
		}
		
		if (sound == "stamp") {
			if (sound_stamp[1] != -999) 
				AndroidNativeAudio.stop (sound_stamp[1]);
			sound_stamp[1] = AndroidNativeAudio.play (sound_stamp[0], 1, -1, 1, 0, 1);
		}
	}
	
	/// <summary>
	/// Adds bought coins, saves and relabels through PurchaseDone, and closes the shop. Particles
	/// (10 per coin, e.g. 120 for 12 coins) show only when the main menu is visible.
	/// </summary>
	public void CoinPurchasing(int quant) {
		interf.coins += quant;
		PurchaseDone();
		if (MainMenuCanvas.enabled) MainscreenPurchaseParticles.Emit(10 * quant);
		CoinPurchaseCanvas.enabled = false;
	}
	
	private void ShowHScore(){
		MainHighscoreText.text = GetComponent<Localizer>().GetString("hs_head", interf.language) + '\n' + '\n' 
		+ "<size=48>" + interf.hscore + "</size>";
	}
	
	/// <summary>
	/// Base values that ReadSettings then overrides from PlayerPrefs: no high score, language 1,
	/// sound and music on.
	/// </summary>
	private void SetDefaultSettings() {
		interf.hscore = 0;
		interf.language = 1;
		interf.sound = true;
		interf.music = true;
		ShowHScore();
		ShowSoundStatus();
	}
	
	/// <summary>
	/// Language codes are 1 and 2, and 3 minus the code swaps them: 1 becomes 2 and 2 becomes 1.
	/// </summary>
	public void SwitchLanguage() {
		UINativeSound("click");
		interf.language = 3 - interf.language;
		LocalizeInterface();
		SaveSettings();
	}
	
	/// <summary>
	/// Writes localized strings into fixed child positions of each canvas, so reordering any canvas
	/// hierarchy in the scene silently puts text on the wrong element or fails the GetChild call.
	/// </summary>
	private void LocalizeInterface() {
		// Localize header text on Main menu
		MainMenuCanvas.transform.GetChild(0).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("newgame", interf.language);
		MainMenuCanvas.transform.GetChild(3).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("exit", interf.language);
		ControlCanvas.transform.GetChild(2).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("pause", interf.language);
		ControlCanvas.transform.GetChild(5).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("boosters", interf.language);

		ControlCanvas.transform.GetChild(6).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("time", interf.language);

		// Localize labels on Game over screen
		GameOverCanvas.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("score", interf.language) + ":";
		GameOverCanvas.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("catslanded", interf.language) + ":";
		GameOverCanvas.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("accuracy", interf.language); 
		GameOverCanvas.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("maxcombo", interf.language);
		GameOverCanvas.transform.GetChild(10).GetComponent<Text>().text = GetComponent<Localizer>().GetString("retryquery", interf.language);
		GameOverCanvas.transform.GetChild(11).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("retrybtn", interf.language);
		GameOverCanvas.transform.GetChild(12).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("endgame", interf.language);
		
		//Localize labels on Booster purchase canvas
		BoosterActivationCanvas.transform.GetChild(0).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("boostermenu", interf.language);
		BoosterActivationCanvas.transform.GetChild(1).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("boosterdescr", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(0).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("heavyframe_header", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(0).GetChild(2).GetComponent<Text>().text = GetComponent<Localizer>().GetString("heavyframe_descr", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(0).GetChild(4).GetChild(1).GetComponentInChildren<Text>().text = GetComponent<Localizer>().GetString("activated", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(1).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("softtouch_header", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = GetComponent<Localizer>().GetString("softtouch_descr", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(1).GetChild(4).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("activated", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(2).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("packall_header", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(2).GetChild(2).GetComponent<Text>().text = GetComponent<Localizer>().GetString("packall_descr", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(2).GetChild(4).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("activated", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(3).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("laser_header", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(3).GetChild(2).GetComponent<Text>().text = GetComponent<Localizer>().GetString("laser_descr", interf.language);
		BoosterActivationCanvas.transform.GetChild(4).GetChild(3).GetChild(4).GetChild(1).GetComponent<Text>().text = GetComponent<Localizer>().GetString("activated", interf.language);
		BoosterActivationCanvas.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("return", interf.language);
		BoosterActivationCanvas.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("accept", interf.language);
		
		//Localize price labels on purchase screen
		CoinPurchaseCanvas.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text 
			= "5 <size=20>" + GetComponent<Localizer>().GetString("coins", interf.language) + "</size>";
		CoinPurchaseCanvas.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text 
			= "12 <size=20>" + GetComponent<Localizer>().GetString("coins", interf.language) + "</size>";
		CoinPurchaseCanvas.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text 
			= "40 <size=20>" + GetComponent<Localizer>().GetString("coins", interf.language) + "</size>";
		CoinPurchaseCanvas.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("return", interf.language);
		
		//Localize labels on interlevel screen
		InterLevelCanvas.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("score", interf.language) + ":";
		InterLevelCanvas.transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("catsonlevel", interf.language);
		InterLevelCanvas.transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("timebns", interf.language);
		InterLevelCanvas.transform.GetChild(1).GetChild(5).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("accbns", interf.language);
		InterLevelCanvas.transform.GetChild(1).GetChild(7).GetChild(2).GetComponent<Text>().text = GetComponent<Localizer>().GetString("purrr", interf.language);
		InterLevelCanvas.transform.GetChild(1).GetChild(8).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("nextlv", interf.language);
		
		//Localize labels on pause screen
		PauseCanvas.transform.GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("paused", interf.language);
		PauseCanvas.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("continue", interf.language);
		PauseCanvas.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("quit", interf.language);
		
		//Localize labels on leave game dialog
		LeaveGameCanvas.transform.GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("quitgame", interf.language);
		LeaveGameCanvas.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("yes", interf.language);
		LeaveGameCanvas.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("no", interf.language);
		
		// Show sound availability settings and Hi-score
		ShowSoundStatus();
		ShowHScore();
	}
	
	/// <summary>
	/// Applies defaults, then overrides them with stored values; absent music and sound keys read
	/// as 1 (on) and an absent language key reads as 1.
	/// </summary>
	private void ReadSettings() {
		SetDefaultSettings();
		if (PlayerPrefs.GetInt("music", 1) == 0)
			interf.music = false;
		if (PlayerPrefs.GetInt("sound", 1) == 0)
			interf.sound = false;
		BonusCounterAudio.mute = !interf.sound;
		ShowSoundStatus();
		interf.language = PlayerPrefs.GetInt("language", 1);
		// High score and coins are stored as strings made by Cipher.CipherInt and turned back into
		// integers with Cipher.DecipherInt.
		interf.hscore = Cipher.DecipherInt(PlayerPrefs.GetString("highscore"));
		interf.coins = Cipher.DecipherInt(PlayerPrefs.GetString("coins"));
		ShowHScore();
		RefreshCoinLabels();
		// Localizing last refreshes every label once interf holds the loaded language, sound flags
		// and high score.
		LocalizeInterface();
	}
	
	private void SaveCoins() {
		PlayerPrefs.SetString("coins", Cipher.CipherInt(interf.coins));
	}
	
	/// <summary>
	/// Writes every persisted value at once, including coins through SaveCoins; booleans are stored
	/// as 1 or 0.
	/// </summary>
	private void SaveSettings() {
		int s = 0;
		int m = 0;
		if (interf.sound) s = 1;
		if (interf.music) m = 1;
		PlayerPrefs.SetInt("music", m);
		PlayerPrefs.SetInt("sound", s);
		PlayerPrefs.SetInt("language", interf.language);
		PlayerPrefs.SetString("highscore", Cipher.CipherInt(interf.hscore));
		SaveCoins();
	}

	/// <summary>
	/// Stops the last stream of each UI sound and frees the native pool made by InitializeSounds.
	/// </summary>
	private void OnApplicationQuit() {
		AndroidNativeAudio.stop(sound_click[1]);
		AndroidNativeAudio.stop(sound_pop[1]);
		AndroidNativeAudio.stop(sound_stamp[1]);
		AndroidNativeAudio.releasePool();
	}
	
	/// <summary>
	/// Saves first, then starts a full fill tagged exit; ColorFiller's exit branch hides the
	/// canvases and quits.
	/// </summary>
	public void ExitGame() {
		UINativeSound("click");
		SaveSettings();
		ColorFill.SetFill(1f, 0.5f, "exit");
	}
	
	/// <summary>
	/// Builds the level-complete screen. It computes a time bonus and an accuracy bonus, each worth
	/// at most cats times points per cat, and rates the level from their sum. It hides the three
	/// result rows and the stamp by setting their y scale to 0, then starts the reveal and counting
	/// coroutines.
	/// </summary>
	private void ShowInterLevelScreen() {
		GameObject stamper = InterLevelCanvas.transform.GetChild(0).gameObject;
		GameObject screen = InterLevelCanvas.transform.GetChild(1).gameObject;
		
		screen.transform.GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("level", interf.language) + " " +
		gdata.level + 
		" " + GetComponent<Localizer>().GetString("completed", interf.language);
		screen.transform.GetChild(1).GetComponent<Text>().text = gdata.stats.score.ToString();
		screen.transform.GetChild(3).GetComponent<Text>().text = CatsPerLevel(gdata.level).ToString();
		
		screen.transform.GetChild(3).localScale = new Vector3(1f, 0f, 1f);
		
		// Time bonus is the timer slider value as a fraction of the level's total time, times the
		// level's full cat points. Level 1 without boosters: 5 cats times 100 is 500, total time
		// is 150, so a slider at 75 gives 0.5 times 500, or 250.
		int tbonus = Mathf.FloorToInt(GameTimerSlider.value / TimePerLevel(gdata.level) * (CatsPerLevel(gdata.level) *  PointsPerCat()));
		
		int timepercent = Mathf.FloorToInt(GameTimerSlider.value / TimePerLevel(gdata.level) * 100);
		
		screen.transform.GetChild(4).GetChild(1).GetComponent<Text>().text = timepercent + "% * " + (CatsPerLevel(gdata.level) * PointsPerCat());
		screen.transform.GetChild(4).GetComponent<Text>().text = tbonus.ToString();

		screen.transform.GetChild(4).localScale = new Vector3(1f, 0f, 1f);
		
		int abonus = 0;
		
		// Throws made this level divided by its cat count. At 4 or more the bonus stays 0; below
		// that, values under 1 count as 1 and are mapped from 1 to 4 onto 0 to 1. For example, 2
		// throws per cat gives 1/3, and a lerp of 500 toward 0 gives 333.
		float throws_per_cat = (float)(gdata.stats.throws - gdata.prelevel_stats.throws) / CatsPerLevel(gdata.level);
		if (throws_per_cat < 4f) {
			float normed_val = throws_per_cat;
			if (normed_val < 1f) normed_val = 1f;
			normed_val = (normed_val - 1f) / 3f;
			abonus = Mathf.FloorToInt(Mathf.Lerp(CatsPerLevel(gdata.level) * PointsPerCat(), 0f, normed_val));
		}
		
		// Throws per cat is cut, not rounded, to two decimals for display: 1.666 shows as 1.66.
		float shown_throws_per_cat = Mathf.FloorToInt(throws_per_cat * 100f) / 100f;
		
		screen.transform.GetChild(5).GetComponent<Text>().text = abonus.ToString();
		screen.transform.GetChild(5).GetChild(1).GetComponent<Text>().text = shown_throws_per_cat + " " + GetComponent<Localizer>().GetString("tpc", interf.language);
		
		screen.transform.GetChild(5).localScale = new Vector3(1f, 0f, 1f);
		
		// Quality is the bonus sum over one full bonus, so it ranges from 0 to 2; the example
		// above gives 583 over 500, about 1.17.
		float quality = (float)(tbonus + abonus) / (CatsPerLevel(gdata.level) * PointsPerCat());
		stamper.transform.SetPositionAndRotation(stamper.transform.position, Quaternion.Euler(0f, 0f, Random.Range(-35f, 35f)));
		
		stamper.transform.localScale = new Vector3(1f, 0f, 1f);
		
		// Rating 0 for quality up to 0.5, 1 for up to 0.75, and 2 above that. It is counted in
		// level_evaluations and chooses the levelpass_0/1/2 stamp sprite.
		int quality_index = 2;
		if (quality <= 0.5f) quality_index = 0;
		else if (quality <= 0.75f) quality_index = 1;
		
		gdata.stats.level_evaluations[quality_index]++;
		
		stamper.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/levelpass_" + quality_index);
		screen.transform.GetChild(7).GetComponent<Slider>().value = 0f;

		// Both coroutines read the score before the bonuses are added on the next line, so the
		// counter rolls up from the old total while gdata already holds the new one.
		StartCoroutine(interlevel_info = ShowInterlevelInfo());
		StartCoroutine(RollBonusPoints(gdata.stats.score, tbonus, abonus, quality, CatsPerLevel(gdata.level)));
		gdata.stats.score += tbonus + abonus;
		InterLevelCanvas.enabled = true;
	}
	
	/// <summary>
	/// Reveals the three rows 0.75 s, 1.25 s and 1.75 s after opening, with a pop each while the
	/// canvas is still shown.
	/// </summary>
	private IEnumerator ShowInterlevelInfo() {
		GameObject screen = InterLevelCanvas.transform.GetChild(1).gameObject;
		yield return new WaitForSeconds(0.75f);
		if (InterLevelCanvas.enabled) UINativeSound("pop");
		screen.transform.GetChild(3).localScale = new Vector3(1f, 1f, 1f);
		yield return new WaitForSeconds(0.5f);
		if (InterLevelCanvas.enabled) UINativeSound("pop");
		screen.transform.GetChild(4).localScale = new Vector3(1f, 1f, 1f);
		yield return new WaitForSeconds(0.5f);
		if (InterLevelCanvas.enabled) UINativeSound("pop");
		screen.transform.GetChild(5).localScale = new Vector3(1f, 1f, 1f);
		yield return null;
	}
	
	/// <summary>
	/// Counts both bonuses down into the score shown, frame by frame, while the slider fills toward
	/// quality. It then drops the stamp, plays its sound and shakes the screen. It ends early if
	/// the canvas is closed so the counter sound does not keep running.
	/// </summary>
	private IEnumerator RollBonusPoints(int score_start, int time_bonus, int acc_bonus, float quality, int cats) {
		GameObject screen = InterLevelCanvas.transform.GetChild(1).gameObject;
		Text tbt = screen.transform.GetChild(4).GetComponent<Text>();
		Text abt = screen.transform.GetChild(5).GetComponent<Text>();
		Text sct = screen.transform.GetChild(1).GetComponent<Text>();
		Slider sld = screen.transform.GetChild(7).GetComponent<Slider>();
		int tb_left = time_bonus;
		int ab_left = acc_bonus;
		int score_all = score_start + time_bonus + acc_bonus;
		int score_cur = score_start;
		
		// The 2.25 s wait starts counting after the staggered reveal, which takes 1.75 s.
		yield return new WaitForSeconds(2.25f);

		BonusCounterAudio.pitch = 1f;
		if (interf.sound) {
			BonusCounterAudio.Play();
		}
		sld.value = 0;
		do {
			if (!InterLevelCanvas.enabled) {
				BonusCounterAudio.Stop();
				yield break;
			}
			// Both bonuses drop by the same amount each frame, and that amount is always at least
			// 1. At 60 fps with 5 cats, the floor of 0.0167 times 50 is 0, so the drop is 1 per
			// frame.
			int decrease = Mathf.FloorToInt(Time.deltaTime * 10 * cats) + 1;
			ab_left -= decrease;
			if (ab_left < 0) ab_left = 0;
			tb_left -= decrease;
			if (tb_left < 0) tb_left = 0;
			// The slider fills up to quality, not to 1, and is capped at 1 because quality can
			// reach 2. If both bonuses are 0 the divisor is 1, so the slider stays at 0.
			float sld_pos = (float)(time_bonus - tb_left + (acc_bonus - ab_left)) / Mathf.Max(1, time_bonus + acc_bonus) * quality;
			if (sld_pos > 1) sld_pos = 1;
			sld.value = sld_pos;
			score_cur = score_start + (time_bonus - tb_left) + (acc_bonus - ab_left);
			sct.text = score_cur.ToString();
			abt.text = ab_left.ToString();
			tbt.text = tb_left.ToString();
			// The fraction still to count runs from 1 at the start to 0 at the end, so the pitch
			// climbs from 1.0 to 1.3. Max(1, ...) prevents division by zero when both bonuses are
			// 0.
			float pt = Mathf.Lerp(1.3f, 1f, (float)(score_all - score_cur) / Mathf.Max(1, score_all - score_start));
			BonusCounterAudio.pitch = pt;
			yield return null;
		} while ((tb_left > 0) | (ab_left > 0)) ;
		
		BonusCounterAudio.Stop();

		yield return new WaitForSeconds(0.5f);
		// The stamp sound waits 0.1 s after Activate and the shake waits another 0.1 s; then the
		// stamp is made visible by restoring its scale.
		InterLevelCanvas.transform.GetChild(0).GetComponent<Stamper>().Activate();
		yield return new WaitForSeconds(0.1f);
		if (InterLevelCanvas.enabled) UINativeSound("stamp");
		yield return new WaitForSeconds(0.1f);
		// Both shake arguments grow with quality: quality 1 gives 0.75 and 25 times the canvas x
		// scale, and quality 0 gives 0.15 and 7 times that scale.
		screen.GetComponent<LeftRightShake>().StartShake(0.6f * quality + 0.15f, (18f * quality + 7f) * InterLevelCanvas.gameObject.transform.localScale.x);
		InterLevelCanvas.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
	}
	
	/// <summary>
	/// Stops the reveal coroutine and closes the canvas; RollBonusPoints sees the closed canvas and
	/// stops itself. Then the next level number gets its background and starts.
	/// </summary>
	public void StartNextLevel() {
		StopCoroutine(interlevel_info);
		UINativeSound("click");
		BonusCounterAudio.Stop();
		InterLevelCanvas.enabled = false;
		gdata.level ++;
		SetBackgroundType(gdata.level);
		StartLevel(gdata.level);
	}
	
	/// <summary>
	/// Starts at 100 and removes 5 for each active booster. In preview mode it also removes 5 for
	/// each inactive booster whose selection slider sits at 1. For example, one active and two
	/// selected gives 85 in preview and 95 otherwise.
	/// </summary>
	private int ScoreMultiplier(bool preview) {
		// preview shows percentage for the preview purposes
		int result = 100;
		for (int i = 0; i < interf.boosters.Length; i++) {
			if (interf.boosters[i]) result -= 5;
			else if (preview) {
				if (BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(0).GetComponent<Slider>().value == 1f) result -= 5;
			}
		}
		return result;
	}
	
	public void RefreshBoosterScoreMultAndButton() {
		BoosterActivationCanvas.transform.GetChild(2).GetComponent<Text>().text = 
			GetComponent<Localizer>().GetString("scoremul", interf.language) + ": " + ScoreMultiplier(true) + " %";

		// The last child of the booster canvas, the accept button, is clickable only when preview
		// and actual multipliers differ, which means at least one new booster is selected.
		BoosterActivationCanvas.transform.GetChild(BoosterActivationCanvas.transform.childCount - 1).GetComponent<Button>().interactable = (ScoreMultiplier(true) != ScoreMultiplier(false));
	}
	
	/// <summary>
	/// Each newly selected booster costs one coin. It buys all of them or none; if the coins fall
	/// short it opens the shop and changes nothing.
	/// </summary>
	public void AcceptBoosters() {
		int to_pay = 0;
		bool[] is_buying = new bool[interf.boosters.Length];
		for (int i = 0; i < interf.boosters.Length; i++) {
			is_buying[i] = false;
			if (!interf.boosters[i]) {
				if (BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(0).GetComponent<Slider>().value == 1f) {
					to_pay ++;
					is_buying[i] = true;
				}
			}
		}
		// With nothing new selected there is nothing to charge, so no save or refresh happens.
		if (to_pay == 0) return;
		if (interf.coins < to_pay) {
			OpenShop();
		} else {//Can purchase
			interf.coins -= to_pay;
			for (int i = 0; i < interf.boosters.Length; i++) {
				if (is_buying[i]) interf.boosters[i] = true;
			}
			PurchaseDone();
			ShowBoostersInfo();
			AffectBoosters();
		}
	}
	
	/// <summary>
	/// For each booster, an active one hides its selection slider and shows the activated label. An
	/// inactive one shows the slider and resets it to 0, so earlier selections do not carry over.
	/// It then refreshes the multiplier text and the accept button.
	/// </summary>
	private void ShowBoostersInfo() {
		// activate appropriate sliders in the canvas that shows boosters
		RefreshCoinLabels();
		for (int i = 0; i < interf.boosters.Length; i++) {
			if (interf.boosters[i]) {// If not affected by purchase, show "active" label
				BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(0).localScale 
					= new Vector3(0f, 0f, 0f);
				BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(1).localScale 
					= new Vector3(1f, 1f, 1f);
			} else {
				BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(0).localScale 
					= new Vector3(1f, 1f, 1f);
				BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(1).localScale 
					= new Vector3(0f, 0f, 0f);
				BoosterActivationCanvas.transform.GetChild(4).GetChild(i).GetChild(4).GetChild(0).GetComponent<Slider>().value = 0f;
			}
		}
		RefreshBoosterScoreMultAndButton();
	}
	
	public void CloseBoosters() {
		UINativeSound("click");
		BoosterActivationCanvas.enabled = false;
		ColorFill.SetFill(0f, 0.25f, "unpause");
	}
	
	/// <summary>
	/// Four slots, all off; ColorFiller's startgame branch calls this, so boosters last only for
	/// one game.
	/// </summary>
	public void ResetBoosters() {
		interf.boosters = new bool[4];
		AffectBoosters();
	}
	
	/// <summary>
	/// Applies the booster flags to the scene: the box frame follows the box booster, the laser
	/// starts hidden, and each in-game booster icon is shown only when its booster is active.
	/// </summary>
	public void AffectBoosters() {
		CatBox.SetFrame(interf.boosters[boost_box]);
		LaserPointer.enabled = false;
		for (int i = 0; i < interf.boosters.Length; i++) {
			ActiveBoostersPanel.transform.GetChild(i).GetComponent<Image>().enabled = interf.boosters[i];
		}
	}

	/// <summary>
	/// Handles the tag strings passed to ColorFill.SetFill in this class, one branch per tag. Tags
	/// it has no branch for, such as init and startlevel, do nothing here.
	/// </summary>
	public void ColorFiller(string param) {
	
		if (param == "exit") {
			MainMenuCanvas.enabled = false;
			ControlCanvas.enabled = false;
			BordersImageCanvas.enabled = false;
			Application.Quit();
			return;
		}
	
		// The main menu's cats and items are not cleared here; StartLevel removes every
		// game_field_object that exists when it runs.
		if (param == "startgame") {
			BoosterActivationCanvas.enabled = false;
			MainMenuCanvas.enabled = false;
			PauseCanvas.enabled = false;
			gdata.level = 1;
			InterLevelCanvas.enabled = false;
			interf.paused = false;
			ResetBoosters();
			SetBackgroundType(gdata.level);
			StartLevel(gdata.level);
			return;
		}
		
		if (param == "pause") {
			PauseCanvas.enabled = true;
			return;
		}
		
		if (param == "boosters_pause") {
			ShowBoostersInfo();
			BoosterActivationCanvas.enabled = true;
			return;
		}
		
		// Resumes everything that PauseGame stopped, including both timers.
		if (param == "unpause") {
			Pausable[] pausables = FindObjectsOfType<Pausable>();
			foreach (Pausable unpausing in pausables) unpausing.Unpause();
			GameTimerSlider.gameObject.GetComponent<GameTimer>().TimerStart();
			ComboTimerSlider.gameObject.GetComponent<ComboTimer>().TimerStart();
			interf.paused = false;
			return;
		}
		
		if (param == "gameover") {
			ShowGameOverScreen();
			return;
		}
		
		// Destroys every tagged field object, hides the in-game dialogs and rebuilds the menu
		// scene through SetBackgroundType(0).
		if (param == "showmenu") {
			BonusCounterAudio.Stop();
			GameObject[] to_erase = GameObject.FindGameObjectsWithTag("game_field_object");
			foreach (GameObject g in to_erase) Destroy(g);
			MainMenuCanvas.enabled = true;
			PauseCanvas.enabled = false;
			LeaveGameCanvas.enabled = false;
			SetBackgroundType(0);
			return;
		}
		
		// The combo is reset before the summary, so no combo carries into the next level.
		if (param == "endlevel") {
			ComboTimerSlider.gameObject.GetComponent<ComboTimer>().ResetRate();
			ShowInterLevelScreen();
			return;
		}
		
		if (param == "restart") {
			LevelRestart();
			return;
		}
	}
	
	public void ReturnFromGameOverToMenu() {
		UINativeSound("click");
		GameOverCanvas.enabled = false;
		ColorFill.SetFill(1f, 0.5f, "showmenu");
		CrossfadeMusic("mus_menu");
	}
	
	/// <summary>
	/// Shows the game-over children in three groups 0.5 s apart: rows 2 to 5, then 6 to 9 plus 13,
	/// then the buttons 10 to 12. A pop plays only while the canvas is still shown.
	/// </summary>
	private IEnumerator ShowGameOverInfo() {
		yield return new WaitForSeconds(0.5f);
		if (GameOverCanvas.enabled) UINativeSound("pop");
		for (int i = 2; i <= 5; i++) {
			GameOverCanvas.transform.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
		}
		yield return new WaitForSeconds(0.5f);
		if (GameOverCanvas.enabled) UINativeSound("pop");
		for (int i = 6; i <= 9; i++) {
			GameOverCanvas.transform.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
		}
		GameOverCanvas.transform.GetChild(13).transform.localScale = new Vector3(1, 1, 1);
		yield return new WaitForSeconds(0.5f);
		if (GameOverCanvas.enabled) UINativeSound("pop");
		for (int i = 10; i <= 12; i++) {
			GameOverCanvas.transform.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Fills in score and stats, saves a new high score at once if one was beaten, and picks
	/// matching music. It then hides every child from index 2 on so ShowGameOverInfo can reveal
	/// them in steps.
	/// </summary>
	private void ShowGameOverScreen() {
		// Wait a little bit and show "GameOver" screen
		GameOverCanvas.transform.GetChild(1).GetComponent<Text>().text = gdata.stats.score.ToString();
		if (gdata.stats.score > interf.hscore) {
			CrossfadeMusic("mus_hs");
			GameOverCanvas.transform.GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("newhs", interf.language);
			interf.hscore = gdata.stats.score;
			SaveSettings();
			ShowHScore();
		} else {
			CrossfadeMusic("mus_over");
			GameOverCanvas.transform.GetChild(0).GetComponent<Text>().text = GetComponent<Localizer>().GetString("gameover", interf.language);
		}
		GameOverCanvas.transform.GetChild(3).GetComponent<Text>().text = gdata.stats.cats_landed.ToString();
		// Accuracy is landed cats over throws, floored: 12 of 20 gives 60%. With no throws it
		// shows 0% instead of dividing by zero.
		GameOverCanvas.transform.GetChild(4).GetComponent<Text>().text = "<size=18>" + gdata.stats.cats_landed + "/" + gdata.stats.throws + "</size> " + (gdata.stats.throws > 0 ? Mathf.FloorToInt((float)(gdata.stats.cats_landed * 100) / gdata.stats.throws) : 0) + "%";
		GameOverCanvas.transform.GetChild(5).GetComponent<Text>().text = "x " + gdata.stats.max_combo;
		for (int i = 0; i < 3; i++) {
			GameOverCanvas.transform.GetChild(7+i).GetChild(0).GetComponent<Text>().text = gdata.stats.level_evaluations[i].ToString();
		}
		
		for (int i = 2; i < GameOverCanvas.transform.childCount; i++) {
			GameOverCanvas.transform.GetChild(i).transform.localScale = new Vector3(0, 0, 0);
		}
		
		StartCoroutine(ShowGameOverInfo());
		GameOverCanvas.enabled = true;
		ControlCanvas.enabled = false;
	}
	
	/// <summary>
	/// Clears both stat records and sets level 1 before the fill; the level and boosters are set
	/// again in ColorFiller's startgame branch.
	/// </summary>
	public void NewGame() {
		UINativeSound("click");
		LeaveGameCanvas.enabled = false;
		InterLevelCanvas.enabled = false;
		ColorFill.SetFill(1f, 0.5f, "startgame");
		gdata.stats = new PlayerStats(0);
		gdata.prelevel_stats = new PlayerStats(0);
		gdata.level = 1;
	}
	
	public void ClosePurchaseBtnClick() {
		UINativeSound("click");
		ClosePurchase();
	}
	
	public void ClosePurchase() {
		CoinPurchaseCanvas.enabled = false;
		RefreshCoinLabels();
	}
	
	/// <summary>
	/// Writes the coin count into all four places it is shown; call it after any change to
	/// interf.coins.
	/// </summary>
	private void RefreshCoinLabels() {
		MainBillingButton.transform.GetChild(1).GetComponent<Text>().text = interf.coins.ToString();
		LevelRestartButton.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "<size=18>x </size>" + interf.coins;
		CoinPurchaseCanvas.transform.GetChild(5).GetComponent<Text>().text = interf.coins.ToString();
		BoosterActivationCanvas.transform.GetChild(3).GetComponent<Text>().text = interf.coins.ToString();
	}

	/// <summary>
	/// Spawns num cats, one per frame, and advances the loading slider after each one. On the last
	/// cat it hides the slider and either fades in the menu or hands the cats to the box and starts
	/// the level music. Each cat is given the previous cat's color index through lastcolor.
	/// </summary>
	private IEnumerator CreateCats(int num, bool is_menu) {
		TransitionLoadingSlider.maxValue = num;
		TransitionLoadingSlider.minValue = 0;
		TransitionLoadingSlider.value = 0f;
		TransitionLoadingSlider.transform.localScale = new Vector3(1f, 1f, 1f);
		int lastcolor = -1;
		for (int i = 0; i < num; i++) {
			float scl = Random.Range(min_cat_size, max_cat_size);
			Vector3 pos3;
			int ccolor;
			if (is_menu) {
				// Menu cats are scattered over the field shrunk by 1.2 on each axis so they start
				// clear of the borders.
				Vector3 pos = new Vector3(Random.Range(-interf.fieldborders.x / 1.2f, interf.fieldborders.x / 1.2f), Random.Range(-interf.fieldborders.y / 1.2f, interf.fieldborders.y / 1.2f), 0);
				CatBox.InstantiateCat(pos, scl, MeowerTemplate, MainObjectContainer, gameObject, "Cat:" + (i+1), gameObject.transform.up, 0f, lastcolor, out ccolor);
			} else {
				// Level cats are parked far off-screen, each 20 units further along z, and kept in
				// TempCatContainer until StartLevelWithEjecting releases them.
				pos3 = new Vector3(-100, -100, -100 + (i * 20));
				CatBox.InstantiateCat(pos3, scl, MeowerTemplate, TempCatContainer, gameObject, "Cat:" + (i+1), gameObject.transform.up, 0f, lastcolor, out ccolor);
			}
			
			lastcolor = ccolor;
			TransitionLoadingSlider.value = i + 1;
			yield return null;
			if (i == (num - 1)) {
				TransitionLoadingSlider.transform.localScale = new Vector3(0f, 0f, 0f);
				
				if (is_menu) {
					ColorFill.SetColor(new Color(1f, 2f / 3f, 37f / 255f, 1f));
					ColorFill.SetFill(0f, 0.5f, "init");
				} else {
					CatBox.StartLevelWithEjecting(gdata.cats_left);
					// Random.Range with integers excludes the upper bound, so the track index is 0
					// to 5.
					CrossfadeMusic("mus_game_" + Random.Range(0, music_tracks_count));
					ColorFill.SetFill(0f, 0.5f, "startlevel");
				}
			}
		}
		SwitchMewers();
	}
	
	/// <summary>
	/// Level 1 has 5 cats, level 2 has 6, and so on.
	/// </summary>
	private int CatsPerLevel(int level) {
		return 4 + level;
	}
	
	/// <summary>
	/// The per-cat time falls by 1.5 s per level from 30 s and never goes below 3 s; it is taken
	/// from gdata.level. Level 1 gives 5 times 30, or 150 s; level 5 gives 9 times 24, or 216 s.
	/// </summary>
	private float TimePerLevel(int level) {
		float time_per_cat = 30f - 1.5f * (gdata.level - 1);
		if (time_per_cat < 3f) time_per_cat = 3f;
		return CatsPerLevel(level) * time_per_cat;
	}
	
	/// <summary>
	/// Saves the stats as prelevel_stats, the point LevelRestart returns to and the base for the
	/// throw count in ShowInterLevelScreen. It then rebuilds the field and sets the timer, and
	/// starts cat creation with the box collider off until StartLevelTimer turns it on.
	/// </summary>
	public void StartLevel(int lvl) {
		gdata.prelevel_stats = gdata.stats;
		gdata.cats_left = CatsPerLevel(lvl);

		// The tagged objects are listed before the new trash is spawned, so only the old field is
		// destroyed further down.
		GameObject[] to_erase = GameObject.FindGameObjectsWithTag("game_field_object");
		CatBox.sound = interf.sound;
		CatBox.RemoveFromPlayfield();
		// Level 1 gets 4 trash items, and each later level gets 2 more.
		int items2make = 2 + lvl * 2;
		for (int i = 0; i < items2make; i++) SpawnTrashItem(0f);
		CatBox.MoveToPlayfield();
		
		AnnounceText.Show(GetComponent<Localizer>().GetString("getready", interf.language), 0.75f, 2.5f);
		foreach (GameObject g in to_erase) Destroy(g);
		GameTimerSlider.gameObject.GetComponent<GameTimer>().SetAtStart(TimePerLevel(lvl));
		UpdateScoreboard();

		StartCoroutine(CreateCats(gdata.cats_left, false));
		
		TapTimeoutImage.fillAmount = 0f;
		CatBox.transform.GetChild(3).GetComponent<BoxCollider>().enabled = false;
		BordersImageCanvas.enabled = true;
		ControlCanvas.enabled = true;
	}
	
	private void InstantiateMenuObjects() {
		GameObject[] to_erase = GameObject.FindGameObjectsWithTag("game_field_object");
		foreach (GameObject g in to_erase) Destroy(g);
		for (int i = 0; i < 4; i++) SpawnTrashItem(2.0f);
		StartCoroutine(CreateCats(3, true));
	}
	
	/// <summary>
	/// Does nothing outside a level (control canvas hidden). Otherwise it pauses every Pausable and
	/// both timers, sets the paused flag and half-fills the screen. The tag picks the overlay
	/// ColorFiller shows next, for example pause or boosters_pause.
	/// </summary>
	public void PauseGame(string colorfill_param) {
		if (!ControlCanvas.enabled) return;
		UINativeSound("click");
		Pausable[] pausables = FindObjectsOfType<Pausable>();
		foreach (Pausable p in pausables) p.Pause();
		interf.paused = true;
		GameTimerSlider.gameObject.GetComponent<GameTimer>().TimerStop();
		ComboTimerSlider.gameObject.GetComponent<ComboTimer>().TimerStop();
		ColorFill.SetFill(0.9f, 0.25f, colorfill_param);
	}
	
	/// <summary>
	/// Hides the dialogs at once; the actual resume happens in ColorFiller's unpause branch.
	/// </summary>
	public void UnpauseGame() {
		UINativeSound("click");
		LeaveGameCanvas.enabled = false;
		PauseCanvas.enabled = false;
		ColorFill.SetFill(0f, 0.25f, "unpause");
	}
	
	private void SetScreenBordersColor(Color clr_h, Color clr_v) {
		BordersImageCanvas.gameObject.transform.GetChild(1).GetComponent<Image>().color = clr_v;
		BordersImageCanvas.gameObject.transform.GetChild(2).GetComponent<Image>().color = clr_v;
		BordersImageCanvas.gameObject.transform.GetChild(3).GetComponent<Image>().color = clr_h;
		BordersImageCanvas.gameObject.transform.GetChild(4).GetComponent<Image>().color = clr_h;

	}
	
	/// <summary>
	/// Type 0 builds the menu scene. Any other value is a level number and gets the game layout
	/// with a 5-unit field and a random base hue.
	/// </summary>
	private void SetBackgroundType(int btype) {
		if (btype == 0) {
			BordersImageCanvas.enabled = false;
			ControlCanvas.enabled = false;
			GameOverCanvas.enabled = false;
			BackgroundLevelText.text = string.Empty;
			MenuBackPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			GameBackPanel.transform.localScale = new Vector3(0f, 0f, 0f);
			SetAspectDependables(MainCamera.orthographicSize);
			CatBox.RemoveFromPlayfield();
			SetBackplaneColor(Color.HSVToRGB(37f/360f, 0.5f, 1f));
			InstantiateMenuObjects();
			RefreshCoinLabels();
			MeshRenderer[] borderquads = PlayFieldBordersContainer.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer m in borderquads) m.enabled = false;
			
		} else {
			SetAspectDependables(5f);
			BordersImageCanvas.enabled = true;
			GameOverCanvas.enabled = false;
			BackgroundLevelText.text = GetComponent<Localizer>().GetString("level", interf.language) + " " + btype;
			MenuBackPanel.transform.localScale = new Vector3(0f, 0f, 0f);
			GameBackPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			// The borders, timer fills and booster icons take hues within 0.1 of the base hue, so
			// each level gets one related color scheme.
			float huebase = Random.Range(0f, 1f);
			Color clr = Color.HSVToRGB(huebase, 0.5f, 1f);
			clr.a = 1f;
			SetBackplaneColor(clr);
			
			float hue1 = huebase + Random.Range(-0.1f, 0.1f);
			float hue2 = huebase + Random.Range(-0.1f, 0.1f);
			
			SetScreenBordersColor(Color.HSVToRGB(hue1, 0.75f, 0.9f), Color.HSVToRGB(hue2, 0.9f, 1f));
			clr = Color.HSVToRGB(huebase, 0.9f, 0.75f);
			clr.a = 0.75f;
			BackgroundLevelText.color = clr;
			
			clr = Color.HSVToRGB(hue1, 0.55f, 1f);
			clr.a = 1f;
			GameTimerSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = clr;
			ComboTimerSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>().color = clr;
			for (int i = 0; i < interf.boosters.Length; i++) {
				ActiveBoostersPanel.transform.GetChild(i).GetComponent<Image>().color = clr;
			}

			clr = Color.HSVToRGB(hue1, 1f, 1f);
			clr.a = 1f;
			GameTimerSlider.transform.parent.GetComponent<Image>().color = clr;
			ComboTimerSlider.transform.parent.GetComponent<Image>().color = clr;
			ScoreboardPointsText.transform.parent.GetComponent<Image>().color = clr;
			PauseButton.GetComponent<Image>().color = clr;
			InGameBoosterButton.GetComponent<Image>().color = clr;
			ActiveBoostersPanel.GetComponent<Image>().color = clr;

			MeshRenderer[] borderquads = PlayFieldBordersContainer.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer m in borderquads) m.enabled = true;
		}
	}

	private void SetBackplaneColor(Color clr) {
		Renderer renderRef = Background3DPlane.GetComponent<Renderer>();
		renderRef.material.color = clr;
	}
	
	public void StartLevelTimer() {
		UpdateScoreboard();
		if (gdata.level > 1) {
			AnnounceText.Show(GetComponent<Localizer>().GetString("meow!", interf.language), 1f, 2.5f);
		} else {
			AnnounceText.Show("<size=32>" + GetComponent<Localizer>().GetString("put_cats", interf.language) + "</size>", 1f, 2.5f);
		}
		GameTimerSlider.gameObject.GetComponent<GameTimer>().TimerStart();
		CatBox.transform.GetChild(3).GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// Places the four invisible border quads just outside a field of half-height viewport_size and
	/// half-width viewport_size times aspect. It stores that size in interf.fieldborders and scales
	/// the background plane to match.
	/// </summary>
	private void SetAspectDependables(float viewport_size) {
		PlayFieldBordersContainer.transform.GetChild(0).SetPositionAndRotation(
			new Vector3(-viewport_size * interf.aspect - 0.5f, 0, 0), Quaternion.identity);
		PlayFieldBordersContainer.transform.GetChild(1).SetPositionAndRotation(
			new Vector3(viewport_size * interf.aspect + 0.5f, 0, 0), Quaternion.identity);
		PlayFieldBordersContainer.transform.GetChild(2).SetPositionAndRotation(
			new Vector3(0, viewport_size + 0.5f, 0), Quaternion.identity);
		PlayFieldBordersContainer.transform.GetChild(3).SetPositionAndRotation(
			new Vector3(0, -(viewport_size + 0.5f), 0), Quaternion.identity);
		BackgroundLevelText.transform.SetPositionAndRotation(
			new Vector3(viewport_size * interf.aspect - 0.8f, -4, 2.95f), Quaternion.identity);
		
		interf.fieldborders = new Vector2(viewport_size * interf.aspect, viewport_size);
		MenuBackPanel.transform.GetChild(0).SetPositionAndRotation(
			new Vector3(viewport_size * interf.aspect - 6f, -viewport_size + 6f, 2.95f), Quaternion.Euler(0f, 180f, 0f));
		GameBackPanel.transform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewport_size * interf.aspect * 2.1f);
		GameBackPanel.transform.GetChild(0).GetComponent<RawImage>().uvRect = new Rect(0, 0, viewport_size * interf.aspect * 0.21f * 1.2f, 1.2f);

		Background3DPlane.transform.localScale = new Vector3(interf.fieldborders.x * 2f, interf.fieldborders.y * 2f, 1f);
		
		float camera_size = MainCamera.orthographicSize;
		float canvas_height = BordersImageCanvas.gameObject.transform.GetComponent<RectTransform>().rect.height;			
		// The bars cover the gap between the field and the camera view. With camera size 6, field
		// 5 and canvas height 1000, the height is 500 minus 500 times 5/6, about 83, sized as 86
		// after adding 3 and flooring. In the menu the sizes are equal, so the bars are only 3 px.
		float border_height = canvas_height / 2f - canvas_height / 2f * (viewport_size / camera_size);
		float border_width = border_height * interf.aspect;
		BordersImageCanvas.gameObject.transform.GetChild(1).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.FloorToInt(border_width + 3f));	
		BordersImageCanvas.gameObject.transform.GetChild(2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.FloorToInt(border_width + 3f));	
		BordersImageCanvas.gameObject.transform.GetChild(3).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.FloorToInt(border_height + 3f));	
		BordersImageCanvas.gameObject.transform.GetChild(4).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.FloorToInt(border_height + 3f));	
	}
	
	private void InitializeInterface() {
		interf = new InterfaceData();
		gdata = new GameData();
		tapped = null;
		InterLevelCanvas.enabled = false;
		GameOverCanvas.enabled = false;
		BordersImageCanvas.enabled = false;
		ControlCanvas.enabled = false;
		PauseCanvas.enabled = false;
		LeaveGameCanvas.enabled = false;
		CoinPurchaseCanvas.enabled = false;
		BoosterActivationCanvas.enabled = false;
		// Aspect is the menu canvas position's x over its y (the doubling cancels out);
		// SetAspectDependables and CreateCats use it for the field width.
		interf.aspect = MainMenuCanvas.gameObject.transform.position.x * 2 / (MainMenuCanvas.gameObject.transform.position.y * 2);
		SetBackgroundType(0);
		// Puts the purchase particles at the world position of the billing button's first child.
		Vector3 scrbtn = MainCamera.ScreenToWorldPoint(MainBillingButton.transform.GetChild(0).position);
		MainscreenPurchaseParticles.gameObject.transform.SetPositionAndRotation(new Vector3(scrbtn.x, scrbtn.y, 0), Quaternion.identity);
	}
	
	/// <summary>
	/// Makes a temporary object with its own AudioSource for each sound, loads Sounds/ plus the
	/// given name, and destroys the object after the clip's length. It does nothing when sound is
	/// off.
	/// </summary>
	private void PlaySoundFX(string sound, float vol, float pitch) {
		if (!interf.sound) return;
		GameObject fxholder = new GameObject("audiofx");
		AudioSource so = fxholder.AddComponent<AudioSource>();
		so.clip = Resources.Load("Sounds/" + sound) as AudioClip;
		so.volume = vol;
		so.pitch = pitch;
		so.priority = 128;
		so.Play();
		fxholder.transform.SetPositionAndRotation(new Vector3(0f, 0f, 0f), Quaternion.identity);
		fxholder.transform.SetParent(MainObjectContainer.transform);
		Destroy(fxholder, so.clip.length);
	}
	
	/// <summary>
	/// Accepts kick, open or collide:magnitude. A collide impact at magnitude 3 or above plays at
	/// full volume.
	/// </summary>
	public void EmitBoxSound(string param) {
		string[] p = param.Split(new char[] { ':' });
		if (param == "kick") {
			PlaySoundFX("Box/box_" + Random.Range(0, box_kick_sounds), 1f, Random.Range(0.8f, 1.2f));
			return;
		}
		if (param == "open") {
			PlaySoundFX("Box/box_open", 1f, Random.Range(0.8f, 1.2f));
			return;
		}
		if (p[0] == "collide") {
			float mag = float.Parse(p[1]);
			float volume = 1f;
			// Below magnitude 3 the volume is (mag - 1) / 2, so magnitude 2 plays at 0.5.
			if (mag < 3f) volume = (mag - 1f) / 2f;
			PlaySoundFX("Box/box_" + Random.Range(0, box_kick_sounds), volume, Random.Range(0.8f, 1.2f));
			return;
		}
	}
	
	private void UpdateScoreboard() {
		ScoreboardPointsText.text = gdata.stats.score.ToString();
	}
	
	private void SetGameOver() {
		CatBox.transform.GetChild(3).GetComponent<BoxCollider>().enabled = false;
		ColorFill.SetFill(0.9f, 0.6f, "gameover");
	}
	
	private void SetLevelEnd() {
		CrossfadeMusic("mus_interlevel");
		ColorFill.SetFill(1f, 0.5f, "endlevel");
	}

	/// <summary>
	/// Only with the pack booster do trash items vanish on entering the box, giving particles of 35
	/// per unit of mass (for example, mass 2 gives 70) and the open sound.
	/// </summary>
	public void ItemEntersTheBox(GameObject itm) {
		if (!interf.boosters[boost_pack]) return;
		CatBox.transform.GetChild(10).GetComponent<ParticleSystem>().Emit(Mathf.FloorToInt(itm.GetComponent<Rigidbody>().mass * 35f));
		Destroy(itm);
		EmitBoxSound("open");
	}
	
	/// <summary>
	/// Base points scaled by the active-booster multiplier and floored: two boosters give 90.
	/// </summary>
	private int PointsPerCat() {
		return Mathf.FloorToInt(base_points_per_cat * (ScoreMultiplier(false) / 100f));
	}
	
	/// <summary>
	/// Refreshes the combo window, scores the cat times the combo rate, and removes the cat from
	/// play. On the last cat it stops both timers and ends the level after 0.5 s.
	/// </summary>
	public void CatEntersTheBox(GameObject cat) {
		// The window is a sixth of the per-cat time, at least 2 s: level 1 gives 150 / 5 / 6, or 5
		// s.
		float combo_time = TimePerLevel(gdata.level) / CatsPerLevel(gdata.level) / 6f;
		if (combo_time < min_combo_time) combo_time = min_combo_time;
		
		ComboTimerSlider.gameObject.GetComponent<ComboTimer>().Refresh(combo_time);
		int combo_rate = ComboTimerSlider.gameObject.GetComponent<ComboTimer>().rate;
		if (gdata.stats.max_combo < combo_rate) gdata.stats.max_combo = combo_rate;
		gdata.cats_left--;
		gdata.stats.cats_landed ++;
		// At 100 points per cat and combo rate 3, this cat adds 300.
		gdata.stats.score += Mathf.FloorToInt(PointsPerCat() * combo_rate);
		if (combo_rate > 1) AnnounceText.Show(combo_rate + "<size=42>x " + GetComponent<Localizer>().GetString("combo", interf.language) + "!</size>", 1f, 1.2f);
		UpdateScoreboard();
		
		// Larger cats sound lower: at scale 1.4 the pitch is about 0.71, varied by plus or minus
		// 10%.
		PlaySoundFX("Box/box_enter_" + Random.Range(0, box_enter_sounds), 1f, (1f / (Random.Range(0.9f, 1.1f) * cat.transform.localScale.x)));
		string landsound = "UI/cat_land";
		// SetLevelEnd is called by name through Invoke, so renaming it breaks the level end.
		if (gdata.cats_left <= 0) {
			ComboTimerSlider.gameObject.GetComponent<ComboTimer>().ResetRate();
			GameTimerSlider.gameObject.GetComponent<GameTimer>().TimerStop();
			landsound = "UI/level_end";
			Invoke("SetLevelEnd", 0.5f);
		}
		PlaySoundFX(landsound, 1f, Mathf.Sqrt(1f / cat.transform.localScale.x));
		
		// Colliders and renderer go off at once so the cat cannot be hit or seen; the object
		// itself is destroyed after 2 s.
		SphereCollider[] sc = cat.GetComponents<SphereCollider>();
		foreach (SphereCollider s in sc) {
			s.enabled = false;
		}
		cat.GetComponent<MeshRenderer>().enabled = false;
		if (interf.sound) {
			cat.GetComponent<Mewer>().ShortMeow();
		}
		Destroy(cat, 2f);
		CatBox.transform.GetChild(8).GetComponent<ParticleSystem>().Emit(20 + 20 * combo_rate);
	}
	
	public void GameTimeExpired() {
		PlaySoundFX("UI/gameover", 1f, 1f);
		UpdateScoreboard();
		SetGameOver();
	}
	
	/// <summary>
	/// Lets go of a held cat without a throw: z stays frozen, and the velocity saved in TapStart is
	/// restored so it continues its old motion.
	/// </summary>
	public void TapReset() {
		LaserPointer.enabled = false;
		if (tapped != null) {
			tapped.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
			tapped.GetComponent<Rigidbody>().ResetInertiaTensor();
			tapped.GetComponent<Rigidbody>().velocity = interf.saved_velocity;
			tapped.GetComponent<Mewer>().Mew();
			tapped = null;
		}
	}
	
	/// <summary>
	/// A restart costs one coin, which is saved at once; with no coins the shop opens instead.
	/// </summary>
	public void SelectedLevelRestart() {
		UINativeSound("click");
		if (interf.coins <= 0) {
			OpenShop();
		} else {
			interf.coins--;
			SaveCoins();
			RefreshCoinLabels();
			ColorFill.SetFill(1f, 0.5f, "restart");
		}
	}
	
	/// <summary>
	/// Stats go back to the snapshot taken in StartLevel, so score and throws from the failed
	/// attempt are lost.
	/// </summary>
	private void LevelRestart() {
		GameOverCanvas.enabled = false;
		gdata.stats = gdata.prelevel_stats;
		SetBackgroundType(gdata.level);
		StartLevel(gdata.level);
	}
	
	public void ShowQuitDialog() {
		UINativeSound("click");
		LeaveGameCanvas.enabled = true;
	}
	
	public void HideQuitDialog() {
		UINativeSound("click");
		LeaveGameCanvas.enabled = false;
	}
	
	/// <summary>
	/// Stops the box's coroutines, such as cat ejection, before fading back to the menu.
	/// </summary>
	public void QuitFromMidGame() {
		UINativeSound("click");
		CatBox.StopAllCoroutines();
		PauseCanvas.enabled = false;
		LeaveGameCanvas.enabled = false;
		ColorFill.SetFill(1f, 0.5f, "showmenu");
		CrossfadeMusic("mus_menu");
	}
	
	private void TapStart(Vector2 touch_pos) {
		// Check all possible blocking state (game over, pause and booster dialogs)
		if (GameOverCanvas.enabled | PauseCanvas.enabled | BoosterActivationCanvas.enabled) return;
		if (ControlCanvas.enabled & GameTimerSlider.GetComponent<GameTimer>().paused) return;
		
		GameObject go = Raycast(new Vector3(touch_pos.x, touch_pos.y, 0f));
		// Only objects whose name contains Cat:, the names CreateCats gives, can be grabbed; any
		// other hit clears tapped.
		if ((go != null) && (go.name.Contains("Cat:"))) {
			tapped = go;
			// A throw is counted when the cat is grabbed, even if it is later released without
			// force; this count drives accuracy and the accuracy bonus.
			gdata.stats.throws ++;
			if (tapped != null) {
				interf.tapstart = touch_pos;
				
				float hold_duration = basic_cat_hold_duration;
				// The soft touch booster doubles the hold time.
				if (interf.boosters[boost_soft]) hold_duration *= 2;
				
				Vector3 catscreenpos = MainCamera.WorldToScreenPoint(tapped.transform.position);
				// The tap timer ring is placed at the cat's screen position and sized by its
				// scale; the timer's hold duration is set to 2 s, or 4 s with the soft booster.
				TapTimeoutImage.gameObject.GetComponent<TapResetTimer>().SetUp(new Vector3(catscreenpos.x, catscreenpos.y, 0), tapped.transform.localScale.x, hold_duration);
				if (interf.sound) {
					tapped.GetComponent<Mewer>().Mew();
				}
				// The velocity is saved for TapReset, then all position axes are frozen so the cat
				// hangs in place while held.
				interf.saved_velocity = tapped.GetComponent<Rigidbody>().velocity;
				tapped.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
			}
		} else {
			tapped = null;
		}
	}

	/// <summary>
	/// Shows the laser aim line only with the laser booster, a held cat and a drag of more than 15
	/// pixels from the tap point; otherwise it hides the line.
	/// </summary>
	private void TapProceed(Vector2 touch_pos) {
		if (((new Vector2(touch_pos.x - interf.tapstart.x, touch_pos.y - interf.tapstart.y)).magnitude <= 15f) | !interf.boosters[boost_laser] | (tapped == null)) {
			LaserPointer.enabled = false;
			return;
		}
		Vector2 origdir = new Vector2(5000f, 0f);
		Vector2 realdir = touch_pos - interf.tapstart;
		// The angle is measured from the +x axis; the length of origdir has no effect.
		float ang = Vector2.SignedAngle(origdir, realdir);
		LaserPointer.transform.SetPositionAndRotation(TapTimeoutImage.transform.position, Quaternion.Euler(0, 0, ang));
		LaserPointer.enabled = true;
	}
	
	/// <summary>
	/// Throws the held cat along the drag vector from tap point to release point, in pixels.
	/// </summary>
	private void TapRelease(Vector2 touch_pos) {
		Vector2 fdir = new Vector2(touch_pos.x - interf.tapstart.x, touch_pos.y - interf.tapstart.y);
		TapTimeoutImage.gameObject.GetComponent<TapResetTimer>().Release();
		LaserPointer.enabled = false;
		// A release at the exact tap point applies no force; the cat is let go as when its hold
		// time runs out.
		if ((fdir.x != 0 | fdir.y != 0) & (tapped != null)) {// Apply this force to the tapped object
			tapped.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
			Vector3 imp = new Vector3();
			// Force per pixel and its cap both grow with cat scale raised to 1.25. At scale 1 the
			// factor is 2.2 and the cap 220, and the pixel drag is divided by the canvas scale.
			float power = 2.2f * Mathf.Pow(tapped.transform.localScale.x, 1.25f);
			float impmax = 220f * Mathf.Pow(tapped.transform.localScale.x, 1.25f);
			float scrup = MainMenuCanvas.gameObject.transform.localScale.y; // in units per pixel
			imp.x = fdir.x * power / scrup;
			imp.y = fdir.y * power / scrup;
			imp.z = 0;
			
			// An impulse over the cap is scaled back to the cap along the same direction; z is
			// kept at 0.
			if (imp.magnitude > impmax) {
				imp.Scale(new Vector3(impmax / imp.magnitude, impmax / imp.magnitude, 0));
			}
			// A random spin up to half the impulse size on each axis.
			float maxtorq = imp.magnitude / 2f;
			tapped.GetComponent<Rigidbody>().ResetInertiaTensor();
			tapped.GetComponent<Rigidbody>().AddForce(imp);
			
			tapped.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-maxtorq, maxtorq), Random.Range(-maxtorq, maxtorq), Random.Range(-maxtorq, maxtorq)));
			
			if (interf.sound) {
				// The meow depends on the share of the cap used: 0.75 or more gives a basic meow,
				// 0.5 to 0.75 a short one, 0.25 to 0.5 a mew, and below 0.25 no sound.
				float mag = imp.magnitude / impmax;
				if (mag >= 0.75f) {
					tapped.GetComponent<Mewer>().BasicMeow();
				}
				if ((mag < 0.75f) & (mag >= 0.5f)) {
					tapped.GetComponent<Mewer>().ShortMeow();
				}
				if ((mag < 0.5f) & (mag >= 0.25f)) {
					tapped.GetComponent<Mewer>().Mew();
				}
			}
		} else if (tapped != null) {
			TapReset();
		}
		tapped = null;
	}
	
	/// <summary>
	/// Sends each touch to start, steer or release by phase; stationary and cancelled touches are
	/// ignored.
	/// </summary>
	private void ProcessControls() {
		Touch[] touches = Input.touches;
		foreach (Touch ev in touches) {
			switch (ev.phase) {
				case TouchPhase.Began: 
					TapStart(ev.position);
					break;
				case TouchPhase.Moved: 
					TapProceed(ev.position);
					break;
				case TouchPhase.Ended: 
					TapRelease(ev.position);
					break;
			}
		}
	}

	/// <summary>
	/// Returns the object owning the first collider under the screen point, or null if nothing is
	/// hit.
	/// </summary>
	private GameObject Raycast(Vector3 pos) {
		GameObject result = null;
		Ray r = MainCamera.ScreenPointToRay(pos);
		RaycastHit rh = new RaycastHit();
		if (Physics.Raycast(r, out rh)) {
			result = rh.transform.gameObject;
		}
		return result;
	}
	
	/// <summary>
	/// When the app goes to the background it pauses through PauseGame, which does nothing outside
	/// a level.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if (pause) {
			PauseGame("pause");
		}
	}
	
	private void InitializeMusic() {
		if (interf.music)
			MusicSource.Play();
			
		music_is_crossfading = false;
	}
	
	/// <summary>
	/// Loads the three UI sounds into a native pool of 3. -999 marks that no stream has been played
	/// yet, so UINativeSound skips stopping one.
	/// </summary>
	private void InitializeSounds() {
		AndroidNativeAudio.makePool(3);
		sound_click = new int[2];
		sound_pop = new int[2];
		sound_stamp = new int[2];
		sound_click[0] = AndroidNativeAudio.load("ui_click.wav", false, null);
		sound_pop[0] = AndroidNativeAudio.load("ui_pop.wav", false, null);
		sound_stamp[0] = AndroidNativeAudio.load("ui_stamp.wav", false, null);
		sound_click[1] = -999;
		sound_pop[1] = -999;
		sound_stamp[1] = -999;
	}
	
	/// <summary>
	/// Order matters: the localizer must be ready before any GetString. InitializeInterface creates
	/// interf and gdata for all later steps. Boosters must exist before settings and labels are
	/// applied. The UI sound arrays stay null until the last step.
	/// </summary>
	void Start () {
		GetComponent<Localizer>().Init();
		InitializeInterface();
		ResetBoosters();
		ReadSettings();
		InitializeMusic();
		InitializeSounds();
	}
	
	/// <summary>
	/// Mouse input starts a tap only when nothing is held and releases only a held cat; touches are
	/// handled in ProcessControls as well.
	/// </summary>
	void Update () {
		if (Input.GetMouseButtonDown(0) & (tapped == null)) 
			TapStart(Input.mousePosition);
		if (tapped != null)
			TapProceed(Input.mousePosition);
		if (Input.GetMouseButtonUp(0) & (tapped != null)) 
			TapRelease(Input.mousePosition);
		ProcessControls();

		// Jumps back to the start 0.175 s before the clip ends, so the current track loops.
		if (MusicSource.time >= MusicSource.clip.length - 0.175f) {
			MusicSource.time = 0.0f;
		}
	}
}
