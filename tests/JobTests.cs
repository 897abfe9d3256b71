/*
 * Plays the game end to end through Host's commands and checks what a player would see. That
 * covers the loading hand-over, menu pages and locks, music, the quest panel, the timer, taps that
 * win or lose, pause, the first-run hint, saving and quitting. Engine state, time, input and game
 * progress are all statics, so the constructor resets them and routes console output into a log,
 * and parallel runs are switched off. A test opens a scene by setting LoadScene.level and starting
 * Host, which passes through scene 0. It then runs frames with wait, tap, click and key and finds
 * objects through Live().
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, on a clean engine and an empty save folder.
public class JobTests {
	/// <summary>
	/// Each test gets a new temporary folder, because xunit builds a new instance for every test,
	/// so no save file carries over from one test to the next.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter log = new StringWriter();

	public JobTests() {
		// All console output from scripts, the host and the engine lands here, and Out reads it.
		Console.SetOut(log);
		StartGame.passageLevel = new PassageLevel();
		PauseGame._paused = false;
		LoadScene.level = 1;
		// A fixed seed makes Random.Range give the same sequence on every run.
		UnityEngine.Random.seed = 1;
	}

	// Opens a scene through the loading scene; start 1 means the first-run hint was seen.
	void Open(int scene, int start = 1) {
		LoadScene.level = scene;
		StartGame.passageLevel.start = start;
		Host.Start(dir);
		// Four frames of 0.05 seconds give the loading scene time to move on and the target scene
		// time to be built.
		Do("wait 0.2");
	}

	// Opens a level and closes its quest panel.
	void Play(int scene, int start = 1) {
		Open(scene, start);
		Do("click Close");
	}

	void Do(params string[] commands) {
		foreach (var c in commands) Host.Run(c);
	}

	string Out { get { return log.ToString(); } }
	static GameObject Find(string n) { return Application.Live().FirstOrDefault(g => g.name == n); }
	static string Text(string n) { return Find(n).GetComponent<UILabel>().text; }
	static GameController Gc { get { return GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>(); } }

	// Runs frames until a rabbit of that tag shows and can be tapped.
	GameObject Wait(string tag) {
		// Gives up after 400 steps of 0.05 seconds, which is 20 seconds of game time at full
		// scale.
		for (int i = 0; i < 400; i++) {
			// A rabbit counts as shown once its collider is on and its renderer, if it has one, is
			// not hidden; Host's good template has no renderer.
			var r = GameObject.FindGameObjectsWithTag(tag).FirstOrDefault(g => g.collider.enabled && g.renderer?.enabled != false);
			if (r != null) return r;
			Do("wait 0.05");
		}
		throw new Exception("no " + tag);
	}

	void Tap(GameObject r) {
		// The camera's ray uses the rabbit's world x and y unchanged, so the tap lands on it.
		Do($"tap {r.transform.position.x} {r.transform.position.y}");
	}

	[Fact]
	public void LoadingSceneAnimatesThenOpensTheMenu() {
		// The constructor set LoadScene.level to 1, so the loading scene leads to the menu.
		Host.Start(dir);
		Do("wait 0.05");
		Assert.NotNull(Find("big0"));
		Assert.Null(Find("small0"));
		Do("wait 0.05");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void LevelStartPlaysGameMusic() {
		Open(2);
		// Host's Music template is off the root list, so the single object found here is a live
		// copy.
		Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
		Assert.EndsWith("play game music\n", Out);
	}

	[Fact]
	public void LevelsButtonTogglesPagesAndTitle() {
		Open(1);
		Do("click Levels");
		Assert.NotNull(Find("Page1"));
		Assert.Null(Find("Title"));
		Do("click NextPage");
		Assert.NotNull(Find("Page2"));
		Assert.Null(Find("Page1"));
		Do("click Levels");
		Assert.Null(Find("Page2"));
		Assert.NotNull(Find("Title"));
	}

	[Fact]
	public void LevelButtonsShowLocksAndDoneMarks() {
		StartGame.passageLevel.Levels[0] = 1;
		StartGame.passageLevel.Levels[3] = 1;
		Open(1);
		Do("click Levels", "wait 0.05");
		Func<string, string, bool> on = (b, mark) => Find(b).transform.Find(mark).gameObject.activeSelf;
		Assert.True(on("Level1", "Done"));
		Assert.False(on("Level2", "Lock"));
		Assert.True(on("Level3", "Lock"));
		Assert.True(on("Level4", "Done"));
		Assert.False(on("Level4", "Lock"));
		// Level buttons load scene index + 2, so Level2 opens scene 3, while the locked Level3
		// leaves the menu in place.
		Do("click Level3", "wait 0.2");
		Assert.Equal(1, Application.loadedLevel);
		Do("click Level2", "wait 0.2");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void PlayOpensTheSavedLevel() {
		Open(1);
		Do("click Play", "wait 0.2");
		Assert.EndsWith("scene 0\nscene 2\nplay game music\n", Out);
		StartGame.passageLevel.LevelCur = 20;
		Open(1);
		Do("click Play", "wait 0.2");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void NextAfterLevel27LeadsToTheMenu() {
		Open(28);
		// The win panel is switched on directly, without playing the level through to a win.
		NGUITools.SetActive(Gc.PanelWin, true);
		Do("click Next", "wait 0.2");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void QuestPanelFreezesTimeUntilClosed() {
		Open(2);
		Assert.Equal("3", Text("QuestKill"));
		Assert.Equal("3", Text("QuestSave"));
		// The kill and save targets of 3 come from Host, and a timeScale of 0 holds game time
		// still.
		Assert.Equal(0, Time.timeScale);
		Do("click Close");
		Assert.Null(Find("Quest"));
		Assert.NotNull(Find("Pause"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TimerCountsDownAndBadRabbitsFollowTheirGoodOnes() {
		Open(2);
		Assert.Equal("0:45", Text("Timer"));
		Do("click Close", "wait 1.1");
		Assert.Equal("0:44", Text("Timer"));
		Assert.Null(GameObject.FindGameObjectWithTag("GoodRabbit"));
		var good = Wait("GoodRabbit").GetComponent<MoverGood>();
		Do("wait 0.05");
		Assert.NotEqual(good.myHole, good.HoleTarget);
		var bad = Wait("BadRabbit").GetComponent<MoverBad>();
		Assert.Same(good.gameObject, bad.GoodRabbit);
		// Vector3 == matches within 1e-5, so the bad rabbit must start exactly where its good one
		// did.
		Assert.True(bad.transform.position == good.StartPoint);
		Assert.True(bad.EndPoint == good.EndPoint);
	}

	[Fact]
	public void TappingBadRabbitsToTheTargetWinsAndSaves() {
		Play(2);
		Tap(Wait("BadRabbit"));
		Do("wait 0.05");
		Assert.Equal(1, Gc.CurrentCountKilled);
		Assert.NotNull(Find("Killed"));
		Assert.Equal("2", Text("KillsLeft"));
		// One kill out of the target of 3 sets the slider to 1/3, which is checked to three
		// decimal places.
		Assert.Equal(1f / 3, Find("KillSlider").GetComponent<UISlider>().value, 3);
		Tap(Wait("BadRabbit"));
		Assert.Null(Find("EndLabel"));
		Tap(Wait("BadRabbit"));
		Assert.Equal("W i n !", Text("EndLabel"));
		Assert.EndsWith("play win\n", Out);
		StartGame.passageLevel = new PassageLevel();
		// Reloading into a fresh PassageLevel shows that the win was written to the save file.
		Gc.GetComponent<SerializeSave>().Load();
		Assert.Equal(1, StartGame.passageLevel.Levels[0]);
		Assert.Equal(3, StartGame.passageLevel.LevelCur);
		// The win panel must appear between 3.9 and 4.1 seconds after the win.
		Do("wait 3.9");
		Assert.Null(Find("WinPanel"));
		Do("wait 0.2");
		Assert.NotNull(Find("WinPanel"));
		Assert.EndsWith("play menu music\n", Out);
		Do("click Next", "wait 0.2");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void TappingGoodRabbitsLosesThemUntilGameOver() {
		Play(2);
		Tap(Wait("GoodRabbit"));
		Do("wait 0.05");
		Assert.Contains("vibrate", Out);
		Assert.NotNull(Find("KilledGood"));
		Assert.NotNull(Find("Fx"));
		Assert.Equal("2", Text("Lives"));
		Tap(Wait("GoodRabbit"));
		Tap(Wait("GoodRabbit"));
		Assert.Equal("G a m e O v e r !", Text("EndLabel"));
		Do("wait 4.1", "click Restart", "wait 0.2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Find("Quest"));
	}

	[Fact]
	public void BadRabbitCatchingItsGoodRabbitLosesIt() {
		// Scene 3 is level 2, an even id, so Host gives its bad rabbits speed 14 against 10 for
		// the good ones.
		Play(3);
		Do("wait 10");
		Assert.Contains("GoodRabbit\nvibrate", Out);
		Assert.True(Gc.CurrentCountGood < 3);
	}

	[Fact]
	public void TimerOutBeforeTheTargetIsGameOver() {
		Play(2);
		// A wait of 55 seconds outlasts the 45-second timer even when no rabbit is tapped.
		Do("wait 55");
		Assert.Equal(3, Gc.CurrentCountGood);
		Assert.Equal("G a m e O v e r !", Text("EndLabel"));
		Assert.Matches("play game over\n(.*\n)*play menu music\n$", Out);
		Do("key Escape", "wait 0.2");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TimerOutAfterTheTargetIsNoLoss() {
		Play(2);
		Gc.CurrentCountKilled = 3;
		Gc.timer = 1;
		Do("wait 1.2");
		Assert.Equal("0:00", Text("Timer"));
		Assert.Null(Find("EndLabel"));
	}

	[Theory, InlineData(true), InlineData(false)]
	public void WinAndLossExcludeEachOther(bool lossFirst) {
		Play(2);
		var bad = Wait("BadRabbit");
		Gc.CurrentCountKilled = 2;
		// Three LostGood messages act as three lost good rabbits, the loss shown in the tap test,
		// and they are sent either before or after the winning tap.
		for (int i = 0; i < 3 && lossFirst; i++) Gc.gameObject.SendMessage("LostGood");
		Tap(bad);
		for (int i = 0; i < 3 && !lossFirst; i++) Gc.gameObject.SendMessage("LostGood");
		Assert.Equal(lossFirst ? "G a m e O v e r !" : "W i n !", Text("EndLabel"));
		// Exactly one of the two end clips may play.
		Assert.NotEqual(Out.Contains("play game over"), Out.Contains("play win"));
	}

	[Fact]
	public void FirstRunHintFreezesTimeUntilItsRabbitIsKilled() {
		Play(2, 0);
		var bad = Wait("BadRabbit");
		Assert.NotNull(Find("Hand"));
		Assert.Equal(0, Time.timeScale);
		Tap(bad);
		Assert.Null(Find("Hand"));
		Assert.Equal(1, Time.timeScale);
		StartGame.passageLevel = new PassageLevel();
		Gc.GetComponent<SerializeSave>().Load();
		Assert.Equal(1, StartGame.passageLevel.start);
	}

	[Fact]
	public void PauseFreezesAndResumeUndoes() {
		Play(2);
		var good = Wait("GoodRabbit");
		Do("key Escape");
		Assert.NotNull(Find("PausePanel"));
		Assert.Null(Find("Pause"));
		Assert.Equal(0, Time.timeScale);
		Assert.False(good.collider.enabled);
		Assert.EndsWith("play menu music\n", Out);
		Do("click Resume");
		Assert.Null(Find("PausePanel"));
		Assert.NotNull(Find("Pause"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(good.collider.enabled);
		Assert.EndsWith("play game music\n", Out);
	}

	[Serializable]
	class Other {
	}

	[Fact]
	public void SaveWritesTheFileAndLoadRefusesOtherTypes() {
		Open(3);
		var save = Gc.GetComponent<SerializeSave>();
		// Scene 3 is level 2, whose mark is stored at Levels[1], and the later save with isDone 0
		// must leave that mark in place.
		Gc.isDone = 1;
		save.Save();
		Gc.isDone = 0;
		save.Save();
		StartGame.passageLevel = new PassageLevel();
		save.Load();
		Assert.Equal(1, StartGame.passageLevel.Levels[1]);
		Assert.Equal(4, StartGame.passageLevel.LevelCur);
		// A file holding another serializable type under the save's name must make Load throw.
		using (var f = File.Create(Path.Combine(dir, "RabbitInfo.dat"))) new BinaryFormatter().Serialize(f, new Other());
		Assert.Throws<SerializationException>(() => save.Load());
	}

	[Theory, InlineData("click Exit"), InlineData("key Escape")]
	public void ExitQuits(string command) {
		Open(1);
		Do(command);
		Assert.True(Application.quit);
	}
}
