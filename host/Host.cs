// The start: does the engine's part. Registers the scenes in build order, builds each one's objects
// as the scene would, runs the frames on the engine stand-in and takes the player's commands, one a
// line, from standard input or from the file named as its argument.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
	/// <summary>
	/// The static constructor runs once per process, so repeated Start calls, as the tests make,
	/// never register the scenes twice.
	/// </summary>
	static Host()
	{
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("Main", Menu);
		// Registration order fixes the scene indices: Splash is 0, Main is 1, and level n is n + 1
		// under a two-digit name, so "01" is scene 2 and "20" is scene 21.
		for (int n = 1; n <= 20; n++)
			Engine.AddScene(n.ToString("00"), Level);
	}

	public static void Main(string[] args)
	{
		Start();
		// With a file argument, the commands come from that file; otherwise they come from the
		// console, one a line.
		var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		// Reading stops at the end of the input, or as soon as a command makes the game quit.
		for (string line; !Engine.quit && (line = input.ReadLine()) != null;)
			Do(line);
		if (Engine.quit)
			Console.WriteLine("The game has quit");
		// Settings are written out even when the input ends without a quit.
		PlayerPrefs.Save();
	}

	public static void Start() => Engine.Start();

	public static void Do(string line)
	{
		// Runs of spaces collapse, so a blank or all-space line is neither run nor echoed.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		Console.WriteLine("> " + line);
		// Each object's own active flag is recorded before the command so that afterwards only the
		// changes are printed; objects created during the command are not in the snapshot.
		var before = Engine.objects.ToDictionary(g => g, g => g.activeSelf);
		var scale = Time.timeScale;
		try
		{
			switch (w[0])
			{
			case "click": Click(w[1]); break;
			// A key press takes two frames: one with the key held, then one where it reads as
			// released.
			case "key": Engine.Press(Enum.Parse<KeyCode>(w[1])); break;
			case "wait":
				// Seconds become frames at 60 a second, rounded, so "wait 2.5" runs 150 frames and
				// "wait 0.02" runs one (1.2 rounds to 1); game time advances by timeScale / 60 a
				// frame, so at scale 0 it stands still while Update keeps running.
				for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60); i > 0 && !Engine.quit; i--)
					Engine.Frame();
				break;
			case "call": case "set": case "get": Member(w); break;
			case "show": Show(); break;
			// An unknown command, a missing word (IndexOutOfRangeException), a bad number
			// (FormatException) or an unknown key or enum name (ArgumentException) all end here
			// and print the usage line; any other exception propagates.
			default: throw new ArgumentException();
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("Commands: click NAME, key NAME, wait SECONDS, call TYPE.METHOD [INT], set TYPE.MEMBER VALUE, get TYPE.MEMBER, show");
		}
		// A destroyed object tests false, so objects removed by a scene load are skipped rather
		// than reported as hidden.
		foreach (var p in before.Where(p => p.Key && p.Key.activeSelf != p.Value))
			Console.WriteLine((p.Value ? "hidden: " : "shown: ") + p.Key.name);
		if (Time.timeScale != scale)
			Console.WriteLine("time scale " + Time.timeScale);
	}

	static void Click(string name)
	{
		// Several buttons can share a name, such as the two Back buttons or Restart on two panels;
		// ordering by the negated flag puts an active, enabled one first, so a hidden duplicate is
		// chosen only when none is visible.
		var b = Engine.objects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(x => x)
			.OrderBy(x => !x.isActiveAndEnabled).FirstOrDefault();
		if (!b)
			Console.WriteLine("There is no button " + name);
		else if (!b.isActiveAndEnabled)
			Console.WriteLine(name + " is hidden");
		else if (!b.interactable)
			Console.WriteLine(name + " is not interactable");
		else
			Engine.Frame(b.Click);
	}

	// call, set and get: a public member of the active script of that type, or a static one.
	static void Member(string[] w)
	{
		// Without a dot, name[1] throws IndexOutOfRangeException and the usage line is printed.
		var name = w[1].Split('.');
		// Only MonoBehaviour subclasses in the host's own assembly are searched, by short name.
		var type = typeof(Host).Assembly.GetTypes().FirstOrDefault(t => t.Name == name[0] && t.IsSubclassOf(typeof(MonoBehaviour)));
		var member = type?.GetMember(name[1]).FirstOrDefault();
		// This is null when the type or member is not found, or when the member is neither a
		// field, a property nor a method, so those cases all report "There is no active".
		var isStatic = member is FieldInfo f ? f.IsStatic : member is PropertyInfo p ? p.GetMethod.IsStatic : (member as MethodInfo)?.IsStatic;
		// An instance member needs a script on an active object; FindObjectOfType looks only at
		// objects active in the hierarchy.
		var target = isStatic == false ? Object.FindObjectOfType(type) : null;
		if (isStatic == null || isStatic == false && !target)
		{
			Console.WriteLine("There is no active " + w[1]);
			return;
		}
		if (member is MethodInfo m)
		{
			// The method runs inside a frame like a click; an optional third word is passed as its
			// single int argument.
			Engine.Frame(() => m.Invoke(target, w.Length > 2 ? new object[] { int.Parse(w[2]) } : null));
			return;
		}
		var field = member as FieldInfo;
		var property = member as PropertyInfo;
		if (w[0] == "set")
		{
			var to = field?.FieldType ?? property.PropertyType;
			// Enums are parsed by name; other types are converted with the invariant culture, so
			// "true" becomes a bool and "5" becomes an int or a float.
			var value = to.IsEnum ? Enum.Parse(to, w[2]) : Convert.ChangeType(w[2], to, CultureInfo.InvariantCulture);
			if (field != null)
				field.SetValue(target, value);
			else
				property.SetValue(target, value);
		}
		// Both set and get end here, so a set echoes the value it has just stored.
		Console.WriteLine(w[1] + " = " + (field != null ? field.GetValue(target) : property.GetValue(target)));
	}

	static void Show()
	{
		Console.WriteLine("Scene " + Application.loadedLevel + " \"" + Application.loadedLevelName + "\", time scale " + Time.timeScale);
		// Only root objects start a walk; their children are printed indented beneath them.
		foreach (var g in Engine.objects.Where(g => !g.transform.parent))
			Show(g, "  ");
		Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
	}

	static void Show(GameObject g, string indent)
	{
		// An inactive object is skipped together with all of its children.
		if (!g.activeSelf)
			return;
		var line = indent + g.name;
		foreach (var c in g.components)
			line += c switch
			{
				Text t => " \"" + t.text + "\"",
				Image i => " fill " + i.fillAmount.ToString("0.00"),
				Button b => b.interactable ? "" : " (not interactable)",
				AudioSource a => !a.enabled ? " (sound off)" : a.mute ? " (muted)" : " (sound on)",
				_ => ""
			};
		var scale = g.transform.localScale.x.ToString("0.00");
		// Scale is shown only when it differs from 1 at two decimals, which makes the pulsing
		// buttons visible.
		if (scale != "1.00")
			line += " scale " + scale;
		Console.WriteLine(line);
		foreach (var t in g.transform.children)
			Show(t.gameObject, indent + "  ");
	}

	/// <summary>
	/// The parent is set before the active flag, so an object created inactive, or under an
	/// inactive panel, gets components whose Awake waits until it is shown.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent)
			g.transform.parent = parent.transform;
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
		Obj(name, parent, active).AddComponent<T>();

	// A button whose click runs the script method the scene wires to it: the button's name, unless given.
	static Button Btn(string name, GameObject parent, MonoBehaviour target, string method = null, object arg = null)
	{
		var b = Add<Button>(name, parent);
		// Only public instance methods are found; the method defaults to the button's name, so
		// "Back" has to name "back" explicitly.
		var m = target.GetType().GetMethod(method ?? name);
		// The optional argument is passed as a single argument; the in-house ad buttons pass
		// indices 0 and 1 into gameLinks.
		b.onClick = () => m.Invoke(target, arg == null ? null : new[] { arg });
		return b;
	}

	/// <summary>
	/// Each scene builds its own ads object, with a status label as its child.
	/// </summary>
	static void Ads()
	{
		var ads = Add<ads_code>("Ads");
		ads.statusLabel = Add<Text>("AdStatus", ads.gameObject);
	}

	static void Splash()
	{
		var cam = Add<Camera>("MainCamera");
		cam.gameObject.AddComponent<AudioListener>();
		cam.gameObject.AddComponent<GUILayer>();
		var splash = Add<SplashScreen>("SplashScreen");
		splash.splashLogo = new Texture2D(256, 256);
		splash.levelToLoad = "Main";
	}

	static void Menu()
	{
		var menu = Add<MainMenuController>("MainMenuController");
		menu.audMusic = Add<AudioSource>("Music").gameObject;
		menu.audSound = Add<AudioSource>("Click").gameObject;
		menu.gameName = "Shooter";
		menu.gameLink = "https://example.com/shooter";
		menu.Gjlink = "https://example.com/more-games";

		// Each HUD button calls the menu method of the same name.
		var hud = menu.hudpanel = Obj("hudpanel");
		foreach (var n in new[] { "Play", "Options", "Quit", "Share", "MoreGames" })
			Btn(n, hud, menu);
		var inHouse = hud.AddComponent<InHouseAds>();
		inHouse.gameLinks = new[] { "https://example.com/store/1", "https://example.com/store/2" };
		var pop = Btn("InHouseAd1", hud, inHouse, "OpenGame", 0).gameObject.AddComponent<PopUp>();
		pop.min = 0.9f;
		pop.max = 1.1f;
		var yoo = Btn("InHouseAd2", hud, inHouse, "OpenGame", 1).gameObject.AddComponent<yooeffect1>();
		yoo.min = 0.8f;
		yoo.max = 1.2f;

		var options = menu.OptionsPanel = Obj("OptionsPanel", null, false);
		var sound = Btn("Sound", options, menu).gameObject;
		menu.Soundon = Obj("SoundOn", sound);
		menu.Soundoff = Obj("SoundOff", sound, false);
		var music = Btn("Music", options, menu).gameObject;
		menu.musicOn = Obj("MusicOn", music);
		menu.musicOff = Obj("MusicOff", music, false);
		Btn("Back", options, menu, "back");

		menu.quitPanel = Obj("quitPanel", null, false);
		Btn("Yes", menu.quitPanel, menu);
		Btn("No", menu.quitPanel, menu);

		var selection = menu.levelSelectionPanel = Obj("levelSelectionPanel", null, false);
		var check = selection.AddComponent<CheckLevels>();
		// The arrays hold levels 2 to 20 at index n - 2, so Level05 is at 3; Level01 is not in
		// them and stays interactable.
		check.levelButtons = new GameObject[19];
		check.lockImage = new GameObject[19];
		for (int n = 1; n <= 20; n++)
		{
			var b = Btn("Level" + n.ToString("00"), selection, menu);
			if (n == 1)
				continue;
			// Levels 2 to 20 start locked: not interactable, each with a shown Lock child.
			b.interactable = false;
			check.levelButtons[n - 2] = b.gameObject;
			check.lockImage[n - 2] = Obj("Lock" + n.ToString("00"), b.gameObject);
		}
		Btn("Back", selection, menu, "back");

		menu.levelsLoadingPanel = Obj("levelsLoadingPanel", null, false);
		menu.loadingImage = Add<Image>("LevelsBar", menu.levelsLoadingPanel);
		menu.loadingImage.fillAmount = 0;
		menu.loadingText = Add<Text>("LevelsText", menu.levelsLoadingPanel);
		menu.loadingPanel = Obj("loadingPanel", null, false);
		menu.loadingImage1 = Add<Image>("LoadingBar", menu.loadingPanel);
		menu.loadingImage1.fillAmount = 0;
		menu.loadingText1 = Add<Text>("LoadingText", menu.loadingPanel);
		Ads();
	}

	static void Level()
	{
		var game = Add<GameController>("GameController");
		game.totalEnemy = 5;
		game.BGMusic = Add<AudioSource>("Music").gameObject;
		game.audSound = Add<AudioSource>("Click").gameObject;
		game.completePanel = Obj("completePanel", null, false);
		foreach (var n in new[] { "Next", "Restart", "Menu" })
			Btn(n, game.completePanel, game);
		game.failedPanel = Obj("failedPanel", null, false);
		// The Revive button calls showReward and is also handed to checkFail.
		game.failedPanel.AddComponent<checkFail>().btn = Btn("Revive", game.failedPanel, game, "showReward");
		foreach (var n in new[] { "Restart", "Home" })
			Btn(n, game.failedPanel, game);
		game.pausePanel = Obj("pausePanel", null, false);
		foreach (var n in new[] { "Resume", "Home" })
			Btn(n, game.pausePanel, game);
		var controls = Add<Activebutton>("Controls");
		controls.isshow = true;
		Btn("Pause", controls.gameObject, game);
		Add<RadarSystem>("Radar");

		var player = Add<FPSPlayer>("Player").gameObject;
		player.AddComponent<SmoothMouseLook>();
		Add<Camera>("MainCamera", player).gameObject.AddComponent<AudioListener>();
		var weapons = Add<PlayerWeapons>("Weapons", player);
		var first = Add<WeaponBehavior>("Weapon1", weapons.gameObject);
		first.haveWeapon = true;
		first.bulletsLeft = 30;
		// The second weapon starts without haveWeapon and with no bullets.
		weapons.weaponOrder = new[] { first.gameObject, Obj("Weapon2", weapons.gameObject) };
		weapons.weaponOrder[1].AddComponent<WeaponBehavior>();
		Add<InputControl>("InputControl", player);
		Ads();
	}
}
