/*
 * Debug screen whose buttons grant currency and experience, force a level-up, switch saving,
 * interventions and the vignette, reset data, remove the premium key or unlock levels. Most
 * actions change the player data, save, and then refresh the inherited top bar so the change shows
 * at once.
 */
using UnityEngine;

public class UIScreen_DevMenu : UIScreen
{
	[SerializeField]
	private UILabel m_postProcessVignetteLabel;

	public override void OnEnable()
	{
		base.OnEnable();

		// The vignette flag is static and outlives this screen, so the label is set from it on
		// every enable.
		if (CameraPostProcessContainer.EnableVignette)
		{
			m_postProcessVignetteLabel.text = "Toggle Vignette (ON)";
		}
		else
		{
			m_postProcessVignetteLabel.text = "Toggle Vignette (OFF)";
		}
	}

	public void GoBackToWorldScreen()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}

	public void GiveHardCurrency10()
	{
		GiveCurrency(ECurrencyType.HardCurrency, 10);
	}

	public void GiveHardCurrency100()
	{
		GiveCurrency(ECurrencyType.HardCurrency, 100);
	}

	public void GiveHardCurrency10000()
	{
		GiveCurrency(ECurrencyType.HardCurrency, 10000);
	}

	public void GiveSoftCurrency1000()
	{
		GiveCurrency(ECurrencyType.SoftCurrency, 1000);
	}

	public void GiveSoftCurrency10000()
	{
		GiveCurrency(ECurrencyType.SoftCurrency, 10000);
	}

	public void GiveSoftCurrency1000000()
	{
		GiveCurrency(ECurrencyType.SoftCurrency, 1000000);
	}

	private void GiveCurrency(ECurrencyType currencyType, int amount)
	{
		GameData data = GameData.GetInstance();
		GameDataPlayer player = data.GetPlayerData();
		// The old amount is read before adding so the top bar can count up from it: 250 plus 1000
		// animates 250 to 1250 over 0.5 seconds.
		int currVal = player.GetCurrency(currencyType);
		player.AddCurrency(currencyType, amount);
		data.SaveGame();
		m_topBar.AnimateCurrency(currencyType, currVal, currVal+amount, 0.5f);
	}

	public void GiveExp45()
	{
		GameData.GetInstance().GetPlayerData().AddExperience(45);
		GameData.GetInstance().SaveGame();
		m_topBar.UpdateExperience();
	}

	public void GiveExp1000()
	{
		GameData.GetInstance().GetPlayerData().AddExperience(1000);
		GameData.GetInstance().SaveGame();
		m_topBar.UpdateExperience();
	}

	public void GiveExp10000()
	{
		GameData.GetInstance().GetPlayerData().AddExperience(10000);
		GameData.GetInstance().SaveGame();
		m_topBar.UpdateExperience();
	}

	public void GiveExp100000()
	{
		GameData.GetInstance().GetPlayerData().AddExperience(100000);
		GameData.GetInstance().SaveGame();
		m_topBar.UpdateExperience();
	}

	public void LevelUp()
	{
		GameDataPlayer player = GameData.GetInstance().GetPlayerData();
		int currLevel = player.GetLevel();

		// Adds exactly the gap to the next level's threshold: a threshold of 500 with 320 held
		// adds 180. At max level nothing changes.
		if (!SkillSystem.HasReachedMaxLevel(currLevel))
		{
			int requiredExp = SkillSystem.GetNextLevelExperience(currLevel);
			int currExp = player.GetExperience();
			int deltaExp = requiredExp - currExp;
			player.AddExperience(deltaExp);
			GameData.GetInstance().SaveGame();
			m_topBar.UpdateExperience();
		}
	}

	public void EnableSaving()
	{
		GameData.GetInstance().EnableSave = true;
	}

	public void DisableSaving()
	{
		GameData.GetInstance().EnableSave = false;
	}

	public void DisableInterventions()
	{
		// Interventions and tutorials are switched off together; this screen has no button to
		// switch them back on.
		InterventionManager.GetInstance().IsEnabled = false;
		TutorialManager.GetInstance().IsEnabled = false;
	}

	public void ResetGameData()
	{
		GameData data = GameData.GetInstance();
		data.Reset();
		// Only the top bar is refreshed after the reset.
		m_topBar.UpdateExperience();
		m_topBar.UpdateCurrency();
	}

	public void RemovePremiumKey()
	{
		// Consumes the purchase with the store, then clears and saves the local premium flag.
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume("td2ranger_premiumkey");
		GameData data = GameData.GetInstance();
		data.SetHasPremiumKey(false);
		data.SaveGame();
	}

	public void UnlockLevels()
	{
		GameData.GetInstance().GetLevelData().UnlockAllLevels();
		GameData.GetInstance().SaveGame();
	}

	public void TogglePostProcessVignette()
	{
		// Flips the static flag, then rewrites the label to match it.
		CameraPostProcessContainer.EnableVignette = !CameraPostProcessContainer.EnableVignette;

		if (CameraPostProcessContainer.EnableVignette)
		{
			m_postProcessVignetteLabel.text = "Toggle Vignette (ON)";
		}
		else
		{
			m_postProcessVignetteLabel.text = "Toggle Vignette (OFF)";
		}
	}
}
