// Drives the game as host/ builds it: each test is a new run of the program with its own saved
// settings, played through the host's commands.
using System;
using System.IO;
using System.Linq;
using admob;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so each test gets its own settings file and captured
/// output; parallel runs are turned off because Console and the engine's statics are shared.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// 2.5 s is past the splash: the first test shows scene 0 still loaded at 1.6 s and the menu
	/// loaded by 1.8 s.
	/// </summary>
	const string Menu = "wait 2.5";
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	public GameTests()
	{
		// PlayerPrefs reads this variable each time it opens its file, so every load and save in
		// this test uses the temporary file.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		// The stubs' ad switches are statics that outlive a test, so each test starts from an ad
		// that fills and is watched to the end.
		Advertisement.noFill = false;
		Advertisement.viewerLeaves = ShowResult.Finished;
		InterstitialAd.noFill = null;
		Admob.instance = null;
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	// Starts the program with these saved settings and runs the commands; returns what they print.
	string Start(string saved, params string[] commands)
	{
		// The saved settings use the file format, one key=value a line, and Host.Start reads them
		// back when it loads.
		File.WriteAllText(prefs, saved);
		Host.Start();
		return Do(commands);
	}

	string Do(params string[] commands)
	{
		// Only what these commands print is returned, measured from the output length before they
		// run.
		var from = output.GetStringBuilder().Length;
		foreach (var c in commands)
			Host.Do(c);
		return output.ToString().Substring(from);
	}

	/// <summary>
	/// Opens the menu, presses 1 and waits 11.2 s through the ad and loading bar, ending in level
	/// "01", which is scene 2.
	/// </summary>
	string ToLevel(string saved = "") => Start(saved, Menu, "key Alpha1", "wait 11.2");
	/// <summary>
	/// Only scripts on objects active in the hierarchy are found, so a hidden or destroyed script
	/// gives null.
	/// </summary>
	static T Script<T>() where T : Object => Object.FindObjectOfType<T>();
	static int Pref(string key) => PlayerPrefs.GetInt(key);

	[Fact]
	public void SplashFadesInLoadsTheMenuAndFadesOutOverIt()
	{
		Start("", "wait 1.6");
		var cam = Camera.main;
		Assert.Equal(0, Application.loadedLevel);
		Do("wait 0.2");
		Assert.Equal("Main", Application.loadedLevelName);
		// The camera and the splash script survive the menu's load, but the camera's AudioListener
		// and GUILayer are already gone.
		Assert.True(cam != null && Script<SplashScreen>() != null);
		Assert.True(cam.GetComponent<AudioListener>() == null && cam.GetComponent<GUILayer>() == null);
		// The fade-out then ends without loading another scene, and the splash objects are
		// destroyed.
		Assert.DoesNotContain("Loaded scene", Do("wait 2.5"));
		Assert.True(cam == null && Script<SplashScreen>() == null);
	}

	[Fact]
	public void SplashInFadeThenLoadModeLoadsTheMenuWhenTheFadeOutEnds()
	{
		// In this mode the menu loads only after the fade-out ends, between 3.7 s and 3.9 s.
		Start("", "set SplashScreen.splashType FadeOutThenLoadNextLevel", "wait 3.7");
		Assert.Equal(0, Application.loadedLevel);
		Do("wait 0.2");
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Null(Script<SplashScreen>());
	}

	[Fact]
	public void FirstLaunchWipesProgressAndSetsDefaults()
	{
		// The static is preset to 0 so the assertion shows the game itself setting it to never
		// sleep.
		Screen.sleepTimeout = 0;
		// Without Once, the saved UnlockedLevels of 4 is wiped to 0 and both switches default to
		// on.
		Start("UnlockedLevels=4\n", Menu);
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "Once", "isMusic", "isSound", "UnlockedLevels" }.Select(Pref));
		var menu = Script<MainMenuController>();
		Assert.True(menu.Soundon.activeSelf && menu.musicOn.activeSelf && !menu.Soundoff.activeSelf && !menu.musicOff.activeSelf);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}

	[Fact]
	public void LaterLaunchKeepsProgressAndShowsTheSavedSwitches()
	{
		Start("Once=1\nUnlockedLevels=4\nisSound=0\nisMusic=0\n", Menu);
		Assert.Equal(4, Pref("UnlockedLevels"));
		var menu = Script<MainMenuController>();
		Assert.True(!menu.Soundon.activeSelf && !menu.musicOn.activeSelf && menu.Soundoff.activeSelf && menu.musicOff.activeSelf);
		Assert.False(menu.audSound.GetComponent<AudioSource>().enabled || menu.audMusic.GetComponent<AudioSource>().enabled);
	}

	[Fact]
	public void SoundAndMusicSwitchesFlipSettingIconsAndSources()
	{
		Start("", Menu, "click Options", "click Sound");
		var menu = Script<MainMenuController>();
		var sound = menu.audSound.GetComponent<AudioSource>();
		var music = menu.audMusic.GetComponent<AudioSource>();
		Assert.True(Pref("isSound") == 0 && !sound.enabled && !menu.Soundon.activeSelf && menu.Soundoff.activeSelf);
		Do("click Music");
		Assert.True(Pref("isMusic") == 0 && !music.enabled && !menu.musicOn.activeSelf && menu.musicOff.activeSelf);
		Do("click Sound", "click Music");
		Assert.True(Pref("isSound") == 1 && sound.enabled && menu.Soundon.activeSelf && !menu.Soundoff.activeSelf);
		Assert.True(Pref("isMusic") == 1 && music.enabled && menu.musicOn.activeSelf && !menu.musicOff.activeSelf);
		// A change made directly to the setting takes effect within 0.1 s, without a click.
		PlayerPrefs.SetInt("isMusic", 0);
		Do("wait 0.1");
		Assert.False(music.enabled);
	}

	[Fact]
	public void PlayFillsTheLevelsBarAndOpensLevelSelectionEveryTime()
	{
		Start("", Menu, "click Play", "wait 0.6");
		var menu = Script<MainMenuController>();
		// After 0.6 s the bar is partly filled, and the selection panel opens within another 0.5
		// s.
		Assert.InRange(menu.loadingImage.fillAmount, 0.5f, 0.9f);
		Assert.Equal("Downloading new levels", menu.loadingText.text);
		Assert.False(menu.levelSelectionPanel.activeSelf);
		Do("wait 0.5");
		Assert.True(menu.levelSelectionPanel.activeSelf && !menu.levelsLoadingPanel.activeSelf);
		Do("key Escape", "click Play", "wait 1.1");
		Assert.True(menu.levelSelectionPanel.activeSelf && !menu.levelsLoadingPanel.activeSelf);
	}

	[Fact]
	public void LevelSelectionOpensLevelOneAndTheUnlockedLevels()
	{
		// Key A opens level selection; UnlockedLevels 3 unlocks levelButtons 0 to 2, that is
		// Level02 to Level04, so Level05 at index 3 stays locked.
		Start("Once=1\nUnlockedLevels=3\n", Menu, "key A");
		var check = Script<CheckLevels>();
		Assert.True(Engine.objects.Single(g => g.name == "Level01").GetComponent<Button>().interactable);
		Assert.All(check.levelButtons.Take(3), b => Assert.True(b.GetComponent<Button>().interactable));
		Assert.All(check.lockImage.Take(3), l => Assert.False(l.activeSelf));
		Assert.All(check.levelButtons.Skip(3), b => Assert.False(b.GetComponent<Button>().interactable));
		Assert.All(check.lockImage.Skip(3), l => Assert.True(l.activeSelf));
		Assert.Contains("Level05 is not interactable", Do("click Level05"));
	}

	[Fact]
	public void LevelButtonShowsAnAdThenTheLoadingBarThenTheLevel()
	{
		Start("", Menu, "key A");
		Assert.Contains("Unity Ads: video ad shown", Do("click Level01", "wait 0.9"));
		var menu = Script<MainMenuController>();
		Assert.False(menu.loadingPanel.activeSelf);
		Do("wait 0.2");
		// The loading panel appears between 0.9 s and 1.1 s after the click, and its text steps on
		// every 2 s or so; scene 1 is still loaded at "Almost done", and scene 2 within 3 s more.
		Assert.True(menu.loadingPanel.activeSelf);
		Do("wait 3.5");
		Assert.Equal("Downloading Level & Environment", menu.loadingText1.text);
		Do("wait 2");
		Assert.Equal("Downloading Weapons & Props", menu.loadingText1.text);
		Do("wait 2");
		Assert.Equal("Almost done", menu.loadingText1.text);
		Assert.Equal(1, Application.loadedLevel);
		Do("wait 3");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal("01", Application.loadedLevelName);
	}

	[Fact]
	public void KeyTwoStartsLevelTwo()
	{
		Start("", Menu, "key Alpha2", "wait 11.2");
		Assert.Equal("02", Application.loadedLevelName);
	}

	[Fact]
	public void MenuNavigationStepsBackAndQuits()
	{
		Start("", Menu);
		var menu = Script<MainMenuController>();
		Assert.Contains("Unity Ads", Do("click Options"));
		// Escape steps back from options to the HUD, and from the HUD opens the quit panel.
		Do("key Escape");
		Assert.True(menu.hudpanel.activeSelf && !menu.OptionsPanel.activeSelf);
		Do("key A");
		Assert.True(menu.levelSelectionPanel.activeSelf && !menu.hudpanel.activeSelf);
		Do("click Back");
		Assert.True(menu.hudpanel.activeSelf && !menu.levelSelectionPanel.activeSelf);
		Do("key Escape");
		Assert.True(menu.quitPanel.activeSelf && !menu.hudpanel.activeSelf);
		Do("click No");
		Assert.True(menu.hudpanel.activeSelf && !menu.quitPanel.activeSelf);
		// Delete removes the Once key.
		Do("key Delete");
		Assert.False(PlayerPrefs.HasKey("Once"));
		Assert.Contains("Unity Ads", Do("click Quit"));
		Assert.True(menu.quitPanel.activeSelf);
		Do("click Yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ShareMoreGamesAndInHouseAdsOpenTheirLinks()
	{
		var printed = Start("", Menu, "click Share", "click MoreGames", "click InHouseAd1", "click InHouseAd2");
		var menu = Script<MainMenuController>();
		var links = Script<InHouseAds>().gameLinks;
		Assert.Contains("Share: " + menu.gameName + " " + menu.gameLink, printed);
		Assert.Contains("Open URL: " + menu.Gjlink, printed);
		Assert.Contains("Open URL: " + links[0], printed);
		Assert.Contains("Open URL: " + links[1], printed);
	}

	[Fact]
	public void LevelStartWithSoundOffMutesEverySourceAndResetsTheCounters()
	{
		// The statics are set before the start to show that loading a level resets them.
		GameController.ToKillEnemy = 4;
		GameController.isplayerDead = true;
		ToLevel("Once=1\nisSound=0\nisMusic=0\n");
		var game = Script<GameController>();
		Assert.False(game.BGMusic.GetComponent<AudioSource>().enabled || game.audSound.GetComponent<AudioSource>().enabled);
		Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.mute));
		Assert.True(Script<RadarSystem>().Show);
		Assert.Equal(1, Time.timeScale);
		Assert.True(GameController.ToKillEnemy == 0 && !GameController.isplayerDead);
		Assert.False(game.failedPanel.activeSelf);
	}

	[Fact]
	public void LevelStartWithSoundOnPlaysMusicUnmuted()
	{
		// Preset to true to show that the level start clears it.
		AudioListener.pause = true;
		ToLevel();
		Assert.False(AudioListener.pause);
		Assert.True(Script<GameController>().BGMusic.GetComponent<AudioSource>().enabled);
		Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.False(a.mute));
	}

	[Fact]
	public void KillingEveryEnemyCompletesTheLevelAndUnlocksTheNext()
	{
		ToLevel();
		// Five kills match the totalEnemy of 5 set when the level is built; the panel is still
		// hidden after 1.9 s and is shown by 2.1 s.
		Do("set GameController.ToKillEnemy 5", "wait 1.9");
		var game = Script<GameController>();
		Assert.False(Script<RadarSystem>().Show || game.completePanel.activeSelf);
		var printed = Do("wait 0.2");
		Assert.True(game.completePanel.activeSelf && AudioListener.pause);
		// Completing level "01" saves UnlockedLevels as 1.
		Assert.Equal(1, Pref("UnlockedLevels"));
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Unity Ads", printed);
		PlayerPrefs.SetInt("UnlockedLevels", 3);
		// Completing the level again when UnlockedLevels is already 3 does not lower it.
		Do("click Restart", "set GameController.ToKillEnemy 5", "wait 2.1");
		Assert.Equal(3, Pref("UnlockedLevels"));
	}

	[Fact]
	public void DeathShowsTheFailedPanelWithReviveWhileAnAdIsReady()
	{
		ToLevel();
		var printed = Do("set GameController.isplayerDead true", "wait 1.1");
		var game = Script<GameController>();
		var revive = game.failedPanel.GetComponent<checkFail>().btn;
		Assert.True(game.failedPanel.activeSelf && revive.gameObject.activeSelf && revive.interactable);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Unity Ads", printed);
		// With no ad to fill, the Revive button is hidden within 0.1 s, although time is stopped.
		Advertisement.noFill = true;
		Do("wait 0.1");
		Assert.False(revive.gameObject.activeSelf);
	}

	[Fact]
	public void WatchedRewardedVideoRevivesThePlayerWhoCanStillWin()
	{
		ToLevel();
		// Sets up a dead player to revive; by default the rewarded ad is watched to the end, which
		// earns the revive.
		Do("set GameController.ToKillEnemy 3", "set FPSPlayer.hitPoints 0", "set SmoothMouseLook.enabled false",
			"set Activebutton.isshow false", "set GameController.isplayerDead true", "wait 1.1", "click Revive");
		var weapon = Script<PlayerWeapons>().weaponOrder[1].GetComponent<WeaponBehavior>();
		var input = Script<InputControl>();
		var game = Script<GameController>();
		Assert.True(Script<FPSPlayer>().hitPoints == 100 && Script<SmoothMouseLook>().enabled);
		Assert.True(weapon.haveWeapon && weapon.bulletsLeft == 15 && input.selectNextPress && input.selectWeap1Press);
		Assert.True(!game.failedPanel.activeSelf && Script<Activebutton>().isshow && Time.timeScale == 1);
		// Two more kills bring the count from 3 to 5, so the revived player can still complete the
		// level.
		GameController.ToKillEnemy += 2;
		Do("wait 2.1");
		Assert.True(game.completePanel.activeSelf);
	}

	[Fact]
	public void SkippedRewardedVideoDoesNotRevive()
	{
		ToLevel();
		// A skipped ad earns no revive, so the failed panel stays and time stays stopped.
		Advertisement.viewerLeaves = ShowResult.Skipped;
		Do("set FPSPlayer.hitPoints 0", "set GameController.isplayerDead true", "wait 1.1", "click Revive");
		Assert.True(Script<GameController>().failedPanel.activeSelf && Time.timeScale == 0);
		Assert.Equal(0, Script<FPSPlayer>().hitPoints);
	}

	[Fact]
	public void PauseStopsTimeAndResumeUndoesIt()
	{
		ToLevel();
		var game = Script<GameController>();
		Assert.Contains("Unity Ads", Do("click Pause"));
		Assert.True(game.pausePanel.activeSelf && !Script<RadarSystem>().Show && Time.timeScale == 0);
		Do("click Resume");
		Assert.True(!game.pausePanel.activeSelf && Script<RadarSystem>().Show && Time.timeScale == 1);
	}

	[Fact]
	public void LevelButtonsRestartGoOnOrReturnToTheMenu()
	{
		ToLevel();
		// Each pass completes the current level and clicks one button: Next goes from "01" to
		// "02", Restart stays on "02", and Menu returns to Main.
		foreach (var (button, level) in new[] { ("Next", "02"), ("Restart", "02"), ("Menu", "Main") })
		{
			// The click source is looked up on each pass, because every scene load destroys the
			// previous one.
			var click = Script<GameController>().audSound.GetComponent<AudioSource>();
			Do("set GameController.ToKillEnemy 5", "wait 2.1", "click " + button);
			Assert.True(click.isPlaying && Time.timeScale == 1);
			Assert.Equal(level, Application.loadedLevelName);
		}
		Assert.False(AudioListener.pause);
		Do("key Alpha1", "wait 11.2", "click Pause", "click Home");
		Assert.True(Application.loadedLevelName == "Main" && Time.timeScale == 1);
	}

	[Fact]
	public void InterstitialsComeFromUnityThenAudienceNetworkThenAdMob()
	{
		// Opening the menu places the banner, initializes Unity Ads and loads the ads.
		Assert.Contains("AdMob: Banner defaultBanner placed at BOTTOM_CENTER", Start("", Menu));
		Assert.True(Advertisement.isInitialized && Script<ads_code>().isLoaded);
		const string show = "call ads_code.ShowUnityFacebookAdmob";
		Assert.Contains("Unity Ads: video ad shown", Do(show));
		// Once Unity Ads has no fill, Audience Network serves the next interstitial.
		Advertisement.noFill = true;
		Assert.Contains("Audience Network: interstitial", Do(show));
		// The load error only applies to the next load, so one more Audience Network ad shows, the
		// call after it shows nothing, and the one after that falls to AdMob, which then has an
		// interstitial loaded again.
		InterstitialAd.noFill = "no fill";
		Assert.Contains("Audience Network: interstitial", Do(show));
		Assert.DoesNotContain("shown", Do(show));
		Assert.Contains("AdMob: interstitial shown", Do(show));
		Assert.True(Admob.Instance().isInterstitialReady());
	}

	[Fact]
	public void TheOtherAdCallsKeepTheirOrders()
	{
		Start("", Menu);
		Assert.Contains("Unity Ads: video", Do("call ads_code.AdMob_Unity"));
		Assert.DoesNotContain("shown", Do("call ads_code.show_abmob_init"));
		Assert.Contains("AdMob: interstitial shown", Do("call ads_code.AdMob_Unity"));
		Assert.Contains("Unity Ads: video", Do("call ads_code.ShowUnityAdmob"));
		Assert.Contains("Unity Ads: video", Do("call ads_code.show_unity_ads"));
		Advertisement.viewerLeaves = ShowResult.Skipped;
		// A rewarded call names the rewardedVideo placement; once Unity Ads has no fill, it prints
		// "add not avails" instead.
		Assert.Contains("Unity Ads: rewardedVideo", Do("call ads_code.Rewarded_AdMob_Unity"));
		Advertisement.noFill = true;
		Assert.Contains("AdMob: interstitial shown", Do("call ads_code.ShowUnityAdmob"));
		Assert.Contains("add not avails", Do("call ads_code.Rewarded_AdMob_Unity"));
		Assert.DoesNotContain("shown", Do("call ads_code.show_unity_ads"));
		Assert.Contains("placed at TOP_CENTER", Do("call ads_code.show_abmob_banner_top"));
		Assert.Contains("defaultBanner removed", Do("call ads_code.hide_abmob_banner"));
	}

	[Fact]
	public void NoAdsOnceAdsAreRemoved()
	{
		// AddsRemoved set to 1 stops every network, including the banner and the ad that Options
		// otherwise shows.
		var printed = Start("AddsRemoved=1\n", Menu, "click Options", "call ads_code.show_unity_rewarded", "call ads_code.show_abmob_banner_top");
		Assert.DoesNotContain("Unity Ads", printed);
		Assert.DoesNotContain("AdMob:", printed);
		Assert.DoesNotContain("Audience Network", printed);
	}

	[Fact]
	public void PulsingButtonsStayBetweenMinAndMaxAndResetWhenHidden()
	{
		Start("", Menu);
		var pop = Script<PopUp>();
		var yoo = Script<yooeffect1>();
		// Each "wait 0.02" rounds to one frame, so the 240 samples cover 4 s of game time; the
		// bounds allow a 1% overshoot past min and max.
		var scales = Enumerable.Range(0, 240).Select(_ =>
		{
			Do("wait 0.02");
			return (pop.transform.localScale.x, yoo.transform.localScale.x);
		}).ToList();
		Assert.InRange(scales.Max(s => s.Item1), pop.max, pop.max * 1.01f);
		Assert.InRange(scales.Min(s => s.Item1), pop.min * 0.99f, pop.min);
		Assert.InRange(scales.Max(s => s.Item2), yoo.max, yoo.max * 1.01f);
		Assert.InRange(scales.Min(s => s.Item2), yoo.min * 0.99f, yoo.min);
		// Hiding the HUD resets both pulsing buttons to scale 1.
		Do("click Options");
		Assert.True(pop.transform.localScale.x == 1 && yoo.transform.localScale.x == 1);
	}

	[Fact]
	public void SettingsAndProgressOutliveARestart()
	{
		ToLevel();
		// Quit and Yes save the settings, and the second Host.Start reads them back as a fresh run
		// would.
		Do("set GameController.ToKillEnemy 5", "wait 2.1", "click Menu", "wait 0.1", "click Options", "click Sound", "key Escape", "click Quit", "click Yes");
		Host.Start();
		Do(Menu, "key A");
		Assert.True(Pref("isSound") == 0 && Script<MainMenuController>().Soundoff.activeSelf);
		// levelButtons[0] is Level02, which the completed level unlocked.
		Assert.True(Script<CheckLevels>().levelButtons[0].GetComponent<Button>().interactable);
	}
}
