/*
 * Plays the game as a player would: each test starts it in a fresh data directory, types a list of
 * commands through StartProcess.Run, and checks the printed output lines and the JSON files saved
 * in that directory. Run joins several command groups into one start and fails the test on any
 * exception or error line. Some tests start twice on the same directory, so the second start shows
 * what the first one saved. The settings test also boots the game in this process, so it can call
 * GameSettings between commands.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// The boot and the main menu's jobs, typed into the start as a player would.
public class BootAndMenuTests
{
	/// <summary>
	/// Eight seconds reach the main menu: the boot test sees it at 1 + 4.3 + 2.7 = 8 s.
	/// </summary>
	static readonly string[] Boot = { "wait 8" };
	/// <summary>
	/// Assumes no profile exists yet: Play then opens the create-profile popup, whose input is set
	/// to Ann before it is confirmed.
	/// </summary>
	static readonly string[] FirstPlayAsAnn =
	{
		"click UIScreen_MainMenu OnPressedPlay", "wait 1",
		"set Popup_CreateNewProfile m_input Ann", "click Popup_CreateNewProfilePositive OnClick", "wait 2",
	};

	/// <summary>
	/// The groups are flattened in order into one command list for a single start, so one test can
	/// chain Boot, FirstPlayAsAnn and its own steps.
	/// </summary>
	static string Run(string dataPath, params string[][] parts)
	{
		string output = StartProcess.Run(dataPath, parts.SelectMany(p => p).ToArray());
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	/// <summary>
	/// Trimming the trailing carriage return lets lines compare equal whether the output ends lines
	/// with \n or \r\n.
	/// </summary>
	static string[] Lines(string output)
	{
		return output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
	}

	// One world shown, holding one S1F1 node in the given state.
	static void AssertOneForestMapShowing(string output, string s1f1State)
	{
		string[] lines = Lines(output);
		Assert.Contains("showing: Scene_Global, Scene_Forest", lines);
		// The dump of Scene_Forest is its header line plus the indented lines after it. Only the
		// first such dump in the output is read.
		string[] tree = lines.SkipWhile(l => l != "Scene_Forest").TakeWhile(l => l == "Scene_Forest" || l.StartsWith(" ")).ToArray();
		// Exactly one S1F1 node means the map was not built a second time next to the first.
		Assert.Single(tree, l => l.Trim() == "MapLevel_S1F1");
		Assert.Contains(tree, l => l.Trim() == s1f1State);
	}

	/// <summary>
	/// The file name is given without its extension; .dat is added here.
	/// </summary>
	static JObject Save(string dataPath, string file)
	{
		return JObject.Parse(File.ReadAllText(Path.Combine(dataPath, file + ".dat")));
	}

	[Fact]
	public void BootFadesTheLogoConnectsLoadsAndOpensTheMainMenuOverTheForest()
	{
		string output = Run(StartProcess.NewDataPath(), new[] { "wait 1", "show Scene_Boot", "show", "wait 4.3", "show Scene_Boot", "show", "wait 2.7", "show", "quit" });
		// Each "show Scene_Boot" prints that name and then its shown children. At 1 s the next
		// line is the logo; at 5.3 s it is already the following "show", so the boot scene lists
		// no child.
		string[] lines = Lines(output);

		Assert.Contains("[GooglePlay] signed in (local)", lines);
		// The logo is on while it fades in and out, and off once the loading screen is up.
		Assert.Equal(new[] { "  Logo", "showing: Scene_Boot, Scene_Global, UIScreen_Loading" }, lines.Where((l, i) => i > 0 && lines[i - 1] == "Scene_Boot").ToArray());
		Assert.Equal("showing: Scene_Global, Scene_Forest, UIScreen_MainMenu", lines.Last(l => l.StartsWith("showing: ")));
	}

	[Fact]
	public void FirstPlayCreatesAProfileWithTheDefaultBowAndCancelCreatesNone()
	{
		string data = StartProcess.NewDataPath();
		// The first Play is closed with back before any profile exists, so the menu must come back
		// unchanged before FirstPlayAsAnn makes the real profile.
		string output = Run(data, Boot, new[]
		{
			"click UIScreen_MainMenu OnPressedPlay", "wait 1", "show",
			"back", "wait 1", "show", "show MainMenuButtons",
		}, FirstPlayAsAnn, new[] { "show", "show MapLevel_S1F1", "quit" });
		// Only the "showing:" lines, in order: popup open, after back, after Ann's profile is
		// made.
		string[] shows = Lines(output).Where(l => l.StartsWith("showing: ")).ToArray();

		Assert.Equal("showing: Scene_Global, Scene_Forest, UIScreen_MainMenu, Popup_CreateNewProfile", shows[0]);
		Assert.Equal("showing: Scene_Global, Scene_Forest, UIScreen_MainMenu", shows[1]);
		Assert.Contains("  PlayButton", Lines(output));
		Assert.Equal("showing: Scene_Global, Scene_Forest", shows[2]);
		// The map, built before the profile existed, shows its S1F1 unlocked once the profile is made.
		Assert.Contains("  L_S1F1_Unlocked", Lines(output));

		JObject main = Save(data, "save_main");
		// One profile shows that the cancelled popup saved none.
		Assert.Equal(1, (int)main["GameData.ProfilesCount"]);
		Assert.Equal("Ann", (string)main["GameData.Profile0.PlayerName"]);
		// The profile's own save file is named in the main save.
		JObject profile = Save(data, (string)main["GameData.Profile0.SaveFileName"]);
		Assert.Equal(1, (int)profile["Inventory.Weapons"]["bow_default"]);
		Assert.Equal("bow_default", (string)profile["Inventory.EquippedWeaponID"]);
		Assert.NotNull(profile["GameDataLevel.UnlockedLevels"]["S1F1"]);
	}

	[Fact]
	public void ProfilesPopupListsSelectsDeletesAndGoesBack()
	{
		string data = StartProcess.NewDataPath();
		string output = Run(data, Boot, FirstPlayAsAnn, new[]
		{
			"click Forest_MenuButton OnClick", "wait 1", "click UIScreen_MainMenu ShowProfiles", "wait 1",
			"click NewProfileEntry(Clone) OnClick", "wait 0.5", "set Popup_CreateNewProfile m_input Bob",
			"click Popup_CreateNewProfilePositive OnClick", "wait 2", "click UIScreen_Loading OnClickScreen", "wait 1",
			"show", "show Scene_Forest", "quit",
		});
		// Bob's file name starts with his name, and Single fails if the second profile wrote no
		// file or more than one.
		string bobFile = Directory.GetFiles(data, "Bob_*.dat").Single();
		AssertOneForestMapShowing(output, "L_S1F1_Unlocked");
		string annFile = Directory.GetFiles(data, "Ann_*.dat").Single();
		JObject ann = JObject.Parse(File.ReadAllText(annFile));
		// Marking S1F1 completed in Ann's file lets the second start tell Ann's map from Bob's by
		// the node's state.
		ann["GameDataLevel.CompletedLevels"]["S1F1"] = true;
		File.WriteAllText(annFile, ann.ToString());

		// Entry [1] is Ann, as the grid lists Bob first. Once Ann is selected she is the current
		// profile, so the delete goes to Bob's entry and is confirmed in Popup_Simple.
		output = Run(data, Boot, new[]
		{
			"click UIScreen_MainMenu ShowProfiles", "wait 1", "show ProfilesGrid",
			"click Popup_Profiles SelectProfile ProfileEntry(Clone)[1]", "wait 2",
			"click UIScreen_Loading OnClickScreen", "wait 1", "show", "show Scene_Forest",
			"click Forest_MenuButton OnClick", "wait 1", "click UIScreen_MainMenu ShowProfiles", "wait 1",
			"click ProfileEntry(Clone)/ProfileDelete OnClick", "wait 0.5", "show Popup_Simple",
			"click Popup_SimplePositive OnClick", "wait 0.5", "show ProfilesGrid",
			"click ProfilesBack OnClick", "wait 1", "show", "quit",
		});
		string[] lines = Lines(output);

		// Bob (the current one, no delete button), Ann, and one new-profile slot; Ann is selected and
		// Bob deleted, leaving Ann and two slots.
		int first = Array.IndexOf(lines, "ProfilesGrid");
		// Names are read from the first grid dump only, up to the next click, and the quoted name
		// is the last word of each line.
		Assert.Equal(new[] { "\"Bob\"", "\"Ann\"" }, lines.Skip(first).TakeWhile(l => !l.StartsWith("click")).Where(l => l.Contains("ProfileName")).Select(l => l.Split(' ').Last()));
		// Ann's own map, rebuilt in place of Bob's.
		AssertOneForestMapShowing(output, "L_S1F1_Completed");
		Assert.Contains("  Popup_SimpleTitle \"Delete profile\"", lines);
		int second = Array.LastIndexOf(lines, "ProfilesGrid");
		// Counts slots in the dump taken after the deletion, again stopping at the next click.
		Assert.Equal(2, lines.Skip(second).TakeWhile(l => !l.StartsWith("click")).Count(l => l.Contains("NewProfileEntry(Clone)")));
		// Deleting removes Bob's save file from disk, not only his entry from the list.
		Assert.False(File.Exists(bobFile));
		Assert.Equal("showing: Scene_Global, UIScreen_MainMenu, Scene_Forest", lines.Last(l => l.StartsWith("showing: ")));
		JObject main = Save(data, "save_main");
		Assert.Equal(1, (int)main["GameData.ProfilesCount"]);
		// Ann, selected before the deletion, stays the current profile in the main save.
		Assert.Equal("Ann", (string)main["GameData.CurrentProfile.PlayerName"]);
	}

	[Fact]
	public void QuitSavesAndTheNextStartLoadsProfileLevelsAndSettings()
	{
		string data = StartProcess.NewDataPath();
		Run(data, Boot, FirstPlayAsAnn, new[]
		{
			"click Forest_SettingsButton OnClick", "wait 0.5",
			"set Popup_Settings m_musicSlider 0.3", "click SettingsClose OnClick", "quit",
		});
		// The current profile's file is looked up through the main save, as its name is not known
		// in advance.
		JObject before = Save(data, (string)Save(data, "save_main")["GameData.CurrentProfile.SaveFileName"]);
		// Quitting from the map disables it, which saves where its camera stands.
		Assert.Equal("[0.0,20.0,-8.0]", before["GameDataLevel.CameraPosition"].ToString(Newtonsoft.Json.Formatting.None));

		// This start makes no profile, so anything it shows about Ann comes from the files the
		// first start saved.
		string output = Run(data, Boot, new[]
		{
			"show MainMenuButtons", "click UIScreen_MainMenu OpenSettings", "wait 0.5", "show MusicSlider",
			"click SettingsClose OnClick", "click UIScreen_MainMenu OnPressedPlay", "wait 2", "show", "quit",
		});
		string[] lines = Lines(output);

		// With Ann's profile saved, the main menu lists a profiles button.
		Assert.Contains("  ProfilesButton", lines);
		Assert.Contains("MusicSlider slider=0.3", lines);
		Assert.Equal("showing: Scene_Global, Scene_Forest", lines.Last(l => l.StartsWith("showing: ")));
		JObject after = Save(data, (string)Save(data, "save_main")["GameData.CurrentProfile.SaveFileName"]);
		Assert.Equal("Ann", (string)after["GameDataPlayer.PlayerName"]);
		// Quitting from the map saves again, so equal values show that the loaded profile was
		// written back unchanged.
		foreach (string key in new[] { "GameDataPlayer.SoftCurrency", "GameDataPlayer.HardCurrency", "GameDataLevel.UnlockedLevels", "Inventory.Weapons" })
		{
			Assert.Equal(before[key].ToString(), after[key].ToString());
		}
	}

	[Fact]
	public void MainMenuOpensCreditsAchievementsSettingsAndTheSocialPages()
	{
		// Offline, the achievements button gives a popup, and wifi is set again before the social
		// buttons. Each social button leaves the app, and "return" brings it back.
		string output = Run(StartProcess.NewDataPath(), Boot, new[]
		{
			"click CreditsButton OnClick", "wait 1", "show", "back", "wait 1", "show",
			"click AchievementsButton OnClick", "wait 1", "show", "show AchievementsCounter", "back", "wait 1", "show", "back", "wait 1", "show",
			"network none", "click AchievementsButton OnClick", "wait 1", "show Popup_Simple", "click Popup_SimplePositive OnClick", "wait 1", "network wifi",
			"click SettingsButton OnClick", "wait 0.5", "show", "click SettingsClose OnClick", "wait 0.5",
			"click TwitterButton OnClick", "return", "click FacebookButton OnClick", "return", "show", "quit",
		});
		string[] lines = Lines(output);

		Assert.Contains("showing: Scene_Global, Scene_Forest, UIScreen_MainMenu, UIScreen_Credits", lines);
		// The back key closes the credits and the achievements; the main menu ignores it.
		Assert.Equal(3, lines.Count(l => l == "pressed back"));
		// The showing line two lines after each back is the bare main menu, for all three of them.
		Assert.Equal(3, lines.Where((l, i) => i > 1 && lines[i - 2] == "pressed back" && l == "showing: Scene_Global, Scene_Forest, UIScreen_MainMenu").Count());
		// Offline, the achievements button says the connection is down.
		Assert.Contains("  Popup_SimpleTitle \"Connection down\"", lines);
		Assert.Contains(lines, l => l.StartsWith("showing: ") && l.Contains("UIScreen_Achievements"));
		// A fresh data directory has no achievement earned.
		Assert.Contains("AchievementsCounter \"0/56\"", lines);
		Assert.Contains(lines, l => l.StartsWith("showing: ") && l.Contains("Popup_Settings"));
		Assert.Contains("OpenURL: https://twitter.com/ExampleDev", lines);
		Assert.Contains("OpenURL: https://www.facebook.com/ExampleDevPage/", lines);
		Assert.Equal("showing: Scene_Global, Scene_Forest, UIScreen_MainMenu", lines.Last(l => l.StartsWith("showing: ")));
	}

	[Fact]
	public void SettingsTogglesAndSlidersSetTheAudioAndAreSaved()
	{
		string data = StartProcess.NewDataPath();
		// Music is muted with its toggle and the sfx slider set to 0.4, then the popup is opened
		// again to show what it kept.
		string output = Run(data, Boot, new[]
		{
			"click SettingsButton OnClick", "wait 0.5",
			"click MusicToggle OnClick", "set Popup_Settings m_sfxSlider 0.4", "click SettingsClose OnClick", "wait 0.5",
			"click SettingsButton OnClick", "wait 0.5", "show Popup_Settings", "quit",
		});
		string[] lines = Lines(output);

		Assert.Contains("[MasterAudio] playlist volume 1 muted, master volume 1", lines);
		// The master volume follows the sfx slider to 0.4 while the music stays muted.
		Assert.Contains("[MasterAudio] playlist volume 1 muted, master volume 0.4", lines);
		Assert.Contains("    MusicOff \"Music: off\"", lines);
		// With the music muted, its slider shows 0.
		Assert.Contains("  MusicSlider slider=0", lines);
		Assert.Contains("  SfxSlider slider=0.4", lines);
		JObject main = Save(data, "save_main");
		Assert.True((bool)main["GameDataSettings.IsMusicMuted"]);
		Assert.Equal(0.4f, (float)main["GameDataSettings.SfxVolume"], 3);
		// TPSMode was never touched and is saved as false.
		Assert.False((bool)main["GameDataSettings.TPSMode"]);

		// In this process: what another settings popup (the pause menu's) set meanwhile shows on the next opening, and
		// the sliders do not write it back: music at 0.35 muted stays 0.35, and turning it on gives 0.35.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		GameStatics.Reset();
		Program.Boot();
		Program.Execute("wait 8");
		Program.Execute("click SettingsButton OnClick");
		Program.Execute("click MusicToggle OnClick");
		Program.Execute("click SettingsClose OnClick");
		// These calls do what the pause menu's settings popup would do while this popup is closed:
		// volume 0.35, muted.
		GameSettings.SetMusicVolume(0.35f);
		GameSettings.SetMusicMuted(true);
		Program.Execute("wait 0.5");
		Program.Execute("click SettingsButton OnClick");
		// Reopening the popup reads 0.35 and does not write its muted slider value back.
		Assert.Equal(0.35f, GameSettings.GetMusicVolume(), 3);
		Program.Execute("click MusicToggle OnClick");
		// Turning the music on brings back the stored 0.35, not 0.
		Assert.Equal(0.35f, GameSettings.GetMusicVolume(), 3);
		Assert.False(GameSettings.IsMusicMuted());
	}

	[Fact]
	public void LanguageChosenInSettingsIsStoredAndLabelsReadIt()
	{
		string data = StartProcess.NewDataPath();
		Run(data, Boot, FirstPlayAsAnn, new[]
		{
			"click Forest_MenuButton OnClick", "wait 1", "click UIScreen_MainMenu OpenSettings", "wait 0.5",
			"set Popup_Settings m_languagePopup Deutsch", "click SettingsClose OnClick", "quit",
		});
		string output = Run(data, Boot, new[]
		{
			"click SettingsButton OnClick", "wait 0.5", "show LanguagePopup", "click SettingsClose OnClick",
			"click UIScreen_MainMenu ShowProfiles", "wait 1", "show ProfilesGrid",
			"click ProfileEntry(Clone)/ProfilePlay OnClick", "wait 1", "show TipLabel", "quit",
		});
		string[] lines = Lines(output);

		// The language is stored in PlayerPrefs.json under its full name, not in save_main.
		Assert.Equal("German (Germany)", (string)JObject.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")))["SGLocalisation.DefaultLanguage"]);
		Assert.Contains("LanguagePopup list=Deutsch", lines);
		// The profile entry's level label is drawn in German, so labels read the stored language
		// on the next start.
		Assert.Contains("    ProfileLevel \"Stufe: 1\"", lines);
		// The tips have no German text: the loading screen shows one in English.
		Assert.Contains(lines, l => l.StartsWith("TipLabel \"") && l.Length > "TipLabel \"\"".Length && !l.Contains("TIP_"));
	}
}
