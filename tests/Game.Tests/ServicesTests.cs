using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	// The start in this process, on a fresh data folder: a paid answer or an available ad must be the test's own call.
	static string BootInProcess()
	{
		string path = StartProcess.NewDataPath();
		Restart(path);
		return path;
	}

	// The same player's next start in this process.
	static void Restart(string path)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		GameStatics.Reset();
		Program.Boot();
	}

	static string Do(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
		{
			string line = Program.Execute(command);
			Assert.False(line.StartsWith("error"), command + ": " + line);
			output += line + "\n";
		}
		Assert.Empty(EngineHost.Exceptions);
		return output;
	}

	static void NewPlayer()
	{
		Do("wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 1", "click Popup_CreateNewProfilePositive OnClick", "wait 8");
	}

	static int Currency(ECurrencyType type)
	{
		return GameData.GetInstance().GetPlayerData().GetCurrency(type);
	}

	// Issue 17: the world's currency buttons open the rewards and premium-key popups; Follow opens its page, the
	// player leaves the app for it, and on coming back the offer is gone and paid once.
	[Fact]
	public void CurrencyButtonsOpenRewardsAndPremiumKey_FollowPaysOnceThePlayerReturns()
	{
		string data = StartProcess.NewDataPath();
		StartProcess.Run(data, "wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 1", "click Popup_CreateNewProfilePositive OnClick", "wait 2", "quit");
		string file = Array.Find(Directory.GetFiles(data, "*.dat"), f => !f.EndsWith("save_main.dat"));
		JObject save = JObject.Parse(File.ReadAllText(file));
		save["GameDataLevel.UnlockedLevels"]["S1F5A"] = 1;
		File.WriteAllText(file, save.ToString());

		string output = StartProcess.Run(data, "wait 6", "click UIScreen_MainMenu OnPressedPlay", "wait 2",
			"click Forest_SoftCurrencyButton OnClick", "wait 1", "click RewardFollowTwitter OnClick", "wait 1",
			"click Popup_Simple PressPositiveButton", "wait 1", "show", "return", "wait 1", "show Popup_ReceiveReward",
			"click Popup_ReceiveReward Close", "wait 1", "show Popup_Rewards", "leave", "return", "wait 1", "show",
			"click RewardsClose OnClick", "wait 1", "click Forest_HardCurrencyButton OnClick", "wait 1", "show",
			"click PremiumKeyClose OnClick", "wait 1", "show", "quit");
		string[] shows = output.Split('\n').Where(l => l.StartsWith("showing: ")).ToArray();

		Assert.DoesNotContain("Exception", output);
		Assert.Contains("OpenURL: https://twitter.example/page", output);
		Assert.Equal("showing: Scene_Global, Popup_Rewards, Scene_Forest", shows[0]);
		Assert.Contains("ReceiveRewardMessage \"You received 1500 gold!\"", output);
		Assert.Contains("RewardsSoftCurrencyLabel \"1500\"", output);
		Assert.DoesNotContain("RewardFollowTwitter\n", output);
		Assert.Equal("showing: Scene_Global, Popup_Rewards, Scene_Forest", shows[1]);
		Assert.Equal("showing: Scene_Global, Scene_Forest, Popup_PremiumKey", shows[2]);
		Assert.Equal("showing: Scene_Global, Scene_Forest", shows[3]);
		Assert.Equal(1500, (int)JObject.Parse(File.ReadAllText(file))["GameDataPlayer.SoftCurrency"]);
	}

	[Fact]
	public void RewardsPopupPaysLikeOnceAndVideoOnlyWhenWatched()
	{
		BootInProcess();
		NewPlayer();
		GameData.GetInstance().GetLevelData().UnlockLevel("S1F5A", 1);
		GameSceneManager.GetInstance().ShowPopup("Popup_Rewards");
		Do("wait 1");
		string offers = Do("show Popup_Rewards");
		Assert.Contains("RewardLikeFBPageAmount \"1500\"", offers);
		Assert.Contains("RewardFollowTwitterAmount \"1500\"", offers);
		Assert.Contains("RewardRateGameAmount \"3000\"", offers);
		Assert.DoesNotContain("RewardWatchVideo", offers);
		Assert.DoesNotContain("RewardTellFBFriend", offers);

		// Like: the page opens, and coming back to the game shows the reward popup once.
		int gold = Currency(ECurrencyType.SoftCurrency);
		Do("click Popup_Rewards FacebookLikeUs", "wait 1", "click Popup_Simple PressPositiveButton", "wait 1");
		Assert.Contains("https://facebook.example/page/", Application.OpenedUrls);
		Do("return", "wait 1");
		Assert.Contains("You received 1500 gold!", Do("show Popup_ReceiveReward"));
		Do("click Popup_ReceiveReward Close", "wait 1");
		Assert.DoesNotContain("Popup_ReceiveReward", Do("leave", "return", "wait 1", "show"));
		Assert.Equal(gold + 1500, Currency(ECurrencyType.SoftCurrency));
		Assert.DoesNotContain("RewardLikeFBPage", Do("show Popup_Rewards"));

		// Offline, the social offers are hidden.
		Do("click Popup_Rewards Close", "wait 1", "network none");
		GameSceneManager.GetInstance().ShowPopup("Popup_Rewards");
		Assert.DoesNotContain("RewardRateGame", Do("wait 1", "show Popup_Rewards"));

		// Video: offered after a lost game, paid once it is watched.
		Do("click Popup_Rewards Close", "wait 1", "network wifi");
		GameData.GetInstance().GetLevelData().UnlockLevel("S1F3_2A", 1);
		GameData.GetInstance().GetLevelResultData().GameSucceeded = false;
		GameSceneManager.GetInstance().ShowPopup("Popup_Rewards");
		Assert.Contains("RewardWatchVideoAmount", Do("wait 1", "show Popup_Rewards"));
		int crystals = Currency(ECurrencyType.HardCurrency);
		Do("click Popup_Rewards WatchRewardedVideo", "wait 1", "click Popup_Simple PressPositiveButton", "wait 1");
		Assert.Contains("crystals", Do("show Popup_ReceiveReward"));
		Assert.True(Currency(ECurrencyType.HardCurrency) > crystals);
		Assert.DoesNotContain("RewardWatchVideo", Do("show Popup_Rewards"));
	}

	[Fact]
	public void PremiumKeyUnpaidGivesNothingAndTestsPaidAnswerGivesKeyBonusAndBoosts()
	{
		string path = BootInProcess();
		NewPlayer();
		GameData data = GameData.GetInstance();
		data.GetLevelData().UnlockLevel("S1F3_2A", 1);
		data.GetLevelData().SetCurrentWorldID("Scene_Swamp");
		Assert.True(data.CanShowInterstitials() && data.CanShowCrossPromotion());
		int gold = Currency(ECurrencyType.SoftCurrency), crystals = Currency(ECurrencyType.HardCurrency);
		GameSceneManager.GetInstance().ShowPopup("Popup_PremiumKey");
		string popup = Do("wait 1", "show Popup_PremiumKey");
		Assert.Contains("PremiumKeySoftCurrency \"18000\"", popup);
		Assert.Contains("PremiumKeyHardCurrency \"900\"", popup);

		// Billing answers unpaid: no key, nothing paid, the popup stays.
		Do("click Popup_PremiumKey BuyPremiumKey", "wait 1");
		Assert.False(data.HasPremiumKey());
		Assert.Equal(gold, Currency(ECurrencyType.SoftCurrency));
		Assert.Contains("Popup_PremiumKey", Do("show"));

		// The test's own paid answer: the key, its bonus, +20% rewards, no interstitials or cross-promotion.
		AndroidInAppPurchaseManager.AnswerPaidForTests = true;
		Do("click Popup_PremiumKey BuyPremiumKey", "wait 1");
		Assert.True(data.HasPremiumKey());
		Assert.Equal(gold + 18000, Currency(ECurrencyType.SoftCurrency));
		Assert.Equal(crystals + 900, Currency(ECurrencyType.HardCurrency));
		Assert.Equal(1.2f, data.GetPlayerData().GetHardCurrencyRewardMultiplier(), 3);
		Assert.False(data.CanShowInterstitials() || data.CanShowCrossPromotion());
		Assert.Contains("The premium key is yours", Do("show Popup_Simple"));
		Do("click Popup_Simple PressPositiveButton", "wait 1", "quit");

		// Saved with the main save: the next start has the key.
		Restart(path);
		Do("wait 6");
		Assert.True(GameData.GetInstance().HasPremiumKey());
	}

	[Fact]
	public void InterstitialsKeepDailyCapAndWiFiRuleAndRewardedVideoPaysOnce()
	{
		string path = BootInProcess();
		NewPlayer();
		SGInterstitials interstitials = SGAdvertising.Interstitials;
		Supersonic.SetAdsAvailableForTests(false);
		interstitials.Load();
		Assert.False(interstitials.IsAvailable());

		// With the blank ads: three shows off Wi-Fi reach the daily cap of 3, kept in PlayerPrefs.
		Supersonic.SetAdsAvailableForTests(true);
		Do("network carrier");
		for (int i = 1; i <= 3; i++)
		{
			interstitials.Load();
			Assert.True(interstitials.IsAvailable());
			interstitials.Show();
			Assert.Equal(i, PlayerPrefs.GetInt("SGInterstitials.WatchedInterstitials"));
		}
		interstitials.Load();
		Assert.False(interstitials.IsAvailable());

		// On Wi-Fi the cap does not hold and the show is not counted.
		Do("network wifi");
		interstitials.Load();
		Assert.True(interstitials.IsAvailable());
		interstitials.Show();
		Assert.Equal(3, PlayerPrefs.GetInt("SGInterstitials.WatchedInterstitials"));

		// The rewarded video pays its callback once.
		int paid = 0;
		Assert.True(SGAdvertising.RewardedVideo.IsAvailable());
		SGAdvertising.RewardedVideo.Show(new EventDelegate(() => paid++));
		SGAdvertising.RewardedVideo.Show();
		Assert.Equal(1, paid);
		Do("quit");

		// The next start the same day keeps the count: off Wi-Fi the cap still holds.
		Restart(path);
		Do("wait 6", "network carrier");
		SGAdvertising.Interstitials.Load();
		Assert.False(SGAdvertising.Interstitials.IsAvailable());

		// A later day resets the count: the day that the first start kept is put one day back.
		Do("quit");
		long kept = long.Parse(PlayerPrefs.GetString("SGInterstitials.LastDailyCapDate"));
		PlayerPrefs.SetString("SGInterstitials.LastDailyCapDate", DateTime.FromBinary(kept).AddDays(-1).ToBinary().ToString());
		PlayerPrefs.Save();
		Restart(path);
		Do("wait 6", "network carrier");
		SGAdvertising.Interstitials.Load();
		Assert.True(SGAdvertising.Interstitials.IsAvailable());
	}

	[Fact]
	public void GooglePlaySignsInAtBootAndFromAchievementsScreen()
	{
		// A first player is signed in at boot, and it is remembered.
		string first = StartProcess.NewDataPath();
		string boot = StartProcess.Run(first, "wait 6", "quit");
		Assert.Contains("[GooglePlay] signed in (local)", boot);
		Assert.Contains("\"SGGooglePlayServicesManager.HasLoggenIn\": 1", File.ReadAllText(Path.Combine(first, "PlayerPrefs.json")));

		// A player who signed out is not signed in at boot, but is from the achievements screen's button.
		string second = StartProcess.NewDataPath();
		File.WriteAllText(Path.Combine(second, "PlayerPrefs.json"),
			"{ \"SGGooglePlayServicesManager.FirstTimeConnection\": 0, \"SGGooglePlayServicesManager.HasLoggenIn\": 0 }");
		string output = StartProcess.Run(second, "wait 6", "click UIScreen_MainMenu GoToAchievements", "wait 2",
			"show AchievementsCounter", "click UIScreen_Achievements OpenAchievements", "quit");
		int signIn = output.IndexOf("[GooglePlay] signed in (local)");
		Assert.True(signIn > output.IndexOf("AchievementsCounter \"0/56\""), output);
		Assert.True(output.IndexOf("[GooglePlay] achievements UI") > signIn, output);
		Assert.Contains("\"SGGooglePlayServicesManager.HasLoggenIn\": 1", File.ReadAllText(Path.Combine(second, "PlayerPrefs.json")));
	}

	[Fact]
	public void AchievementsProgressByGameCallsUnlockOnGooglePlaySaveAndShow()
	{
		string path = BootInProcess();
		NewPlayer();
		SGAchievementsManager manager = SGAchievementsManager.Instance;
		manager.IncrementProgress("kill_bugs1", 30);
		manager.IncrementProgress("complete_levels_max_stars1", 1);
		manager.IncrementProgress("kill_boss_forest", 1);
		Assert.Equal(2, manager.GetCompletedAchievementsCount());
		Assert.Null(GooglePlayManager.Instance.GetAchievement("CgkI_example_01"));
		Assert.Equal(GooglePlayAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement("CgkI_example_52").State);
		Assert.Equal(GooglePlayAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement("CgkI_example_22").State);

		// A timed achievement counts only within its time limit; late progress starts it again.
		GameObject timed = ObjectBuilder.BuildGameObject(Newtonsoft.Json.Linq.JObject.Parse(@"{ 'name': 'TimedAchievements', 'components': [{ 'type': 'SGAchievementsManager',
			'm_achievements': [{ 'm_ID': 'fast_kills', 'm_googleID': 'CgkI_timed', 'm_type': 'Timed', 'm_count': 3, 'm_timeLimit': 60 }] }] }"));
		SGAchievementsManager timedManager = timed.GetComponent<SGAchievementsManager>();
		timedManager.IncrementProgress("fast_kills", 2, 10f);
		timedManager.IncrementProgress("fast_kills", 0, 60f);
		timedManager.IncrementProgress("fast_kills", 2, 20f);
		Assert.Equal(0, timedManager.GetCompletedAchievementsCount());
		timedManager.IncrementProgress("fast_kills", 1, 30f);
		Assert.Equal(1, timedManager.GetCompletedAchievementsCount());
		Assert.NotNull(GooglePlayManager.Instance.GetAchievement("CgkI_timed"));

		// Saved with the main save; the next start shows each with its progress. A player signed out of
		// Google Play signs in from the screen, and what the account has unlocked completes the local one.
		Do("quit");
		PlayerPrefs.SetInt("SGGooglePlayServicesManager.HasLoggenIn", 0);
		PlayerPrefs.Save();
		Restart(path);
		string screen = Do("wait 6", "click UIScreen_MainMenu GoToAchievements", "wait 2", "show UIScreen_Achievements");
		Assert.Contains("AchievementsCounter \"2/56\"", screen);
		Assert.Contains("AchievementProgress \"30/100\"", screen);
		GooglePlayManager.Instance.UnlockAchievementById("CgkI_example_46");
		Do("click UIScreen_Achievements OpenAchievements");
		Assert.Equal(3, SGAchievementsManager.Instance.GetCompletedAchievementsCount());
	}

	[Fact]
	public void ResultsPopupOffersBlessingOnlyWhenVideoAvailable()
	{
		BootInProcess();
		NewPlayer();
		GameData.GetInstance().GetLevelData().UnlockLevel("S1F3_2A", 1);
		Supersonic.SetAdsAvailableForTests(false);
		string lost = LoseLevel("play S1F1");
		Assert.Contains("LR_RestartButton", lost);
		Assert.DoesNotContain("LR_VideoAdButton", lost);

		Supersonic.SetAdsAvailableForTests(true);
		string offer = LoseLevel("click LR_RestartButton OnClick");
		Assert.Contains("\"Watch a video for a blessing\"", offer);
		int crystals = Currency(ECurrencyType.HardCurrency);
		Do("click Popup_LevelResults WatchRewardedVideo", "wait 1", "click Popup_Simple PressPositiveButton", "wait 1");
		Assert.DoesNotContain("LR_VideoAdButton", Do("show Popup_LevelResults"));
		Assert.Contains("extra health in the next battle", Do("show Popup_Simple"));
		// The blessing is health alone: no crystals.
		Assert.Equal(crystals, Currency(ECurrencyType.HardCurrency));
	}

	// The loading screen waits for a touch; the player shoots no one and loses.
	static string LoseLevel(params string[] commands)
	{
		Do(commands);
		Do("wait 5", "click UIScreen_Loading OnClickScreen", "wait 2");
		while (GameObject.Find("Popup_Dialog") != null)
		{
			Do("click Popup_Dialog OnClick", "wait 1");
		}
		return Do("wait 45", "click Popup_LevelResults SkipStats", "show Popup_LevelResults");
	}
}
