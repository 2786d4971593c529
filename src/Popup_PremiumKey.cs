/*
 * Offers a premium key bought through the Android in-app purchase manager, with soft and hard
 * currency bonuses scaled to the player's progress. OnEnable picks the two bonus amounts, writes
 * them and the price into the labels, and subscribes to purchase results; OnDisable unsubscribes.
 * BuyPremiumKey starts the store purchase. OnPremiumKeyPurchased handles the result: it grants the
 * key and bonuses, saves, closes this popup, then shows a confirmation whose button animates the
 * top bar currency.
 */
using UnityEngine;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

public class Popup_PremiumKey : Popup
{
	#region Classes

	#endregion
	#region Member Types
	/// <summary>
	/// Product identifier that BuyPremiumKey passes to AndroidInAppPurchaseManager.Purchase.
	/// </summary>
	public const string PREMIUM_KEY_STORE_ID = "td2ranger_premiumkey";

	#endregion
	#region Member Variables
    [SerializeField]
    private UILabel 					m_softCurrencyLabel 		= null;
    [SerializeField]
    private UILabel						m_hardCurrencyLabel 		= null;
    [SerializeField]
    private UILabel 					m_premiumKeyPrice			= null;
    
    /// <summary>
    /// Bonus amounts chosen in OnEnable and granted on success. They persist between enables, so a
    /// world not matched in OnEnable keeps the previous amounts, or 0 on the first enable.
    /// </summary>
    private int							m_softCurrencyPremium		= 0;
    private int							m_hardCurrencyPremium		= 0;
    /// <summary>
    /// Holds the subscribed handler so OnDisable can remove the same delegate instance; a freshly
    /// written lambda would not compare equal, and its removal would do nothing.
    /// </summary>
    private System.Action<BillingResult>	m_onProductPurchased;

    /// <summary>
    /// Static one-shot callback: OnPremiumKeyPurchased runs it after a successful purchase and then
    /// clears it.
    /// </summary>
    public static EventDelegate OnPremiumKeyPurchasedEvent;

	#endregion

	#region Member Methods

    /// <summary>
    /// Display text copied into the price label on each enable; because it is static and writable,
    /// any assignment before OnEnable changes what is shown.
    /// </summary>
    public static string PremiumKeyPrice = "#£1.14#";

    public override void OnEnable()
    {        
        base.OnEnable();

        GameData gameData = GameData.GetInstance();

        // Returning here skips the label update and the purchase subscription, so this popup does
        // not react to purchase results.
        if (gameData == null)
        {
            return;
        }

        GameDataLevel levelData = gameData.GetLevelData();

        // Within each world the checks go from the furthest progress marker down, so the first
        // match is the highest tier. For example, in Scene_Inferno with S6I8 and S6I6A both
        // unlocked, the bonus is 400000 soft and 15000 hard.
        if (levelData.GetCurrentWorldID() == "Scene_Forest")
        {
            if (levelData.IsLevelUnlocked("S1F7A", 1) == true || levelData.IsLevelUnlocked("S1F7B", 1) == true)
            {
                m_softCurrencyPremium = 10000;
                m_hardCurrencyPremium = 550;
            }
            else if (levelData.IsLevelCompleted("S1F5A") == true || levelData.IsLevelUnlocked("S1F5B", 1) == true)
            {
                m_softCurrencyPremium = 8000;
                m_hardCurrencyPremium = 400;
            }
            else
            {
                m_softCurrencyPremium = 4000;
                m_hardCurrencyPremium = 200;
            }
        }
        else if (levelData.GetCurrentWorldID() == "Scene_Swamp")
        {
            m_softCurrencyPremium = 18000;
            m_hardCurrencyPremium = 900;
        }
        else if (levelData.GetCurrentWorldID() == "Scene_ElvenForest")
        {
            if (levelData.IsLevelUnlocked("S4EF5A", 1) == true || levelData.IsLevelUnlocked("S4EF5B", 1) == true)
            {
                m_softCurrencyPremium = 60000;
                m_hardCurrencyPremium = 1800;
            }
            else
            {
                m_softCurrencyPremium = 40000;
                m_hardCurrencyPremium = 1600;
            }
        }
        else if (levelData.GetCurrentWorldID() == "Scene_DeadForest")
        {
            if (levelData.IsLevelUnlocked("S5DF5A", 1) == true || levelData.IsLevelUnlocked("S5DF5B", 1) == true)
            {
                m_softCurrencyPremium = 150000;
                m_hardCurrencyPremium = 3300;
            }
            else
            {
                m_softCurrencyPremium = 100000;
                m_hardCurrencyPremium = 2500;
            }
        }
        else if (levelData.GetCurrentWorldID() == "Scene_Inferno")
        {
            if (levelData.IsLevelUnlocked("S6I8", 1) == true)
            {
                m_softCurrencyPremium = 400000;
                m_hardCurrencyPremium = 15000;
            }
            else if (levelData.IsLevelUnlocked("S6I6A", 1) == true || levelData.IsLevelUnlocked("S6I6B", 1) == true)
            {
                m_softCurrencyPremium = 300000;
                m_hardCurrencyPremium = 10000;
            }
            else
            {
                m_softCurrencyPremium = 200000;
                m_hardCurrencyPremium = 7000;
            }
        }

        m_softCurrencyLabel.text = m_softCurrencyPremium.ToString();
        m_hardCurrencyLabel.text = m_hardCurrencyPremium.ToString();
        m_premiumKeyPrice.text = PremiumKeyPrice;
        m_onProductPurchased = result => OnPremiumKeyPurchased(result);
        // Paired with the removal in OnDisable, so the handler does not stay registered after the
        // popup is disabled.
        AndroidInAppPurchaseManager.ActionProductPurchased += m_onProductPurchased;

    }

    public override void OnDisable()
    {
        base.OnDisable();
        AndroidInAppPurchaseManager.ActionProductPurchased -= m_onProductPurchased;

    }

    public void BuyPremiumKey()
    {
        Debug.Log("Popup_PremiumKey:BuyPremiumKey, Purchasing Premium Key in STORE");
        AndroidInAppPurchaseManager.Instance.Purchase(PREMIUM_KEY_STORE_ID);

    }

    /// <summary>
    /// isDebug matters only when result is null, where it alone decides success and lets callers
    /// simulate a purchase. A non-null result always takes success from result.isSuccess.
    /// </summary>
    public void OnPremiumKeyPurchased(BillingResult result, bool isDebug = false)
    {
        bool isSuccess = isDebug;
        if(result != null)
        {
            isSuccess = result.isSuccess;
            if(result.isSuccess)
            {
                Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = SUCCESS");
            }
            else
            {
                Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = FAILED");
            }

            Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, Purchased Response: " + result.response + " " + result.message);            
        }
        else
        {
            // if simulation mode is enabled we set to true i.e Debug
            if(isDebug)
            {
                Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, purchased with result = SUCCESS");
            }
        }
        

        if(isSuccess == true)
        {
            Debug.Log("Popup_PremiumKey:OnPremiumKeyPurchased, isSucces = " + isSuccess);
            GameData gameData = GameData.GetInstance();

            GameDataPlayer playerData = gameData.GetPlayerData();            
            gameData.SetHasPremiumKey(true);
            playerData.AddCurrency(ECurrencyType.SoftCurrency, m_softCurrencyPremium);
            playerData.AddCurrency(ECurrencyType.HardCurrency, m_hardCurrencyPremium);
            gameData.SaveGame();

            // The confirmation is shown from the close callback, so it appears only after this
            // popup has closed.
            GameSceneManager.GetInstance().ClosePopup(() => DisplayPurchaseConfirmation());

            if(OnPremiumKeyPurchasedEvent != null)
            {
                OnPremiumKeyPurchasedEvent.Execute();
                // Cleared after running so it fires once; a caller must assign it again for a
                // later purchase.
                OnPremiumKeyPurchasedEvent = null;
            }

        }
    }

    /// <summary>
    /// Fills the static Popup_Base fields before ShowPopup, so the simple popup opens with this
    /// title, message, single button and click handler.
    /// </summary>
    private void DisplayPurchaseConfirmation(SSController ctrl = null)
    {        
        // display update message
        Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_TITLE");
        Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_PREMIUM_KEY_PURCHASED_MESSAGE");
        Popup_Base.SingleButton = true;
        Popup_Base.OnClickPositive = () => UpdateCurrency();
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    /// <summary>
    /// Animates the top bar by the bonus amounts still held in the fields from the last OnEnable.
    /// </summary>
    private void UpdateCurrency(SSController ctrl = null)
    {
        // update currency immediately
        UITopBar topBar = UIScreen.GetTopBar();
        topBar.UpdateCurrency(ECurrencyType.SoftCurrency, m_softCurrencyPremium, 0.5f);
        topBar.UpdateCurrency(ECurrencyType.HardCurrency, m_hardCurrencyPremium, 0.5f);
    }
	#endregion
}
