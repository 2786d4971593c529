/*
 * Builds the rewards popup. On enable it hides every reward row, then shows and prices each row
 * that IsRewardAvailable allows, scaling the soft-currency amounts from a tier picked by which
 * levels are unlocked. A button handler stores the pending amount and type in m_currencyReward and
 * m_currencyRewardType and opens a confirmation popup. The social and rating grant methods add
 * currency at once and record m_currentAction; OnApplicationFocus later hides that row and shows
 * the reward popup. Video rewards are granted in OnRewardedVideoFinished and invite rewards in
 * OnFBInviteRequestCompleteAction, and the reward popup's callback refreshes the top bar.
 */
using System;
using UnityEngine;

public class Popup_Rewards : Popup
{
	/// <summary>
	/// Copies the serialized invite cap into a static so the static IsRewardAvailable can read it,
	/// and clears the watched-video flag so a video reward can be offered again after each Awake.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		Popup_Rewards.s_maxFBInvites = this.m_maxFBInvites;
		Popup_Rewards.s_isWatchedVideo = false;
	}

	private void OnEnable()
	{
		base.OnEnable();

        // Reset currency reward values.
		this.m_currencyReward = 0;
		this.m_maxCurrencyReward = 0;
		// Clearing the pending action means a focus change from before this popup opened neither
		// hides a row nor shows a reward popup.
		this.m_currentAction = Popup_Rewards.EReward.None;

        // Turn off all rewards by default.
		this.m_watchVideo.SetActive(false);
		this.m_inviteFriends.SetActive(false);
		this.m_likeFBPage.SetActive(false);
		this.m_followTwitter.SetActive(false);
		this.m_tellFBFriend.SetActive(false);
        this.m_rateGame.SetActive(false);

		GameData gameData = GameData.GetInstance();
		// With no game data or no loaded save it returns here, leaving every row hidden.
		if (gameData == null || gameData.IsGameSaveLoaded() == false)
		{
			return;
		}

		GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
		GameDataLevel gameDataLevel = gameData.GetLevelData();

        // Computed once, and every soft-currency row below scales from it. With a base of 1500:
        // like and follow give 1500, tell friend gives 2250, rate gives 3000, and invites give 30
        // per friend.
        int baseSoftCurrencyReward = this.GetBaseSoftCurrencyReward();
        LevelDef furthestLevel = null;

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo) == true)
		{
			furthestLevel = gameDataLevel.GetFurthestUnlockedLevel();
			if(furthestLevel != null)
			{
				// Integer division, so a NormalReward of 75 gives 37. The type set here is
				// overwritten by whichever button handler runs later.
				this.m_watchVideoReward = furthestLevel.NormalReward / 2;
				this.m_currencyRewardType = ECurrencyType.HardCurrency;
				this.m_watchVideoRewardLabel.text = this.m_watchVideoReward.ToString();

				this.m_watchVideo.SetActive(true);
			}
		}

		// Reset the invited friends count.
		int invitedFriendsCount;
		// Compares only the calendar dates of local time, so the invite counter resets on the
		// first visit of a later day. This must run before the InviteFriends check so that a
		// player who hit the cap on an earlier day sees the row again.
		DateTime now = DateTime.Now;
		if (now.Date > gameDataPlayer.LastTimeVisitedRewards.Date)
		{
			gameDataPlayer.LastTimeVisitedRewards = DateTime.Now;
			gameDataPlayer.SetInvitedFriendsCount(0);
		}

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.InviteFriends) == true)
		{
			invitedFriendsCount = gameDataPlayer.GetInvitedFriendsCount();
            // Example with base 1500 and cap 100: 1500 / 50 = 30 per friend, and with 40 already
            // invited the label shows (100 − 40) × 30 = 1800, the most still earnable today.
            this.m_inviteFriendsReward = baseSoftCurrencyReward / 50;
            this.m_inviteFriendsRewardMax = (this.m_maxFBInvites - invitedFriendsCount) * this.m_inviteFriendsReward;
            this.m_inviteFriendsRewardLabel.text = this.m_inviteFriendsRewardMax.ToString();

			this.m_inviteFriends.SetActive(true);
		}

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook) == true)
		{
			this.m_likeFBPageReward = baseSoftCurrencyReward;
			this.m_likeFBPageRewardLabel.text = this.m_likeFBPageReward.ToString();

			this.m_likeFBPage.SetActive(true);
		}

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend) == true)
		{
			// The cast truncates the float product, so 1500 × 1.5 = 2250 and 1001 × 1.5 = 1501.
			this.m_tellFriendReward = (int)(baseSoftCurrencyReward * 1.5f);
			this.m_tellFBFriendRewardLabel.text = this.m_tellFriendReward.ToString();

			this.m_tellFBFriend.SetActive(true);
		}

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter) == true)
		{
			this.m_followTwitterReward = baseSoftCurrencyReward;
			this.m_followTwitterRewardLabel.text = this.m_followTwitterReward.ToString();

			this.m_followTwitter.SetActive(true);
		}

		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RateGame) == true)
		{
			this.m_rateGameReward = (int)(baseSoftCurrencyReward * 2.0f);
			this.m_rateGameRewardLabel.text = this.m_rateGameReward.ToString();

			this.m_rateGame.SetActive(true);
		}
	}

	/// <summary>
	/// Runs when the app regains focus after OpenFacebook, OpenTwitter, OpenStoreGamePage or
	/// StartFBShareIntent has sent the player away. Currency was already added in those methods, so
	/// this only hides the row and shows the reward popup. Video and invite rewards go through
	/// their own callbacks instead.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus == true)
		{
			bool currencyReceived = false;

			// Player may or may not have finished submitting on social sites.
			// If they have, they will receive the reward and the reward button will be hidden.
			// If not then they have cancelled the action, in which case nothing else will happen.
			if (this.m_currentAction == Popup_Rewards.EReward.LikeFacebook)
			{
				this.m_likeFBPage.SetActive(false);
				currencyReceived = true;
			}
			else if (this.m_currentAction == Popup_Rewards.EReward.FollowTwitter)
			{
				this.m_followTwitter.SetActive(false);
				currencyReceived = true;
			}
			else if (this.m_currentAction == Popup_Rewards.EReward.TellFBFriend)
			{
                this.m_tellFBFriend.SetActive(false);
				currencyReceived = true;
			}
            else if (this.m_currentAction == Popup_Rewards.EReward.RateGame)
            {
                this.m_rateGame.SetActive(false);
                currencyReceived = true;
            }

			if (currencyReceived == true)
			{
				// UpdateTopBar is the popup's callback: it animates the top bar by the pending
				// amount and then closes. Reposition closes the gap left by the hidden row.
				GameSceneManager.GetInstance().ShowRewardPopup(this.m_currencyRewardType, this.m_currencyReward, null, this.UpdateTopBar);
				this.m_grid.Reposition();
			}

			// Cleared on every focus gain, so a later focus change does not repeat the popup.
			this.m_currentAction = Popup_Rewards.EReward.None;
		}
	}

    // Watch Rewrarded Video
	public void WatchRewardedVideo()
	{
        // Set values.
		this.m_currencyReward = this.m_watchVideoReward;
		// Set before the popup so that both its message and the later grant in
		// OnRewardedVideoFinished use this amount.
		this.m_currencyRewardType = ECurrencyType.HardCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_WATCH_VIDEO_TITLE");
		// The localized message receives the amount as its first format argument.
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_WATCH_VIDEO_MESSAGE"), this.m_currencyReward);
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.DisplayRewardedVideo);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

    // Invite Facebook Friends
	public void InviteFacebookFriends()
	{

		int invitedFriendsCount = GameData.GetInstance().GetPlayerData().GetInvitedFriendsCount();
		// Returns without a popup once today's cap is reached.
		if (invitedFriendsCount >= this.m_maxFBInvites)
		{
			return;
		}

        // Calculate currency rewards based on friends count and the maximum amount allowed.
		this.m_currencyReward = this.m_inviteFriendsReward;
		// The per-friend amount and the remaining cap are kept for
		// OnFBInviteRequestCompleteAction, which clamps the grant to m_maxCurrencyReward.
		this.m_maxCurrencyReward = (this.m_maxFBInvites - invitedFriendsCount) * this.m_currencyReward;
		this.m_currencyRewardType = ECurrencyType.SoftCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_INVITE_FRIENDS_TITLE");
		// The message gets the per-friend amount, then the remaining cap, as format arguments.
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_INVITE_FRIENDS_MESSAGE"), this.m_currencyReward, this.m_maxCurrencyReward);
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.SendFBInviteRequest);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

	// Like us on Facebook
	public void FacebookLikeUs()
	{
        // Set values.
		this.m_currencyReward = this.m_likeFBPageReward;
		this.m_currencyRewardType = ECurrencyType.SoftCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_LIKE_US_TITLE");
		// The positive choice runs OpenFacebook, which grants the reward. The negative choice only
		// runs OnCloseReceiveRewardPopup.
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_LIKE_US_MESSAGE"), this.m_currencyReward);
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.OpenFacebook);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

	// Follow us on Twitter
	public void TwitterFollowUs()
	{
        // Set values.
		this.m_currencyReward = this.m_followTwitterReward;
		this.m_currencyRewardType = ECurrencyType.SoftCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_FOLLOW_US_TITLE");
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_FOLLOW_US_MESSAGE"), this.m_currencyReward);
		// The positive choice runs OpenTwitter, which grants at once.
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.OpenTwitter);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

	// Tell Facebook Friend
	public void TellFacebookFriend()
	{
        // Set values.
		this.m_currencyReward = this.m_tellFriendReward;
		this.m_currencyRewardType = ECurrencyType.SoftCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_TELL_FRIEND_TITLE");
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_TELL_FRIEND_MESSAGE"), this.m_currencyReward);
		// The positive choice runs StartFBShareIntent, which grants at once.
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.StartFBShareIntent);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

	// Rate Game
    public void RateGame()
	{
        // Set values.
		this.m_currencyReward = this.m_rateGameReward;
		this.m_currencyRewardType = ECurrencyType.SoftCurrency;

        // Create a popup message.
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_RATE_GAME_TITLE");
		Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_RATE_GAME_MESSAGE"), this.m_currencyReward);
		// The positive choice runs OpenStoreGamePage, which grants at once.
		Popup_Base.OnClickPositive = new Popup_Base.OnClick(this.OpenStoreGamePage);
		Popup_Base.OnClickNegative = new Popup_Base.OnClick(this.OnCloseReceiveRewardPopup);

        // Show the popup.
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
	}

	// Display Rewarded Video Ad
	private void DisplayRewardedVideo()
	{
        // OnRewardedVideoFinished is passed as the completion delegate, and the reward is granted
        // only there.
        SGAdvertising.RewardedVideo.Show(new EventDelegate(this.OnRewardedVideoFinished));
	}

    // Called on rewarded video popup finished.
	private void OnRewardedVideoFinished()
	{
		// Hides the row and sets the static flag, so IsRewardAvailable reports the video as
		// unavailable until the next Awake.
		this.m_watchVideo.SetActive(false);
		this.m_grid.Reposition();

		Popup_Rewards.s_isWatchedVideo = true;

        // Grant the reward.
        GameData gameData = GameData.GetInstance();
        // Currency is added before the reward popup appears, and the save comes last.
        gameData.GetPlayerData().AddCurrency(this.m_currencyRewardType, this.m_currencyReward);

		GameSceneManager.GetInstance().ShowRewardPopup(this.m_currencyRewardType, this.m_currencyReward, null, this.UpdateTopBar);

		gameData.SaveGame();
	}

	// Open Facebook window
	private void OpenFacebook()
	{
        // Open Facebook in a web window.
		Application.OpenURL("https://facebook.example/page/");

		// Recording the action lets OnApplicationFocus hide the row and show the reward popup when
		// the player returns.
		this.m_currentAction = Popup_Rewards.EReward.LikeFacebook;

        // Grant the reward.
        GameData gameData = GameData.GetInstance();
        GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
        // Granted and flagged immediately, whether or not the player acts on the page, so
        // IsRewardAvailable returns false for this reward from now on.
        gameDataPlayer.AddCurrency(this.m_currencyRewardType, this.m_currencyReward);
        gameDataPlayer.IsLikedFBPage = true;

        gameData.SaveGame();
	}

	// Open Twitter window
	private void OpenTwitter()
	{
        // Open Twitter in a web window.
		Application.OpenURL("https://twitter.example/page");

		// Consumed by OnApplicationFocus, as with the Facebook row.
		this.m_currentAction = Popup_Rewards.EReward.FollowTwitter;

        // Grant the reward.
        GameData gameData = GameData.GetInstance();
        GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
        // Granted and flagged at once; IsFollowedTwitter makes the reward unavailable afterwards.
        gameDataPlayer.AddCurrency(this.m_currencyRewardType, this.m_currencyReward);
        gameDataPlayer.IsFollowedTwitter = true;

        gameData.SaveGame();
	}

	// Open the store page of the game.
	private void OpenStoreGamePage()
	{
		Application.OpenURL("market://details?id=com.example.threedefenders2ranger");

        // Consumed by OnApplicationFocus when the player returns from the store.
        this.m_currentAction = Popup_Rewards.EReward.RateGame;

        // Grant the reward.
        GameData gameData = GameData.GetInstance();
        GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
        gameDataPlayer.AddCurrency(this.m_currencyRewardType, this.m_currencyReward);

        // The rating flag lives on GameData itself, not on the player data, and IsRewardAvailable
        // reads it from there.
        gameData.HasRatedGame = true;

        gameData.SaveGame();
	}

	// Start FB Share
	private void StartFBShareIntent()
	{
		AndroidSocialGate.StartShareIntent("Share", "I am playing Three Defenders 2 - Ranger. Try this game https://play.google.com/store/apps/details?id=com.example.threedefenders2ranger", "facebook");

		// Consumed by OnApplicationFocus after the share sheet closes.
		this.m_currentAction = Popup_Rewards.EReward.TellFBFriend;

        // Grant the reward.
        GameData gameData = GameData.GetInstance();
        GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
        gameDataPlayer.AddCurrency(this.m_currencyRewardType, this.m_currencyReward);
        // Once set, IsRewardAvailable returns false for TellFBFriend.
        gameDataPlayer.IsToldFBFriend = true;

        gameData.SaveGame(); 
	}

	// Send FB Invite Request
	private void SendFBInviteRequest()
	{
	}

	// On FB Invite Request Complete Action
	private void OnFBInviteRequestCompleteAction(FB_AppRequestResult result, bool isDebug = false)
	{
		// Stays zero on a failed request or missing recipients, so nothing is granted in those
		// cases.
		int friendsInvited = 0;
		if (result != null)
		{
			if (result.IsSucceeded == true)
			{
				RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction request succeeded");
				RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction ReuqestId: " + result.ReuqestId);
				if (result.Recipients != null)
				{
					friendsInvited = result.Recipients.Count;
				}
			}
			else
			{
				RENNOTIA.Debugging.Debug.Log("Popup_Rewards:OnFBInviteRequestCompleteAction request failed");
			}

            SPFacebook.OnAppRequestCompleteAction -= new Action<FB_AppRequestResult>(r => this.OnFBInviteRequestCompleteAction(r));
		}
		else if (isDebug == true)
		{
			// A null result with isDebug set simulates 30 invited friends.
			friendsInvited = 30;
		}

		if (friendsInvited > 0)
		{
			// Example: at 30 per friend, 70 friends and a remaining cap of 1800 give min(2100,
			// 1800) = 1800.
			this.m_currencyReward = Mathf.Min(this.m_currencyReward * friendsInvited, this.m_maxCurrencyReward);

			GameSceneManager.GetInstance().ShowRewardPopup(this.m_currencyRewardType, this.m_currencyReward, null, this.UpdateTopBar);

            GameData gameData = GameData.GetInstance();
            GameDataPlayer gameDataPlayer = gameData.GetPlayerData();

			// The count accumulates across requests within a day; OnEnable resets it on a later
			// date.
			int totalFriendsInvited = gameDataPlayer.GetInvitedFriendsCount() + friendsInvited;
			gameDataPlayer.SetInvitedFriendsCount(totalFriendsInvited);
			gameDataPlayer.AddCurrency(this.m_currencyRewardType, this.m_currencyReward);

			// Once the cap is reached the row is hidden; the label below is refreshed either way.
			if (totalFriendsInvited >= this.m_maxFBInvites)
			{
				this.m_inviteFriends.SetActive(false);
				this.m_grid.Reposition();
			}

            // Update max amount I can still recieve for inviting friends.
            this.m_inviteFriendsRewardMax = (this.m_maxFBInvites - totalFriendsInvited) * this.m_inviteFriendsReward;
            this.m_inviteFriendsRewardLabel.text = this.m_inviteFriendsRewardMax.ToString();

			gameData.SaveGame();
		}
	}

	// Update the top bar
	private void UpdateTopBar()
	{
		// Uses the pending type and amount, passing 0.5f as the last argument, then closes. This
		// relies on m_currencyReward still holding the granted amount when the callback fires.
		this.m_topBar.UpdateCurrency(this.m_currencyRewardType, this.m_currencyReward, 0.5f);

		this.OnCloseReceiveRewardPopup();
	}

	// Close the receive reward popup.
	private void OnCloseReceiveRewardPopup()
	{
		// The same close step runs after a negative choice and after every reward popup through
		// UpdateTopBar.
		GameScene_WorldMap.SetMapInputEnabled(false);
	}

    // Partitioned method to get the amount of rewards available.
	public static int GetAvailableRewardsCount()
	{
		// With the premium key the count is zero regardless of the individual checks; otherwise it
		// is between 0 and 6.
		int rewardCount = 0;

        // If premium is on all rewards are off.
        if (GameData.GetInstance().HasPremiumKey() == true)
        {
            return 0;
        }

        // Check how many rewards are available.
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter))
		{
			rewardCount++;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.InviteFriends))
		{
			rewardCount++;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook))
		{
			rewardCount++;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo))
		{
			rewardCount++;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend))
		{
			rewardCount++;
		}
        if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RateGame))
        {
            rewardCount++;
        }

		return rewardCount;
	}

    // Partitioned method to get the next available reward.
	public static Popup_Rewards.EReward GetAvailableReward()
	{
        // The order of these conditional checks dictate what rewards to show when multiple are available.
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.FollowTwitter))
		{
			return Popup_Rewards.EReward.FollowTwitter;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.InviteFriends))
		{
            return Popup_Rewards.EReward.InviteFriends;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.LikeFacebook))
		{
            return Popup_Rewards.EReward.LikeFacebook;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RewardedVideo))
		{
            return Popup_Rewards.EReward.RewardedVideo;
		}
		if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.TellFBFriend))
		{
			return Popup_Rewards.EReward.TellFBFriend;
		}
        if (Popup_Rewards.IsRewardAvailable(Popup_Rewards.EReward.RateGame))
        {
            return Popup_Rewards.EReward.RateGame;
        }

        // Returns None when no reward passes IsRewardAvailable.
        return Popup_Rewards.EReward.None;
	}

	// Check if a specified reward is available.
	public static bool IsRewardAvailable(Popup_Rewards.EReward reward)
	{
		GameData gameData = GameData.GetInstance();
        GameDataPlayer gameDataPlayer = gameData.GetPlayerData();
        GameDataLevelResult gameDataLevelResult = gameData.GetLevelResultData();

		if (reward == Popup_Rewards.EReward.RewardedVideo)
		{
			// Rewarded video only after a failed game.
			if (gameData.IsFeatureUnlocked("RewardedVideos") == true)
			{
                // All five conditions must hold: the feature is unlocked, a game was played, an ad
                // is ready, no video was watched since Awake, and the previous game failed.
                // Connectivity is not checked for the video.
                if (gameDataLevelResult.PlayedGame == true && SGAdvertising.RewardedVideo.IsAvailable() == true && Popup_Rewards.s_isWatchedVideo == false && gameDataLevelResult.PreviousGameSucceded == false)
				{
					return true;
				}
			}
		}
		else 
		{
            // Can't complete social rewards or rating if offline.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return false;
			}

			if (reward == Popup_Rewards.EReward.LikeFacebook)
			{
				// Either of two feature flags enables the row. Once OpenFacebook sets
				// IsLikedFBPage, the reward stays unavailable.
				if (gameData.IsFeatureUnlocked("FacebookLike") == true || gameData.IsFeatureUnlocked("FacebookLike2") == true)
				{
                    if (gameDataPlayer.IsLikedFBPage == false)
					{
						return true;
					}
				}
			}
			else if (reward == Popup_Rewards.EReward.FollowTwitter)
			{
				if (gameData.IsFeatureUnlocked("TwitterFollow") == true || gameData.IsFeatureUnlocked("TwitterFollow2") == true)
				{
                    if (gameDataPlayer.IsFollowedTwitter == false)
					{
						return true;
					}
				}
			}
			else if (reward == Popup_Rewards.EReward.InviteFriends)
			{
				if (gameData.IsFeatureUnlocked("FacebookInvite") == true)
				{
					int invitedFriendsCount = gameDataPlayer.GetInvitedFriendsCount();
					// s_maxFBInvites is 0 until some instance's Awake runs, so with a count of 0
					// or more the invite reward reads as unavailable before then.
					if (invitedFriendsCount < Popup_Rewards.s_maxFBInvites)
					{
						return true;
					}
				}
			}
			else if (reward == Popup_Rewards.EReward.TellFBFriend)
			{
				// Either of two feature flags enables the row; IsToldFBFriend, set by
				// StartFBShareIntent, turns it off.
				if (gameData.IsFeatureUnlocked("TellFBFriend1") == true || gameData.IsFeatureUnlocked("TellFBFriend2") == true)
				{
                    if (gameDataPlayer.IsToldFBFriend == false)
					{
						return true;
					}
				}
			}
            else if (reward == Popup_Rewards.EReward.RateGame)
            {
                if (gameData.IsFeatureUnlocked("RateGame") == true || gameData.IsFeatureUnlocked("RateGame2") == true)
                {
                    if (gameData.HasRatedGame == false)
                    {
                        return true;
                    }
                }
            }
		}

		return false;
	}

	// Calculate the base softcurrency reward.
	private int GetBaseSoftCurrencyReward()
	{
		// Tiers are checked from highest to lowest and the first unlocked level wins, so a player
		// past several thresholds gets only the top amount. The fallback of 1500 applies when none
		// are unlocked.
		GameDataLevel gameDataLevel = GameData.GetInstance().GetLevelData();
        if (gameDataLevel.IsLevelUnlocked("S6I8", 1) == true)
        {
            return 90000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S6I6A", 1) == true || gameDataLevel.IsLevelUnlocked("S6I6B", 1) == true)
        {
            return 60000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S6I1", 1) == true)
        {
            return 40000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S5DF4A", 1) == true || gameDataLevel.IsLevelUnlocked("S5DF4B", 1) == true)
        {
            return 20000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S4EF9A", 1) == true || gameDataLevel.IsLevelUnlocked("S4EF9B", 1) == true)
        {
            return 13000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S4EF5A", 1) == true || gameDataLevel.IsLevelUnlocked("S4EF5B", 1) == true)
        {
            return 7000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S2S7", 1) == true)
        {
            return 3000;
        }
        else if (gameDataLevel.IsLevelUnlocked("S2S3A", 1) == true || gameDataLevel.IsLevelUnlocked("S2S3B", 1) == true)
        {
            return 2000;
        }
        else
        {
            return 1500;
        }
	}

	/// <summary>
	/// None serves both as "no pending action" for m_currentAction and as "nothing available" from
	/// GetAvailableReward.
	/// </summary>
	public enum EReward
	{
		None,
		RewardedVideo,
		LikeFacebook,
		TellFBFriend,
		FollowTwitter,
		InviteFriends,
        RateGame
	}

	// URLs
	public const string GOOGLE_PLAY_STORE = "https://play.google.com/store/apps/details?id=com.example.threedefenders2ranger";

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private UITopBar m_topBar;

	[SerializeField]
	private GameObject m_watchVideo;

	[SerializeField]
	private UILabel m_watchVideoRewardLabel;

    [SerializeField]
    private GameObject m_rateGame;

    [SerializeField]
    private UILabel m_rateGameRewardLabel;

	[SerializeField]
	private GameObject m_inviteFriends;

	[SerializeField]
	private UILabel m_inviteFriendsRewardLabel;

	/// <summary>
	/// Daily invite cap; Awake copies it into s_maxFBInvites.
	/// </summary>
	[SerializeField]
	private int m_maxFBInvites = 100;

	[SerializeField]
	private GameObject m_likeFBPage;

	[SerializeField]
	private UILabel m_likeFBPageRewardLabel;

	[SerializeField]
	private GameObject m_followTwitter;

	[SerializeField]
	private UILabel m_followTwitterRewardLabel;

	[SerializeField]
	private GameObject m_tellFBFriend;

	[SerializeField]
	private UILabel m_tellFBFriendRewardLabel;

	private int m_watchVideoReward;
	private int m_inviteFriendsReward;
    private int m_inviteFriendsRewardMax;
	private int m_likeFBPageReward;
	private int m_tellFriendReward;
	private int m_followTwitterReward;
    private int m_rateGameReward;
	/// <summary>
	/// The pending amount and type are shared by the button handler, the grant method and
	/// UpdateTopBar, and each handler overwrites them.
	/// </summary>
	private int m_currencyReward;
	/// <summary>
	/// The remaining invite cap used to clamp a multi-friend grant.
	/// </summary>
	private int m_maxCurrencyReward;
	private ECurrencyType m_currencyRewardType;
	/// <summary>
	/// Set by the social and rating grant methods and consumed by OnApplicationFocus.
	/// </summary>
	private Popup_Rewards.EReward m_currentAction;

	private string m_inviteFBFriendTitle = "Three Defenders 2 - Ranger";
	private string m_inviteFBFriendMessage = "I recommend you to play Three Defenders 2 - Ranger";
	private static int s_maxFBInvites;
	/// <summary>
	/// Static, so it outlives a single popup instance; Awake resets it.
	/// </summary>
	private static bool s_isWatchedVideo;
}
