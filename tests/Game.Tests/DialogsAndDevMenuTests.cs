/*
 * Drives the game through StartProcess.Run with command scripts built from reusable pieces: a
 * new-profile sequence, a level start and test-specific steps, with "quit" always appended. Each
 * test checks the printed output, then reads the profile save in the data folder to confirm what
 * was stored. A second run on the same folder shows what the player's next start sees, such as a
 * dialog that stays gone or currency that carried over.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Dialogs (interventions), tutorials and the dev menu, typed into the start as a player would.
public class DialogsAndDevMenuTests
{
	/// <summary>
	/// Goes from the main menu to a created profile by filling the name field before pressing the
	/// positive button; the typed name is the prefix that Profile searches for.
	/// </summary>
	static readonly string[] NewProfile =
	{
		"wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 1",
		"set Popup_CreateNewProfile m_input Bob", "click Popup_CreateNewProfilePositive OnClick", "wait 5",
	};

	/// <summary>
	/// The loading screen waits for a touch, so the script taps it after the load wait and then
	/// lets the level settle.
	/// </summary>
	static string[] Play(string level)
	{
		return new[] { "play " + level, "wait 8", "click UIScreen_Loading OnClickScreen", "wait 2" };
	}

	/// <summary>
	/// Flattens the parts in the order given and ends them with "quit", so every run closes itself;
	/// returns the full printed output.
	/// </summary>
	static string Run(string dataPath, params string[][] parts)
	{
		return StartProcess.Run(dataPath, parts.SelectMany(p => p).Concat(new[] { "quit" }).ToArray());
	}

	static JObject Profile(string dataPath)
	{
		// Single throws on zero or several matches, so each data folder must hold exactly one save
		// for this profile.
		string file = Directory.GetFiles(dataPath, "Bob_*.dat").Single();
		return JObject.Parse(File.ReadAllText(file));
	}

	static string Slider(string output, int index)
	{
		// Picks the index-th line (0-based) that reports the wave slider; ElementAt throws if the
		// output has fewer such lines, so each call needs a matching "show HUD".
		return output.Split('\n').Where(l => l.Contains("WaveProgressClassic slider=")).ElementAt(index).Trim();
	}

	[Fact]
	public void GameplayDialogShowsEachLinePausesTheBattleIsSavedAndNeverShowsAgain()
	{
		string data = StartProcess.NewDataPath();
		// The HUD is shown twice three seconds apart while the dialog is open, then the lines are
		// clicked through, and the HUD is shown again three seconds after the dialog closes.
		string output = Run(data, NewProfile, Play("S1F1"), new[]
		{
			"show Popup_Dialog", "show HUD", "wait 3", "show HUD",
			"click Popup_Dialog OnClick", "wait 1", "show Popup_Dialog",
			"click Popup_Dialog OnClick", "wait 1", "show Popup_Dialog",
			"click Popup_Dialog OnClick", "wait 1", "click Popup_Dialog OnClick", "wait 1", "show", "wait 3", "show HUD",
		});

		Assert.DoesNotContain("Exception", output);
		Assert.Contains("DialogCharacter_Peasant", output);
		Assert.Contains("DialogText \"Help! Monsters are coming out of the forest!\"", output);
		Assert.Contains("DialogText \"They will break down our wall!\"", output);
		Assert.Contains("DialogCharacter_Adonia", output);
		Assert.Contains("showing: Scene_Global, Gameplay_Base", output);
		// Paused while the dialog shows, running again once it closed.
		Assert.Equal(Slider(output, 0), Slider(output, 1));
		Assert.NotEqual(Slider(output, 1), Slider(output, 2));
		// A finished dialog sequence is stored as false in the interventions data.
		Assert.False((bool)Profile(data)["GameDataInterventions.Data"]["forest1_dialog2_seq"]);

		// Same data folder and no new-profile steps, because the profile already exists and Play
		// goes straight to the map.
		string again = Run(data, new[] { "wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 3" }, Play("S1F1"), new[] { "wait 3", "show" });
		Assert.Contains("showing: Scene_Global, Gameplay_Base", again);
		Assert.DoesNotContain("Popup_Dialog", again);
	}

	[Fact]
	public void TutorialsStartOnTheMapAndAfterTheSpellDialogAndAreSavedWhenFinished()
	{
		string data = StartProcess.NewDataPath();
		// Finishing the map tutorial and unlocking levels through the dev menu sends the player
		// back to the world, where a dialog appears; the spell tutorial follows the dialog in
		// S1F2.
		string output = Run(data, NewProfile, new[]
		{
			"show Scene_Forest", "click tutorial1_forest1_enter_village1 FinishTutorial",
			"click Scene_Forest GoToDevMenu", "wait 1", "click UIScreen_DevMenu UnlockLevels",
			"click UIScreen_DevMenu GoBackToWorldScreen", "wait 3",
			"show Popup_Dialog", "click Popup_Dialog OnClick", "wait 1", "click Popup_Dialog OnClick", "wait 1",
		}, Play("S1F2"), new[]
		{
			"wait 2", "show Popup_Dialog", "click Popup_Dialog OnClick", "wait 1", "click Popup_Dialog OnClick", "wait 1",
			"click tutorial10_forest2_cast_first_spell FinishTutorial", "wait 1",
		});

		Assert.Contains("clicked tutorial1_forest1_enter_village1.FinishTutorial", output);
		Assert.Contains("DialogText \"Well done, Adonia. More villages need your help.\"", output);
		Assert.Contains("DialogText \"You know a spell now.\"", output);
		Assert.Contains("clicked tutorial10_forest2_cast_first_spell.FinishTutorial", output);
		JObject profile = Profile(data);
		// Finished dialogs and tutorials are saved as false, while a tutorial that was never
		// reached keeps true.
		Assert.False((bool)profile["GameDataInterventions.Data"]["forest1_dialog9_seq"]);
		Assert.False((bool)profile["GameDataTutorials.Data"]["tutorial1_forest1_enter_village1"]);
		Assert.False((bool)profile["GameDataTutorials.Data"]["tutorial10_forest2_cast_first_spell"]);
		Assert.True((bool)profile["GameDataTutorials.Data"]["tutorial13_forest4_refill_mana"]);
	}

	[Fact]
	public void DevMenuGivesCurrencyAndExperienceTogglesSavingAndResetsShownOnTheTopBar()
	{
		string data = StartProcess.NewDataPath();
		// DisableSaving comes before the extra 10 hard currency, so the later profile checks show
		// whether that gift was stored.
		string output = Run(data, NewProfile, new[]
		{
			"click Scene_Forest GoToDevMenu", "wait 1",
			"click UIScreen_DevMenu GiveHardCurrency100", "click UIScreen_DevMenu GiveSoftCurrency1000",
			"click UIScreen_DevMenu GiveExp45", "click UIScreen_DevMenu LevelUp", "wait 1", "show DevMenuTopBar",
			"click UIScreen_DevMenu DisableSaving", "click UIScreen_DevMenu GiveHardCurrency10",
			"click UIScreen_DevMenu TogglePostProcessVignette", "show DevVignetteLabel",
		});
		Assert.Contains("DevVignetteLabel \"Toggle Vignette (OFF)\"", output);
		Assert.Contains("DevMenuSoftCurrencyLabel \"1000\"", output);
		Assert.Contains("DevMenuHardCurrencyLabel \"100\"", output);
		Assert.Contains("DevMenuLevelLabel \"2\"", output);
		JObject profile = Profile(data);
		// 100 rather than 110, because the gift given after DisableSaving was not written.
		Assert.Equal(100, (int)profile["GameDataPlayer.HardCurrency"]);
		Assert.Equal(2, (int)profile["GameDataPlayer.PlayerLevel"]);

		// The second run starts from the saved profile, turns dialogs off, unlocks levels and
		// plays S1F1 with 40 taps on Bug, 0.7 seconds apart. It continues past the results and
		// then resets the game data.
		output = Run(data, new[]
		{
			"wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 3", "click Scene_Forest GoToDevMenu", "wait 1",
			"click UIScreen_DevMenu DisableInterventions", "click UIScreen_DevMenu UnlockLevels",
			"click UIScreen_DevMenu GoBackToWorldScreen", "wait 3", "show", "show Forest_TopBar", "show Forest_MapLevels",
		}, Play("S1F1"), Enumerable.Range(0, 40).SelectMany(i => new[] { "tap Bug", "wait 0.7" }).ToArray(), new[]
		{
			"wait 10", "show LR_Title", "click LR_ContinueButton OnClick", "wait 6", "click UIScreen_Loading OnClickScreen", "wait 1",
			"click Scene_Forest GoToDevMenu", "wait 1", "click UIScreen_DevMenu ResetGameData", "wait 1", "show DevMenuTopBar",
		});
		// The 100 hard currency saved in the first run carries over to this start.
		Assert.Contains("Forest_HardCurrencyLabel \"100\"", output);
		// Unlock all shows on the map at once: all nine Forest nodes are unlocked.
		Assert.Equal(9, output.Split('\n').Count(l => l.StartsWith("    L_S1F") && l.EndsWith("_Unlocked")));
		Assert.DoesNotContain("Popup_Dialog", output);
		// With dialogs off, S1F1 lets the player shoot from the start, and tapping wins it.
		Assert.Contains("LR_Title \"Victory!\"", output);
		// After ResetGameData the top bar shows zero, and the save file holds the reset value too.
		Assert.Contains("DevMenuHardCurrencyLabel \"0\"", output);
		Assert.Equal(0, (int)Profile(data)["GameDataPlayer.HardCurrency"]);
	}
}
