using UnityEngine;

/// <summary>
/// Starts the store's billing service and registers the premium key product. Purchases themselves
/// are made and handled by Popup_PremiumKey.
/// </summary>
public class IAPManager : MonoBehaviour
{
    private static IAPManager s_instance;

    private bool m_isInitialised = false;
    private bool m_isInitialising = false;

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Connects to billing once at a time; a failed set-up leaves it uninitialised, so the next call
    /// tries again.
    /// </summary>
    public void Initialise()
    {
        if (m_isInitialised || m_isInitialising)
        {
            return;
        }
        m_isInitialising = true;

        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingSetupFinished;
        AndroidInAppPurchaseManager.Instance.AddProduct(Popup_PremiumKey.PREMIUM_KEY_STORE_ID);
        AndroidInAppPurchaseManager.Instance.LoadStore();
    }

    public bool IsInitialised()
    {
        return m_isInitialised;
    }

    private void OnBillingSetupFinished(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingSetupFinished;

        m_isInitialising = false;
        m_isInitialised = (result != null && result.isSuccess);
    }

    /// <summary>
    /// Made on first use when no scene holds one.
    /// </summary>
    public static IAPManager GetInstance()
    {
        if (s_instance == null)
        {
            GameObject iapManagerObject = new GameObject("IAPManager");
            iapManagerObject.AddComponent<IAPManager>();
        }
        return s_instance;
    }
}
