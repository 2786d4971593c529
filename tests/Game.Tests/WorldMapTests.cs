/*
 * Tests the world map, mostly by running the start in another process through StartProcess and
 * checking what it prints and what it writes to the profile's save file. One test instead boots
 * in-process with Program.Boot and Program.Execute, so it can read the fog texture and the camera
 * directly. PlayerWith creates a profile with a scripted run, then edits the save JSON to set
 * unlocked and completed levels, the current world and the camera position before the run under
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class WorldMapTests
{
	/// <summary>
	/// From launch, presses Play on the main menu and waits for the map to appear, for a player
	/// whose profile already exists.
	/// </summary>
	static readonly string[] ToMap = { "wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 2" };

	// A player who made a profile in the start, with this progress put into its save (dialogs and tutorials done).
	static string PlayerWith(string world, string[] unlocked, string[] completed, float[] camera = null)
	{
		string data = StartProcess.NewDataPath();
		// The first run only creates the profile through its popup and then quits. The save file
		// it leaves is what gets edited below.
		StartProcess.Run(data, "wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 1",
			"set Popup_CreateNewProfile m_input Robin", "click Popup_CreateNewProfile CreateNewProfile",
			"click Popup_CreateNewProfile PressPositiveButton", "wait 2", "quit");
		// Every entry under these two keys is set to false.
		string file = SaveFile(data);
		JObject save = JObject.Parse(File.ReadAllText(file));
		foreach (string id in unlocked)
		{
			save["GameDataLevel.UnlockedLevels"][id] = 1;
		}
		foreach (string id in completed)
		{
			save["GameDataLevel.CompletedLevels"][id] = true;
		}
		save["GameDataLevel.CurrentWorldID"] = world;
		save["GameDataLevel.CameraPosition"] = new JArray(camera ?? new float[] { 0, 0, -8 });
		foreach (string key in new[] { "GameDataInterventions.Data", "GameDataTutorials.Data" })
		{
			foreach (JProperty done in ((JObject)save[key]).Properties())
			{
				done.Value = false;
			}
		}
		File.WriteAllText(file, save.ToString());
		return data;
	}

	static string SaveFile(string data)
	{
		// Single throws unless exactly one profile save matches the pattern.
		return Directory.GetFiles(data, "Robin_*.dat").Single();
	}

	static JObject Save(string data)
	{
		return JObject.Parse(File.ReadAllText(SaveFile(data)));
	}

	static void AssertAt(float x, float y, float z, Vector3 position)
	{
		Assert.True(Vector3.Distance(new Vector3(x, y, z), position) < 0.01f, "at " + position);
	}

	// In-process, where the fog texture can be looked at; the camera is dragged with the start's drag command.
	[Fact]
	public void ForestMap_ShowsHudLevelStatesAndFog_CameraRestoredDraggedWithinBoundsAndSaved()
	{
		string data = PlayerWith("Scene_Forest", new[] { "S1F1_2", "S1F2" }, new[] { "S1F1" }, new float[] { 5, 0, -6 });
		JObject save = Save(data);
		// Two stars on S1F1.1 should show Star2 but not Star3 on S1F1's marker.
		save["GameDataLevel.EarnedStars"] = new JObject { ["S1F1.1"] = 2 };
		File.WriteAllText(SaveFile(data), save.ToString());

		string oldPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		// The in-process program reads its data folder from this variable. It is restored in
		// finally, and GameStatics.Reset clears state left by earlier runs.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		GameStatics.Reset();
		try
		{
			Program.Boot();
			foreach (string command in ToMap)
			{
				Program.Execute(command);
			}

			Assert.Contains("Forest_LevelLabel \"1\"", Program.Execute("show Forest_HUD"));
			string levels = Program.Execute("show Forest_MapLevels");
			Assert.Contains("L_S1F1_Completed", levels);
			Assert.Contains("L_S1F1_Star2", levels);
			Assert.DoesNotContain("L_S1F1_Star3", levels);
			Assert.Contains("L_S1F2_Unlocked", levels);
			Assert.Contains("L_S1F7B_Locked", levels);

			// Fog: 32 tiles over x -20..20 and z -10..20; S1F1 at (-12, 2) is tile (6, 12), locked S1F7B at (12, 2) tile (25, 12).
			Texture2D fog = (Texture2D)typeof(SGFOWManager).GetField("m_fogTexture", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(SGFOWManager.Instance);
			// Tile (6,12) under the completed S1F1 is fully cleared (1), while the tile under
			// locked S1F7B stays fogged (0).
			Assert.Equal(1f, fog.GetPixel(6, 12).r, 2);
			Assert.Equal(0f, fog.GetPixel(25, 12).r, 2);

			Transform camera = Camera.main.transform;
			// The saved camera was (5,0,-6), but the map holds y at 20.
			AssertAt(5, 20, -6, camera.position);
			Program.Execute("drag -40 0");
			// A drag of -40 in x moves the camera 2 units, from x 5 to x 7.
			AssertAt(7, 20, -6, camera.position);
			Program.Execute("drag -1000 1000");
			// A huge drag is clamped at the map's bounds: x 10 and z -12.
			AssertAt(10, 20, -12, camera.position);

			// Leaving the map saves where its camera is.
			Program.Execute("play S1F1");
			Program.Execute("wait 3");
			// Compared as JSON text, which checks the three saved numbers in order.
			Assert.Equal(new JArray(10f, 20f, -12f).ToString(), Save(data)["GameDataLevel.CameraPosition"].ToString());
			Program.Execute("quit");
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", oldPath);
		}
	}

	[Fact]
	public void OpenGate_AsksThenTravelsToNextWorld_ClosedGate_OnlyShowsItsNotice()
	{
		string data = PlayerWith("Scene_Forest", new[] { "S1F1_2", "S1F2", "S2S1" }, new[] { "S1F1", "S1F1_2", "S1F7A" });
		string output = StartProcess.Run(data, ToMap.Concat(new[] { "tap Gate_Swamp", "show Popup_Simple", "click Popup_Simple PressPositiveButton",
			"wait 3", "click UIScreen_Loading OnClickScreen", "wait 2", "show", "show MapLevel_S1F1", "click Swamp_SettingsButton OnClick", "wait 0.5", "show", "quit" }).ToArray());
		Assert.Contains("Popup_SimpleMessage \"Travel to the Swamp?\"", output);
		// Confirming the popup loads the Swamp, and the Forest scene is no longer showing.
		Assert.Contains("showing: Scene_Global, Scene_Swamp\n", output);
		// The Forest's map went with its scene.
		Assert.Contains("error: no active object named MapLevel_S1F1", output);
		// The world's buttons reach its map script.
		Assert.Contains("showing: Scene_Global, Scene_Swamp, Popup_Settings\n", output);
		// Travelling through the gate also stores the new world in the save.
		Assert.Equal("Scene_Swamp", (string)Save(data)["GameDataLevel.CurrentWorldID"]);

		data = PlayerWith("Scene_Inferno", new[] { "S1F2", "S6I1" }, new[] { "S1F1", "S1F1_2" });
		// The Inferno's next-region gate has no destination. The positive button only closes the
		// notice, and the main-menu button then opens UIScreen_MainMenu.
		output = StartProcess.Run(data, ToMap.Concat(new[] { "tap Gate_NextRegion", "show Popup_Simple", "click Popup_Simple PressPositiveButton",
			"wait 3", "show", "click Inferno_MenuButton OnClick", "wait 1", "show", "quit" }).ToArray());
		Assert.Contains("Popup_SimpleMessage \"This region opens in the next update.\"", output);
		Assert.Contains("showing: Scene_Global, Scene_Inferno, UIScreen_MainMenu\n", output);
		// The notice has no negative button.
		Assert.DoesNotContain("Popup_SimpleNegative", output);
		Assert.Contains("showing: Scene_Global, Scene_Inferno\n", output);
		Assert.Equal("Scene_Inferno", (string)Save(data)["GameDataLevel.CurrentWorldID"]);
	}

	// Each world opens its gate by its own rule: the forest's needs S2S1 unlocked and S1F7A completed.
	[Theory]
	[InlineData("Scene_Forest", "S2S1", "Gate_Swamp", false)]
	[InlineData("Scene_Swamp", "S4EF1", "Gate_ElvenForest", true)]
	[InlineData("Scene_ElvenForest", "S5DF1", "Gate_DeadForest", true)]
	[InlineData("Scene_DeadForest", "S6I1", "Gate_Inferno", true)]
	[InlineData("Scene_DeadForest", "S5DF2A", "Gate_Inferno", false)]
	public void Gate_ShowsOnlyWhenItsWorldsRuleHolds(string world, string unlocked, string gate, bool isOpen)
	{
		// The world comes from the test data, and only the level in "unlocked" varies between
		// cases.
		string data = PlayerWith(world, new[] { "S1F2", unlocked }, new[] { "S1F1", "S1F1_2" });
		string output = StartProcess.Run(data, ToMap.Concat(new[] { "show " + world, "quit" }).ToArray());
		Assert.DoesNotContain("error", output);
		// The show output lists each active object on its own line indented by two spaces, so the
		// gate's line appears only when the gate is shown.
		Assert.Equal(isOpen, output.Contains("  " + gate + "\n"));
	}
}
