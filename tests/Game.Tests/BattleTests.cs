using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The battle in Gameplay_Base (start/scenes.json) with the level's data, typed into the start as a player would.
public class BattleTests
{
	static readonly string[] NewPlayer =
	{
		"wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 1", "click Popup_CreateNewProfilePositive OnClick", "wait 8",
	};

	// The loading screen waits for a touch; on a first S1F1 the forest dialog then holds the first shot.
	static readonly string[] IntoS1F1 =
	{
		"play S1F1", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 2",
		"click Popup_Dialog OnClick", "wait 1", "click Popup_Dialog OnClick", "wait 1",
		"click Popup_Dialog OnClick", "wait 1", "click Popup_Dialog OnClick", "wait 1",
	};

	static string[] Repeat(int times, params string[] commands)
	{
		return Enumerable.Range(0, times).SelectMany(i => commands).ToArray();
	}

	static string[] Lines(string output)
	{
		return output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
	}

	static JObject GameSave(string dataPath)
	{
		string file = Directory.GetFiles(dataPath, "*.dat").First(f => !f.EndsWith("save_main.dat"));
		return JObject.Parse(File.ReadAllText(file));
	}

	// ---- the start in this process, where the battle's own objects can be looked at ----

	static void BootInProcess()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", StartProcess.NewDataPath());
		GameStatics.Reset();
		Program.Boot();
		Do(NewPlayer);
		// The levels these tests play are open, and S1F7A's dialog was seen.
		GameDataLevel levels = GameData.GetInstance().GetLevelData();
		levels.UnlockLevel("S1F1", (int)EDifficulty.Hard);
		levels.UnlockLevel("S1F7A", 1);
		levels.UnlockLevel("S4EF1", 1);
		InterventionManager.GetInstance().SetInterventionCompleted("forest7a_dialog1_seq");
	}

	static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			string line = Program.Execute(command);
			Assert.False(line.StartsWith("error"), command + ": " + line);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	static void GiveSkills(params string[] ids)
	{
		foreach (string id in ids)
		{
			GameData.GetInstance().GetPlayerData().GiveSkill(id);
		}
	}

	static T Field<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return (T)f.GetValue(target);
			}
		}
		throw new ArgumentException(name);
	}

	static List<AIEnemy> Enemies()
	{
		return Game.GetInstance().GetEnemies().Select(e => e.GetComponent<AIEnemy>()).ToList();
	}

	// Issue 6: an enemy walks, is shot dead, is counted by Game and pays its reward into the level result.
	[Fact]
	public void ShotEnemiesAreCountedAndPayTheirRewardIntoTheLevelResult()
	{
		string data = StartProcess.NewDataPath();
		string output = StartProcess.Run(data, NewPlayer.Concat(IntoS1F1).Concat(Repeat(45, "tap Bug", "wait 0.7"))
			.Concat(new[] { "wait 12", "show Popup_LevelResults", "click LR_ContinueButton OnClick", "wait 6", "click UIScreen_Loading OnClickScreen", "wait 1", "show", "quit" }).ToArray());
		string[] lines = Lines(output);

		Assert.DoesNotContain("Exception", output);
		Assert.Contains("  LR_Title \"Victory!\"", lines);
		// A first S1F1 won points the player at Continue; a first one lost, at Restart.
		Assert.Contains("  tutorial2_forest1_continue", lines);
		// S1F1: five bugs of 5 gold and 2 experience each.
		Assert.Contains("      LR_KillsValue \"5\"", lines);
		Assert.Contains("      LR_GoldValue \"25\"", lines);
		// The results' top bar counts up to the gold in the save.
		Assert.Contains("    LR_TopBarSoft \"25\"", lines);
		Assert.Contains("      LR_ExpValue \"10\"", lines);
		Assert.Equal("showing: Scene_Global, Scene_Forest", lines.Last(l => l.StartsWith("showing: ")));

		JObject save = GameSave(data);
		Assert.Equal(25, (int)save["GameDataPlayer.SoftCurrency"]);
		Assert.Equal(10, (int)save["GameDataPlayer.PlayerExperience"]);
		Assert.True((bool)save["GameDataLevel.CompletedLevels"]["S1F1"]);
		// The win unlocks S1F1 on Hard and the level after it, keeps the stars, and pays the total in crystals.
		Assert.Equal(2, (int)save["GameDataLevel.UnlockedLevels"]["S1F1"]);
		Assert.Equal(1, (int)save["GameDataLevel.UnlockedLevels"]["S1F1_2"]);
		Assert.InRange((int)save["GameDataLevel.EarnedStars"]["S1F1.1"], 1, 3);
		string total = lines.Last(l => l.StartsWith("      LR_TotalRewardValue ")).Split('"')[1];
		Assert.Equal(int.Parse(total), (int)save["GameDataPlayer.HardCurrency"]);
		JObject main = JObject.Parse(File.ReadAllText(Path.Combine(data, "save_main.dat")));
		Assert.Equal(5, (int)main["SGAchievementsManager.kill_bugs1.CurrentCount"]);
		Assert.Equal(5, (int)main["SGAchievementsManager.kill_total1.CurrentCount"]);
	}

	// Issue 16: one start plays battle after battle (locked ones are refused): a win then Continue, an exit from the pause menu, a loss then Continue;
	// each starts with its units, ends with its results and pays into the save.
	[Fact]
	public void BattlesInARowEachBeginWithTheirUnitsAndEndWithTheirResults()
	{
		string data = StartProcess.NewDataPath();
		string[] toMap = { "click LR_ContinueButton OnClick", "wait 6", "click UIScreen_Loading OnClickScreen", "wait 1", "show" };
		string[] replay = { "play S1F1", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 3" };
		string output = StartProcess.Run(data, NewPlayer.Concat(new[] { "play S1F7A", "play S1F1 Hard" }).Concat(IntoS1F1).Concat(Repeat(45, "tap Bug", "wait 0.7"))
			.Concat(new[] { "wait 12", "show Popup_LevelResults" }).Concat(toMap)
			.Concat(replay).Concat(new[] { "tap Bug", "click PauseButton OnClick", "wait 0.5", "click Popup_PauseMenu ExitGame",
				"wait 6", "click UIScreen_Loading OnClickScreen", "wait 1", "show" })
			.Concat(replay).Concat(new[] { "tap Bug", "wait 45", "show Popup_LevelResults" }).Concat(toMap).Concat(new[] { "quit" }).ToArray());
		string[] lines = Lines(output);

		Assert.DoesNotContain("Exception", output);
		// A new player's locked level and difficulty are refused.
		Assert.Contains("refused: S1F7A Normal is locked", lines);
		Assert.Contains("refused: S1F1 Hard is locked", lines);
		Assert.Equal(3, lines.Count(l => l == "showing: Scene_Global, Scene_Forest"));
		// Each battle after the first has a bug to shoot at.
		int[] plays = lines.Select((l, i) => l.StartsWith("play S1F1") ? i : -1).Where(i => i >= 0).ToArray();
		Assert.Equal(3, plays.Length);
		foreach (int play in plays.Skip(1))
		{
			Assert.StartsWith("tapped", lines.Skip(play).First(l => l.StartsWith("tapped") || l.StartsWith("error")));
		}
		Assert.Equal(new[] { "  LR_Title \"Victory!\"", "  LR_Title \"Defeat\"" }, lines.Where(l => l.StartsWith("  LR_Title ")));
		int[] totals = lines.Where(l => l.StartsWith("      LR_TotalRewardValue ")).Select(l => int.Parse(l.Split('"')[1])).ToArray();
		JObject save = GameSave(data);
		Assert.Equal(25, (int)save["GameDataPlayer.SoftCurrency"]);
		Assert.Equal(totals.Sum(), (int)save["GameDataPlayer.HardCurrency"]);
		Assert.Equal(4, totals[1]);
	}

	// Issue 9, job 3: play S1F1 takes the level's units and the difficulty's multipliers, sets the castle up from the skills,
	// shows the HUD and the equipped spell slots, drops the hidden world but keeps the main menu, and preloads the results and pause popups.
	[Fact]
	public void PlayS1F1SetsTheBattleUpFromTheLevelTheDifficultyAndTheSkills()
	{
		BootInProcess();
		GiveSkills("skill_wall3", "skill_moat", "spell_explosion1");
		Do("play S1F1 Hard", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 0.1");

		// S1F1: 5 bugs every 3 s; Hard: x1.4 units (7), x0.9 time (2.7 s).
		Game game = Game.GetInstance();
		EnemySpawner spawner = Field<EnemySpawner>(game, "m_spawner");
		Assert.Equal(7, game.GetNumberEnemiesToKill());
		Assert.Equal(7, spawner.TotalUnits);
		Assert.Equal(2.7f, spawner.SpawnTime, 3);
		Assert.Equal("Bug", spawner.EasyUnits.Single().name);
		Assert.Equal(EDifficulty.Hard, Game.GetSelectedLevelDifficulty());

		GameObject castle = GameObject.Find("Castle");
		Assert.NotNull(castle.transform.Find("CastleLevel3"));
		Assert.Null(castle.transform.Find("CastleLevel1"));
		Assert.Null(castle.transform.Find("Ballista1"));
		Assert.NotNull(GameObject.Find("Moat"));
		Assert.Null(castle.transform.Find("MoatBase/LavaDyke"));

		Assert.True(GameObject.Find("HUD").activeInHierarchy);
		Assert.NotNull(GameObject.Find("SpellSlot1"));
		Assert.Null(GameObject.Find("SpellSlot2"));
		SSSceneManager manager = GameSceneManager.GetInstance();
		Assert.Contains("Gameplay_Base", manager.m_CurrentStackScreen);
		Assert.DoesNotContain(EngineHost.AllGameObjects, go => go != null && go.name == "Scene_Forest");
		Assert.Contains(EngineHost.AllGameObjects, go => go != null && go.name == "UIScreen_MainMenu" && !go.activeSelf);
		Assert.Contains(EngineHost.AllGameObjects, go => go != null && go.name == "Popup_LevelResults" && go.transform.parent == null);
		Assert.Contains(EngineHost.AllGameObjects, go => go != null && go.name == "Popup_PauseMenu" && go.transform.parent == null);
	}

	// Issue 10, job 5: the pause button and the app going to the background open the pause menu and stop time; resume,
	// restart and exit to the world do what they say.
	[Fact]
	public void PauseStopsTimeAndTheMenuResumesRestartsAndExits()
	{
		BootInProcess();
		Do(IntoS1F1);
		Do("wait 2.5", "click PauseButton OnClick", "wait 0.1");
		Game game = Game.GetInstance();
		// After the opening dialogs one spawner loop runs: a bug at once and one 3 s later.
		Assert.Equal(2, game.GetNumberSpawnedEnemies());
		Assert.True(game.IsGamePaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Popup_PauseMenu", GameSceneManager.GetInstance().m_StackPopUp);
		Vector3 before = Enemies()[0].transform.position;
		Do("wait 2");
		Assert.Equal(before, Enemies()[0].transform.position);

		Do("click PM_ResumeButton OnClick", "wait 1");
		Assert.True(game.IsGameRunning());
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(GameSceneManager.GetInstance().m_StackPopUp);
		Assert.True(Enemies()[0].transform.position.x < before.x);

		Do("leave", "return");
		Assert.True(game.IsGamePaused());
		Do("wait 0.1", "click PM_RestartButton OnClick", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 2");
		Game restarted = Game.GetInstance();
		Assert.NotSame(game, restarted);
		Assert.True(restarted.IsGameRunning());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, restarted.GetNumberKilledEnemies());

		Do("click PauseButton OnClick", "wait 0.1", "click PM_ExitButton OnClick", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Scene_Forest", GameSceneManager.GetInstance().m_CurrentStackScreen);
		Assert.DoesNotContain("Gameplay_Base", GameSceneManager.GetInstance().m_CurrentStackScreen);
	}

	// Issue 10, job 6: the player's health gone loses; the base reward falls to a 2.5th with no health bonus and no star,
	// the results are awarded and saved, and restart plays the level again.
	[Fact]
	public void LosingCountsDownTheRewardsAndRestartPlaysTheLevelAgain()
	{
		string data = StartProcess.NewDataPath();
		string output = StartProcess.Run(data, NewPlayer.Concat(IntoS1F1)
			.Concat(new[] { "wait 45", "show Castle", "show Popup_LevelResults", "click LR_RestartButton OnClick", "wait 5", "show", "quit" }).ToArray());
		string[] lines = Lines(output);

		Assert.DoesNotContain("Exception", output);
		// The wall went through its destruction phases to the last one and its sections lost chunks.
		Assert.Contains("    DestructionPhase1_4", lines);
		Assert.DoesNotContain("    DestructionPhase1_1", lines);
		Assert.DoesNotContain(lines, l => l.Trim() == "Chunk1_1_1");
		Assert.Contains("        Chunk1_1_4", lines);
		Assert.Contains("  LR_Title \"Defeat\"", lines);
		Assert.Contains("  tutorial4_forest1_restart", lines);
		Assert.Contains("      LR_KillsValue \"0\"", lines);
		// S1F1 Normal pays 10; a loss keeps (int)(10 / 2.5) = 4.
		Assert.Contains("      LR_BaseRewardValue \"4\"", lines);
		Assert.Contains("      LR_HealthRewardValue \"0% = 0\"", lines);
		Assert.Contains("      LR_TotalRewardValue \"4\"", lines);
		Assert.Contains("      LR_Star1Inactive", lines);
		Assert.DoesNotContain("      LR_Star1Active", lines);
		Assert.Equal("showing: Scene_Global, UIScreen_Loading, Gameplay_Base", lines.Last(l => l.StartsWith("showing: ")));

		JObject save = GameSave(data);
		Assert.Equal(4, (int)save["GameDataPlayer.HardCurrency"]);
		Assert.Null(save["GameDataLevel.CompletedLevels"]["S1F1"]);
	}

	// Issue 10, job 1: the spawner sends easy, medium and hard units by the level's quotas from the spawn points, and the
	// boss on a first clear; they walk to the castle and hurt it.
	[Fact]
	public void WavesSpawnByTheQuotasThenTheBossAndWalkToTheCastle()
	{
		BootInProcess();
		Player.SetHealthBoost(1000);
		Do("play S1F7A", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 1");
		Vector3 first = Enemies().Single().transform.position;
		Assert.InRange(first.x, 25f, 28f);
		Assert.Contains(first.z, new[] { -6f, -3f, 0f, 3f, 6f });

		Do("wait 45");
		Game game = Game.GetInstance();
		Assert.Equal(12, game.GetNumberSpawnedEnemies());
		// 12 units of easy, medium and hard: 60/30/10 % is 7/3/1, the rest to easy; Demon is S1F7A's boss, and while it
		// lives the spawner keeps sending easy waves.
		EnemySpawner spawner = Field<EnemySpawner>(game, "m_spawner");
		Assert.Equal(new[] { 8, 3, 1 }, Field<int[]>(spawner, "m_numberSpawnedUnits"));
		Dictionary<string, int> spawned = Enemies().GroupBy(e => e.name).ToDictionary(g => g.Key, g => g.Count());
		Assert.True(spawned["Bug"] >= 8);
		Assert.Equal(3, spawned["Wasp"]);
		Assert.Equal(1, spawned["Skeleton"]);
		Assert.Equal("Demon", Enemies().Single(e => e.IsBoss()).name);

		// Melee units stand at the wall; the archer stops short and shoots; the castle loses health.
		Assert.True(Enemies().Count(e => e.name == "Bug" && e.transform.position.x < 3f) >= 6);
		Assert.InRange(Enemies().Single(e => e.name == "Skeleton").transform.position.x, 5f, 15f);
		Player player = game.GetPlayer();
		Assert.True(player.CurrentHealth < player.MaxHealth);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Issue 10, job 1: ranged enemies shoot the castle, healers heal the wounded near them, summoners summon.
	[Fact]
	public void ArchersShootHealersHealAndSummonersSummon()
	{
		BootInProcess();
		Player.SetHealthBoost(1000);
		Do("play S4EF1", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 14");
		Game game = Game.GetInstance();
		AIEnemy archer = Enemies().First(e => e.name == "Skeleton");
		AIEnemy healer = Enemies().First(e => e.name == "Ent");
		Assert.IsType<AIEnemyRange>(archer);
		Assert.IsType<AIEnemyHealer>(healer);

		bool shot = false;
		for (int i = 0; i < 20 && !shot; i++)
		{
			Do("wait 0.5");
			shot = UnityEngine.Object.FindObjectsOfType<Projectile>().Any(p => p.name == "EnemyArrow" && p.OwnerTag == "Enemy");
		}
		Assert.True(shot);
		Assert.True(game.GetPlayer().CurrentHealth < game.GetPlayer().MaxHealth);

		// A summoned Larva counts as one more enemy to kill.
		Do("wait 4");
		Assert.Contains(Enemies(), e => e.name == "Larva1");
		Assert.Equal(5 + Enemies().Count(e => e.name == "Larva1"), game.GetNumberEnemiesToKill());

		// The healer, once next to a wounded unit, brings it back up.
		archer.ApplyDamage(5, true);
		healer.transform.position = archer.transform.position + new Vector3(1, 0, 0);
		Do("wait 3");
		Assert.True(archer.CurrentHealth > archer.Health - 5);
	}

	// Issue 10, job 3: an equipped spell slot with enough mana places its marker; the touch casts it, spends the mana and starts
	// the cooldown; mana regenerates and the refill fills it.
	[Fact]
	public void ASpellSlotPlacesItsMarkerAndTheTouchCastsIt()
	{
		BootInProcess();
		GiveSkills("spell_explosion1", "spell_lightingstrike1", "spell_tornado1");
		Player.SetHealthBoost(1000);
		Do("play S1F7A", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 12");
		Player player = Game.GetInstance().GetPlayer();
		UISpellSlot slot = GameObject.Find("SpellSlot1").GetComponent<UISpellSlot>();
		Assert.Equal("spell_explosion1", slot.SpellDef.ID);
		Assert.Equal(25f, player.CurrentMana);

		// Three slots touched with the mana of two (each spell 10): one tap casts the two that the mana pays for.
		Do("click SpellSlot1 OnClick", "click SpellSlot2 OnClick", "click SpellSlot3 OnClick", "wait 0.1");
		Assert.NotNull(GameObject.Find("ExplosionMarker"));
		AIEnemy target = Enemies().First(e => e.name == "Bug");
		Do("tap Bug", "wait 0.1");
		// spell_explosion1: 10 mana, 10 s cooldown, 20 damage within the marker's radius.
		Assert.Null(GameObject.Find("ExplosionMarker"));
		Assert.NotNull(GameObject.Find("Explosion"));
		Assert.True(target.IsDead);
		Assert.True(Game.GetInstance().UsedSpell);
		Assert.True(slot.IsCooldown());
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UISpellSlot>().Count(s => s.IsCooldown()));
		Assert.InRange(player.CurrentMana, 5f, 5.2f);

		Do("click SpellSlot1 OnClick", "wait 0.1");
		Assert.Null(GameObject.Find("ExplosionMarker"));
		Do("wait 3");
		Assert.True(player.CurrentMana > 5.5f);
		// The refill opens at S1F3_2A and costs crystals (2 at level 1), which are saved; short of them it does nothing.
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		playerData.AddCurrency(ECurrencyType.HardCurrency, 3);
		Do("click ManaRefillButton OnClick");
		Assert.True(player.CurrentMana < player.MaxMana);
		GameData.GetInstance().GetLevelData().UnlockLevel("S1F3_2A", 1);
		playerData.AddCurrency(ECurrencyType.HardCurrency, -2);
		Do("click ManaRefillButton OnClick");
		Assert.True(player.CurrentMana < player.MaxMana);
		playerData.AddCurrency(ECurrencyType.HardCurrency, 2);
		Do("click ManaRefillButton OnClick");
		Assert.Equal(player.MaxMana, player.CurrentMana);
		Assert.Equal(1, playerData.GetCurrency(ECurrencyType.HardCurrency));
		Assert.Equal(1, (int)GameSave(Environment.GetEnvironmentVariable("GAME_DATA_PATH"))["GameDataPlayer.HardCurrency"]);
		Do("wait 8", "click SpellSlot1 OnClick", "wait 0.1");
		Assert.False(slot.IsCooldown());
		Assert.NotNull(GameObject.Find("ExplosionMarker"));

		// Cast on the tall boss, the spell lands where it stands and hurts it; the same slot touched again casts once, as its
		// cooldown starts with the first.
		Do("click SpellSlot1 OnClick", "wait 0.1");
		AIEnemy demon = Enemies().Single(e => e.IsBoss());
		float health = demon.CurrentHealth;
		Do("tap Demon", "wait 0.1");
		Assert.Equal(health - 20f, demon.CurrentHealth, 1);
		Assert.InRange(player.CurrentMana, player.MaxMana - 10f, player.MaxMana - 9.8f);

		// Regeneration (0.03 each 0.11 s) fills mana up to the maximum and no further.
		Do("wait 40");
		Assert.True(player.IsMaxMana());
	}

	// Issue 10, job 4: mines are laid and blow up under enemies, the lava dyke slows and burns, the ballista shoots, and the
	// the castle on the fifth wall holds.
	[Fact]
	public void MinesLavaAndBallistaHurtTheEnemies()
	{
		BootInProcess();
		GiveSkills("skill_wall5", "skill_ballista1", "skill_moat", "skill_lavadyke", "skill_mines3");
		Do("play S1F7A", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 1");
		// skill_mines3: 4 mines at once, of the skill's 30 damage, inside the spawner's box.
		TrapMine[] mines = UnityEngine.Object.FindObjectsOfType<TrapMine>();
		Assert.Equal(4, mines.Length);
		Assert.All(mines, m => Assert.Equal(30f, m.Damage));
		Assert.All(mines, m => Assert.InRange(m.transform.position.x, 5f, 13f));
		Assert.NotNull(GameObject.Find("CastleLevel5"));
		Assert.NotNull(GameObject.Find("Ballista1"));
		Assert.Null(GameObject.Find("Ballista2"));
		Assert.Null(GameObject.Find("Moat"));

		bool bolt = false, slowedInLava = false;
		for (int i = 0; i < 120; i++)
		{
			Do("wait 0.5");
			bolt |= UnityEngine.Object.FindObjectsOfType<Projectile>().Any(p => p.name == "BallistaBolt" && p.OwnerTag == "Player");
			// skill_moat: 20 % slower inside the dyke (x 1.5 to 4.5).
			slowedInLava |= Enemies().Any(e => !e.IsDead && e.transform.position.x < 4f && Math.Abs(e.CurrentSpeed - e.Speed * 0.8f) < 0.001f);
		}
		Assert.True(bolt);
		Assert.True(slowedInLava);
		Game game = Game.GetInstance();
		Assert.True(game.GetNumberKilledEnemies() >= 3);
		// skill_wall5 adds 200 health to the castle.
		Assert.Equal(250f, game.GetPlayer().MaxHealth);
	}

	// Issue 10, job 2: a tap shoots the weapon's arrows; multiple arrows, their damage shares and push-back follow the skills.
	[Fact]
	public void ATapShootsArrowsThatFollowThePlayersSkills()
	{
		BootInProcess();
		GameData.GetInstance().GetPlayerData().GiveSkill("skill_multiplearrows", 35);
		GiveSkills("skill_repeal");
		Player.SetHealthBoost(1000);
		Do("play S1F7A", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 8");
		Assert.NotNull(GameObject.Find("WeaponAttachment").transform.GetChild(0).GetComponent<Animation>().GetClip("Bow_Shooting"));

		Do("tap Bug", "wait 0.15");
		// Level 35 of multiple arrows: three arrows, the second at the skill's value in %, the third at half of it.
		Projectile[] arrows = UnityEngine.Object.FindObjectsOfType<Projectile>().Where(p => p.name == "Arrow").ToArray();
		Assert.Equal(3, arrows.Length);
		Assert.All(arrows, a => Assert.Equal("Player", a.OwnerTag));
		float share = SkillSystem.GetSkillValue("skill_multiplearrows");
		Assert.Equal(101f, share);
		List<float> damages = arrows.Select(a => a.Damage).OrderBy(d => d).ToList();
		Assert.InRange(damages[0], 4f * share / 200f, 6f * share / 200f);
		Assert.InRange(damages[1], 4f, 6f * share / 100f);
		Assert.InRange(damages[2], 4f, 6f * share / 100f);
		Assert.Single(arrows, a => Field<List<Effect>>(a, "m_effects").Any(e => e is EffectPushBack));

		// Taps on the nearest bug kill it, and it pays its reward.
		AIEnemy bug = Enemies().Where(e => e.name == "Bug").OrderBy(e => e.transform.position.x).First();
		for (int i = 0; i < 30 && !bug.IsDead; i++)
		{
			Do("tap Bug", "wait 0.7");
		}
		Assert.True(bug.IsDead);
		Do("wait 3");
		Assert.True(Game.GetInstance().GetNumberKilledEnemies() > 0);
		Assert.True(GameData.GetInstance().GetLevelResultData().EarnedSoftCurrency > 0);
	}

	// Issue 10, job 4: an arrow carrying an effect puts it on the enemy it hits: poison slows and ticks, freeze and stun hold the
	// enemy (freeze hurts on thaw), push-back shoves it away from the castle, instant death kills.
	[Fact]
	public void EffectsOnArrowsActForTheirDurations()
	{
		BootInProcess();
		Player.SetHealthBoost(1000);
		Do("play S1F7A", "wait 5", "click UIScreen_Loading OnClickScreen", "wait 14");
		string[] effects = { "EffectFreeze", "EffectStun", "EffectPushBack", "EffectPoison", "EffectInstantDeath" };
		List<AIEnemy> walking = Enemies().Where(e => !e.IsBoss() && e.name != "Skeleton" && e.transform.position.x > 4f).Take(3).ToList();
		List<AIEnemy> targets = walking.Concat(Enemies().Where(e => !e.IsBoss() && !walking.Contains(e)).Take(2)).ToList();
		Assert.Equal(5, targets.Count);
		Vector3[] at = new Vector3[5];
		for (int i = 0; i < 5; i++)
		{
			// What PlayerShooting does with an effect: the arrow carries the effect prefab's component to its hit.
			AIEnemy enemy = targets[i];
			Vector3 centre = enemy.transform.TransformPoint(((CapsuleCollider)enemy.collider).center);
			Projectile arrow = PoolBoss.SpawnInPool(((GameObject)Resources.Load("Prefabs/Projectiles/Arrow", typeof(GameObject))).transform, centre, Quaternion.identity).GetComponent<Projectile>();
			arrow.OwnerTag = "Player";
			arrow.AddEffect(((GameObject)Resources.Load("Prefabs/Effects/" + effects[i], typeof(GameObject))).GetComponent<Effect>());
			at[i] = enemy.transform.position;
		}
		Do("wait 0.5");
		AIEnemy frozen = targets[0], stunned = targets[1], pushed = targets[2], poisoned = targets[3], killed = targets[4];
		// EffectPoison: 0.5 slower, 1 damage a second for 4 s.
		Assert.Equal(poisoned.Speed - 0.5f, poisoned.CurrentSpeed, 3);
		Assert.Equal(AIState.State.Stuned, Field<AIState>(frozen, "m_currentState").GetState());
		// Held from the hit on (one frame of walking at most), where half a second of walking is a metre or more.
		Assert.InRange(frozen.transform.position.x, at[0].x - 0.2f, at[0].x);
		Assert.InRange(stunned.transform.position.x, at[1].x - 0.2f, at[1].x);
		Assert.True(pushed.transform.position.x > at[2].x);
		Assert.True(killed.IsDead);

		Do("wait 2");
		// EffectStun lasts 1.5 s, EffectFreeze 2 s and then deals 5.
		Assert.True(stunned.transform.position.x < at[1].x - 0.5f);
		Assert.Equal(frozen.Health - 5f, frozen.CurrentHealth);
		Do("wait 2.5");
		Assert.Equal(poisoned.Speed, poisoned.CurrentSpeed, 3);
		// A tick each second of the four, none lost to the frames that tick.
		Assert.Equal(poisoned.Health - 4f, poisoned.CurrentHealth);
	}
}
