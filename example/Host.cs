// The example: it does the engine's part. It builds the scenes in code (art as blank placeholders), loads
// scene 0 and runs frames, taking typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each scene of the game as a tree of objects and drives the running game from text
/// commands. Start clears the engine and points persistentDataPath at the save folder. It then
/// registers 32 scene builders and runs one frame of length zero so that scene 0 loads at once. Run
/// turns each command into input, a message or frames of Step seconds. Build gives scene 0 the
/// loading screen, scene 1 the menu and scenes 2 to 31 levels 1 to 30. Objects made by Prefab are
/// taken off the root list, so they and their children never appear in Live() and only their copies
/// take part in frames.
/// </summary>
public static class Host {
	/// <summary>
	/// Seconds added to Time.time per frame at timeScale 1. The wait command divides its argument
	/// by this and rounds, so wait 0.2 runs 4 frames and wait 1.1 runs 22.
	/// </summary>
	const float Step = 0.05f;

	public static void Start(string save) {
		// Reset must come first because it clears the scene list. Without it, a second Start in
		// the same process would add 32 more builders after the old ones.
		Application.Reset();
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		for (int i = 0; i < 32; i++) {
			// Each pass takes its own copy, because a lambda capturing the shared loop variable
			// would see 32 in every builder.
			int k = i;
			Application.scenes.Add(() => Build(k));
		}
		Application.LoadLevel(0);
		// This frame of length zero carries out the queued load, so scene 0 is built and awoken
		// before Start returns while Time.time is still 0.
		Application.Frame(0);
	}

	public static void Run(string line) {
		// An empty line leaves no words, so FirstOrDefault gives null and the switch falls through
		// to the help text.
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (a.FirstOrDefault()) {
		case "wait":
			// The loop stops early once the game quits, and a wait shorter than half a Step rounds
			// to no frame.
			for (int n = (int)Math.Round(float.Parse(a[1]) / Step); n > 0 && !Application.quit; n--) Application.Frame(Step);
			break;
		case "tap":
			Input.mousePosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
			// The press lasts exactly one frame, since each frame clears Input.down after the
			// scripts have read it.
			Input.down = true;
			Application.Frame(Step);
			break;
		case "click":
			// A frame runs before the lookup. OnClick then goes straight to the first live object
			// with that name, without any raycast, so the object's position plays no part.
			Application.Frame(Step);
			var g = Application.Live().FirstOrDefault(o => o.name == a[1]);
			// A disabled collider blocks the click, but an object with no collider at all can
			// still be clicked.
			if (g == null || g.collider != null && !g.collider.enabled) Console.WriteLine("nothing to click: " + a[1]);
			else g.SendMessage("OnClick");
			break;
		case "key":
			Input.keys.Add(Enum.Parse<KeyCode>(a[1]));
			Application.Frame(Step);
			break;
		case "show":
			Show();
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("commands: wait SECONDS, tap X Y, click NAME, key Escape, show, quit");
			break;
		}
	}

	static void Show() {
		Console.WriteLine($"scene {Application.loadedLevel} time {Time.time:0.00} scale {Time.timeScale}");
		foreach (var g in Application.Live()) {
			var s = "  " + g.name + " " + g.transform.position;
			if (g.GetComponent<UILabel>() != null) s += " label " + g.GetComponent<UILabel>().text;
			if (g.GetComponent<UISlider>() != null) s += " slider " + g.GetComponent<UISlider>().value.ToString("0.00");
			if (g.GetComponent<tk2dSpriteAnimator>() != null) s += " anim " + g.GetComponent<tk2dSpriteAnimator>().clip;
			if (g.GetComponent<AudioSource>()?.clip != null) s += " audio " + g.GetComponent<AudioSource>().clip.name;
			if (g.renderer != null && !g.renderer.enabled) s += " hidden";
			if (g.collider != null && !g.collider.enabled) s += " collider off";
			Console.WriteLine(s);
		}
	}

	static void Build(int k) {
		Console.WriteLine("scene " + k);
		if (k == 0) Loading();
		else if (k == 1) Menu();
		else Level(k - 1);
	}

	/// <summary>
	/// Every new object starts as a root, and giving it a parent moves it under that parent. An
	/// inactive object stays out of Live(), along with its whole subtree, until something activates
	/// it.
	/// </summary>
	static GameObject Go(string n, GameObject up = null, bool on = true, string tag = null) {
		var g = new GameObject(n) { activeSelf = on, tag = tag };
		if (up != null) g.transform.parent = up.transform;
		return g;
	}

	static GameObject Prefab(string n, string tag = null) {
		var g = Go(n, null, true, tag);
		Application.roots.Remove(g);
		return g;
	}

	static void Loading() {
		var l = Go("Loading").AddComponent<LoadScene>();
		l.small = new GameObject[3];
		l.big = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			l.small[i] = Go("small" + i);
			l.big[i] = Go("big" + i, null, false);
		}
	}

	static void Sound() {
		var m = Prefab("Musika", "Music");
		m.AddComponent<AudioSource>();
		var s = m.AddComponent<Music>();
		s.game = new AudioClip { name = "game music" };
		s.menu = new AudioClip { name = "menu music" };
		s.over = new AudioClip { name = "game over" };
		s.win = new AudioClip { name = "win" };
		Go("MusicDelete").AddComponent<musicdelete>().Musika = m;
	}

	static void Menu() {
		Sound();
		var play = Go("Play");
		play.AddComponent<Play>();
		play.AddComponent<SerializeSave>();
		var o = Go("Levels").AddComponent<OpenLevels>();
		o.PanelName = Go("Title");
		var pages = new[] { Go("Page1", null, false), Go("Page2", null, false), Go("Page3", null, false) };
		o.PanelLevels = pages[0];
		o.PanelLevels2 = pages[1];
		o.PanelLevels3 = pages[2];
		for (int i = 0; i < 30; i++) {
			// The page index i / 10 puts Level1 to Level10 on Page1, Level11 to Level20 on Page2
			// and Level21 to Level30 on Page3.
			var b = Go("Level" + (i + 1), pages[i / 10]);
			b.AddComponent<Collider>();
			var info = b.AddComponent<LoadInfo>();
			info.level = i;
			info.LockSprite = Go("Lock", b, false);
			info.isDone = Go("Done", b, false);
			b.AddComponent<SerializeSave>();
			// Button i loads scene i + 2, which Build turns into level i + 1, while info.level
			// keeps the zero-based i.
			b.AddComponent<OnClickButton>().levelLoad = i + 2;
		}
		for (int p = 0; p < 2; p++) {
			var n = Go("NextPage", pages[p]).AddComponent<OpenPanel>();
			n.PanelOpen = pages[p + 1];
			n.PanelClose = pages[p];
		}
		Go("Exit").AddComponent<Exit>();
	}

	static void Level(int id) {
		Sound();
		var gc = Go("GameController", null, true, "GameController").AddComponent<GameController>();
		gc.gameObject.AddComponent<SerializeSave>();
		gc.IDLevel = id;
		gc.timer = 45;
		gc.RabbitCount = 2;
		gc.CountKilledToQuest = 3;
		gc.CountGoodToQuest = 3;
		gc.speedGood = 10;
		gc.speedBad = id % 2 == 0 ? 14 : 10;// on even levels a bad rabbit catches its good one
		gc.startWait = 2;
		gc.spawnWait = 2;
		gc.waveWait = 3;
		gc.deltaSpawn = 0.05f;
		gc.deltaSpeed = 0.2f;
		// The mask 1 << 10 = 1024 selects layer 10, the layer that Rabbit gives both rabbit
		// templates and that the main camera culls to.
		gc.FindTargetLayer = new LayerMask { value = 1 << 10 };
		for (int i = 0; i < 3; i++) Go("Hole", null, true, "Hole").transform.position = new Vector3(i * 20 - 20, 0, 0);
		gc.Killed = Prefab("Killed");
		gc.KilledGood = Prefab("KilledGood");

		var good = gc.GoodRabbit = Rabbit("GoodRabbit");
		var mg = good.AddComponent<MoverGood>();
		mg.Fx = Prefab("Fx");
		var bad = mg.BadRabbit = gc.BadRabbit = Rabbit("BadRabbit");
		// The bad template starts hidden, and both its collider and its Trigger child of radius 2
		// start switched off.
		bad.AddComponent<Renderer>().enabled = false;
		bad.collider.enabled = false;
		var mb = bad.AddComponent<MoverBad>();
		mb.KilledGood = gc.KilledGood;
		mb.Hand = Prefab("Hand");
		var t = Go("Trigger", bad).AddComponent<Collider>();
		t.isTrigger = true;
		t.enabled = false;
		t.radius = 2;
		t.gameObject.AddComponent<DestoyGood>();

		var cam = Go("MainCamera", null, true, "MainCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().cullingMask = 1 << 10;
		Go("UICamera", null, true, "Camera").AddComponent<Camera>().cullingMask = 1 << 5;
		var hud = Go("HUD");
		hud.layer = 5;
		hud.AddComponent<HUDRoot>();
		gc.TimerUI = Label("Timer", hud);
		gc.InfoQuest = Label("KillsLeft", hud);
		gc.InfoQuestlife = Label("Lives", hud);
		gc.KillSlider = Go("KillSlider", hud).AddComponent<UISlider>();
		gc.SaveSlider = Go("SaveSlider", hud).AddComponent<UISlider>();
		gc.SaveForeground = Go("SaveForeground", hud).AddComponent<TweenAlpha>();
		gc.SaveForeground.enabled = false;

		// Pause starts inactive. ClosePanelQuest receives both the quest panel and Pause, and the
		// Pause and Resume buttons share one PauseGame setup.
		var pause = gc.pauseBtn = Go("Pause", hud, false);
		var quest = Go("Quest", hud);
		var q = quest.AddComponent<QuestStart>();
		q.Kill = Label("QuestKill", quest);
		q.Save = Label("QuestSave", quest);
		var close = Go("Close", quest).AddComponent<ClosePanelQuest>();
		close.panel = quest;
		close.Pause = pause;
		var panel = Go("PausePanel", hud, false);
		foreach (var b in new[] { pause, Go("Resume", panel) }) {
			var p = b.AddComponent<PauseGame>();
			p.PanelPause = panel;
			p.pause = pause;
		}
		Button("Menu", panel, 1);
		gc.GameOverLabel = Label("EndLabel", hud, false).gameObject;
		gc.PanelGameOver = Go("LossPanel", hud, false);
		// Restart and Next pass scene 0, the loading scene, with a flag set, while every Menu
		// button passes scene 1.
		Button("Restart", gc.PanelGameOver, 0).restart = true;
		Button("Menu", gc.PanelGameOver, 1);
		gc.PanelWin = Go("WinPanel", hud, false);
		Button("Next", gc.PanelWin, 0).next = true;
		Button("Menu", gc.PanelWin, 1);
	}

	static GameObject Rabbit(string n) {
		var g = Prefab(n, n);
		g.layer = 10;
		g.AddComponent<Collider>().radius = 3;
		g.AddComponent<tk2dSpriteAnimator>();
		return g;
	}

	static UILabel Label(string n, GameObject up, bool on = true) {
		return Go(n, up, on).AddComponent<UILabel>();
	}

	static OnClickButton Button(string n, GameObject up, int load) {
		var b = Go(n, up).AddComponent<OnClickButton>();
		b.levelLoad = load;
		return b;
	}
}
