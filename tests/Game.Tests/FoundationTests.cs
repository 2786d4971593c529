/*
 * Runs game code in this process on EngineHost: scenes are built from JSON by ObjectBuilder and
 * frames are stepped by hand. The tests check the order of screen and popup callbacks, that
 * profile and settings come back from one main save, and how winning a level unlocks progress that
 * survives a save and load. Each test begins with EngineHost.Reset, and NewDataPath points the
 * game's saves at a fresh folder through the GAME_DATA_PATH variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	// Logs the frame order of its object's OnEnable/OnDisable, with what the game's script beside it has done so far.
	public class OrderRecorder : MonoBehaviour
	{
		public List<string> log;
		/// <summary>
		/// Called at each enable or disable, so every entry shows the other components' effect at
		/// that exact moment.
		/// </summary>
		public Func<string> state;
		void OnEnable() { log.Add("enable " + name + " " + state()); }
		void OnDisable() { log.Add("disable " + name + " " + state()); }
	}

	// In-process saves go to a fresh folder of their own.
	static string NewDataPath()
	{
		string path = StartProcess.NewDataPath();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		return path;
	}

	[Fact]
	public void SceneManagerShowsScreenAndPopupAndClosesItInOrder()
	{
		EngineHost.Reset();
		SGScene.SetGlobalSceneLoaded();
		// With no top bar set here, a later "topBar=True" can only come from the credits screen
		// publishing its own.
		UIScreen.SetTopBar(null);
		// Scene definitions keyed by the name the loader is asked for; "#Name" points a field at
		// the child of that name. The credits start at x 5 so that a reset to 0 shows in the log.
		JObject scenes = JObject.Parse(@"{
			'GameScene': [{ 'name': 'GameScene', 'active': false,
				'components': [{ 'type': 'GameScene', 'm_camera': '#Camera' }],
				'children': [{ 'name': 'Camera', 'components': [{ 'type': 'Camera' }, { 'type': 'AudioListener' }] }] }],
			'UIScreen_Credits': [{ 'name': 'UIScreen_Credits', 'active': false,
				'components': [{ 'type': 'UIScreen_Credits', 'm_creditsTweener': '#Credits', 'm_topBar': '#TopBar' }],
				'children': [{ 'name': 'TopBar', 'active': false, 'components': [{ 'type': 'UITopBar' }] },
					{ 'name': 'Credits', 'position': [5,0,0],
					'components': [{ 'type': 'TweenPosition', 'from': [0,0,0], 'to': [0,10,0], 'duration': 2 }] }] }]
		}");
		EngineHost.SceneLoader = (name, additive) => ObjectBuilder.BuildScene((JArray)scenes[name]);
		// The boot scene holds the managers that GameSceneManager is built alongside; one Step
		// gives them a frame before GetInstance is called.
		ObjectBuilder.BuildScene(JArray.Parse(@"[
			{ 'name': 'InterventionManager', 'components': [{ 'type': 'InterventionManager' }] },
			{ 'name': 'TutorialManager', 'components': [{ 'type': 'TutorialManager' }] },
			{ 'name': 'Scene_Boot', 'components': [{ 'type': 'GameSceneManager' }] }]"));
		EngineHost.Step();
		GameSceneManager manager = GameSceneManager.GetInstance();
		List<string> log = new List<string>();

		// The screen's OnShow turns its camera's listener on.
		Application.LoadLevelAdditive("GameScene");
		GameObject screen = FindRoot("GameScene");
		AudioListener listener = screen.transform.Find("Camera").GetComponent<AudioListener>();
		// Turned off first, so that "listener=True" in the log can only come from the screen being
		// shown.
		listener.enabled = false;
		Func<string> screenState = () => "listener=" + listener.enabled;
		Record(screen, log, screenState);
		manager.GoToScreen("GameScene", null, ctrl => log.Add("active " + ctrl.name + " " + screenState()), null);

		// The credits, which the game opens as a popup: OnEnable publishes its top bar, OnSet restarts
		// the scroll from the top (x 5 -> 0), OnHide withdraws the top bar.
		Application.LoadLevelAdditive("UIScreen_Credits");
		GameObject popup = FindRoot("UIScreen_Credits");
		Transform scroll = popup.transform.Find("Credits");
		Func<string> popupState = () => "topBar=" + (UIScreen.GetTopBar() != null) + " x=" + scroll.localPosition.x;
		Record(popup, log, popupState);
		manager.ShowPopup("UIScreen_Credits", "data",
			ctrl => log.Add("active " + ctrl.name + " " + popupState()),
			ctrl => log.Add("deactive " + ctrl.name + " " + popupState()));
		Assert.True(manager.IsPopUpActive("UIScreen_Credits"));

		// Closing from the screen's own button; the Step lets the hide and the deactive callback
		// run before the log is checked.
		popup.GetComponent<UIScreen_Credits>().GoBackToMainMenu();
		EngineHost.Step();

		// Each enable comes before its active callback. By the time the popup is active, its
		// scroll has reset from 5 to 0. The top bar is withdrawn before OnDisable logs, and the
		// deactive callback comes last.
		Assert.Equal(new[] {
			"enable GameScene listener=False",
			"active GameScene listener=True",
			"enable UIScreen_Credits topBar=True x=5",
			"active UIScreen_Credits topBar=True x=0",
			"disable UIScreen_Credits topBar=False x=0",
			"deactive UIScreen_Credits topBar=False x=0",
		}, log);
		Assert.False(manager.IsAnyPopUpActive());
		Assert.False(popup.activeSelf);
		Assert.True(screen.activeSelf && listener.enabled);
		Assert.Equal("GameScene", manager.GetCurrentScreenID());
		Assert.Empty(EngineHost.Exceptions);
	}

	static void Record(GameObject root, List<string> log, Func<string> state)
	{
		OrderRecorder recorder = root.AddComponent<OrderRecorder>();
		recorder.log = log;
		recorder.state = state;
	}

	static GameObject FindRoot(string name)
	{
		// Returns the first root object with that name, skipping children that share it, or null
		// when there is none.
		foreach (GameObject go in EngineHost.AllGameObjects)
		{
			if (go.name == name && go.transform.parent == null)
			{
				return go;
			}
		}
		return null;
	}

	[Fact]
	public void GameDataKeepsProfileAndSettingsInOneMainFile()
	{
		EngineHost.Reset();
		string dataPath = NewDataPath();
		ObjectBuilder.BuildScene(JArray.Parse(@"[
			{ 'name': 'InterventionManager', 'components': [{ 'type': 'InterventionManager' }] },
			{ 'name': 'TutorialManager', 'components': [{ 'type': 'TutorialManager' }] },
			{ 'name': 'SGAchievementsManager', 'components': [{ 'type': 'SGAchievementsManager' }] },
			{ 'name': 'GameData', 'components': [{ 'type': 'GameData' }] }]"));
		GameData gameData = GameData.GetInstance();
		gameData.LoadAssets();
		gameData.LoadGameData();
		gameData.CreateNewProfile("Ayla");
		gameData.GetSettings().MusicVolume = 0.25f;
		gameData.GetSettings().IsSfxMuted = true;
		gameData.SaveSettings();

		// A second reset gives a new GameData instance; GAME_DATA_PATH still points at the same
		// folder, so it loads what the first instance saved.
		EngineHost.Reset();
		ObjectBuilder.BuildScene(JArray.Parse(@"[
			{ 'name': 'SGAchievementsManager', 'components': [{ 'type': 'SGAchievementsManager' }] },
			{ 'name': 'GameData', 'components': [{ 'type': 'GameData' }] }]"));
		GameData fresh = GameData.GetInstance();
		Assert.NotSame(gameData, fresh);
		fresh.LoadAssets();
		fresh.LoadGameData();

		// Only one file starting with save_main exists, so the new profile and the settings were
		// written together.
		Assert.Equal(new[] { "save_main.dat" }, Array.ConvertAll(Directory.GetFiles(dataPath, "save_main*"), Path.GetFileName));
		Assert.False(fresh.IsFirstPlayer());
		Assert.Equal(1, fresh.GetProfilesCount());
		Assert.Equal("Ayla", fresh.GetCurrentProfile().GetPlayerName());
		Assert.Equal(0.25f, fresh.GetSettings().MusicVolume);
		Assert.True(fresh.GetSettings().IsSfxMuted);
		Assert.Empty(EngineHost.Exceptions);
	}

	// What Popup_LevelResults does with a won level before it saves.
	static void AwardLevel(GameDataLevel levelData, LevelDef levelDef, int stars, EDifficulty difficulty)
	{
		// Winning at Normal unlocks the next difficulty of the same level; VeryHard has none above
		// it. The named unlock levels open only on the first completion, and stars are recorded on
		// every call.
		if (difficulty != EDifficulty.VeryHard && !levelData.IsLevelUnlocked(levelDef.GetID(), (int)difficulty + 1))
		{
			levelData.UnlockLevel(levelDef.GetID(), (int)difficulty + 1);
		}
		if (!levelData.IsLevelCompleted(levelDef.GetID()))
		{
			levelData.UnlockLevel(levelDef.GetUnlockLevels());
		}
		levelData.SetLevelCompleted(levelDef.GetID(), stars, (int)difficulty);
	}

	[Fact]
	public void WinningALevelUnlocksNextDifficultyAndNamedLevelsAndSurvivesSaveAndLoad()
	{
		EngineHost.Reset();
		NewDataPath();
		LevelDef first = (LevelDef)ObjectBuilder.BuildAsset(JObject.Parse(
			"{ 'type': 'LevelDef', 'm_id': 'S1F1', 'm_unlockLevels': ['S1F2', 'S1F3'] }"));
		GameDataLevel levelData = new GameDataLevel();
		Assert.True(levelData.IsLevelUnlocked("S1F1"));
		Assert.False(levelData.IsLevelUnlocked("S1F2"));

		// Normal with 2 stars unlocks Hard as well as S1F2 and S1F3. Normal again with 1 star
		// unlocks nothing new and leaves 2 stars stored. Hard with 3 stars unlocks VeryHard, so
		// the total is 2 + 3 = 5.
		AwardLevel(levelData, first, 2, EDifficulty.Normal);
		AwardLevel(levelData, first, 1, EDifficulty.Normal);
		AwardLevel(levelData, first, 3, EDifficulty.Hard);
		levelData.SetCurrentWorldID("Scene_Swamp");

		// Writes the level data and reads it back into a new GameDataLevel through the same save
		// file, so every check below is made on loaded values.
		SGSaveFile saveFile = new SGSaveFile("profile_test");
		saveFile.StartWrite();
		levelData.Save(saveFile);
		saveFile.EndWrite();
		GameDataLevel loaded = new GameDataLevel();
		saveFile.StartRead();
		loaded.Load(saveFile);
		saveFile.EndRead();

		Assert.True(loaded.IsLevelUnlocked("S1F1", (int)EDifficulty.VeryHard));
		Assert.True(loaded.IsLevelCompleted("S1F1"));
		Assert.Equal(2, loaded.GetLevelEarnedStars("S1F1", (int)EDifficulty.Normal));
		Assert.Equal(3, loaded.GetLevelEarnedStars("S1F1", (int)EDifficulty.Hard));
		Assert.Equal(5, loaded.GetLevelTotalEarnedStars("S1F1"));
		foreach (string next in new[] { "S1F2", "S1F3" })
		{
			Assert.True(loaded.IsLevelUnlocked(next, (int)EDifficulty.Normal));
			// Named unlocks open the next levels at Normal only; Hard waits for a win there.
			Assert.False(loaded.IsLevelUnlocked(next, (int)EDifficulty.Hard));
			Assert.False(loaded.IsLevelCompleted(next));
		}
		Assert.Equal("Scene_Swamp", loaded.GetCurrentWorldID());
	}
}
