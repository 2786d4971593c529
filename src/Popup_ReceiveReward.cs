/*
 * Shows a currency reward message whose content comes from static fields that SetUp fills before
 * the popup is shown. OnEnable writes them into the labels. OnDisable runs the positive callback
 * and then resets the fields, so each SetUp serves one showing.
 */
using UnityEngine;

public class Popup_ReceiveReward : Popup 
{
	[SerializeField]
	string m_titleString = "REWARD";
	[SerializeField]
	UILabel m_title = null;
	[SerializeField]
	UILabel m_message = null;

	static public ECurrencyType CurrencyRewardType;

    static public int CurrencyReward = 0;
	static public string Title = null;
    static public Popup_Base.OnClick OnClickPositive = null;

    public override void OnEnable()
    {
        base.OnEnable();

		// Any currency type other than HardCurrency uses the gold message; the amount fills the
		// format placeholder.
		if(CurrencyRewardType == ECurrencyType.HardCurrency)
		{
			m_message.text = string.Format(SGLocalisation.GetLocalisedString ("POPUP_RECEIVE_REWARD_CRYSTALS"), CurrencyReward);
		}
		else
		{
			m_message.text = string.Format(SGLocalisation.GetLocalisedString ("POPUP_RECEIVE_REWARD_GOLD"), CurrencyReward);
		}

		// A null Title falls back to the localised text for the key in m_titleString.
		if(Title != null)
		{
			m_title.text = Title;
		}
		else
		{
			m_title.text = SGLocalisation.GetLocalisedString (m_titleString);
		}
    }

	public override void OnDisable()
	{
		base.OnDisable ();

        if (OnClickPositive != null)
        {
            OnClickPositive();
        }
        // CurrencyRewardType is not reset here, so it keeps its last value until the next SetUp.
        CurrencyReward = 0;
		Title = null;
        OnClickPositive = null;
	}

    public static void SetUp(ECurrencyType currencyRewardType, int currencyReward, string title = null, Popup_Base.OnClick onClickPositive = null)
    {
		CurrencyRewardType = currencyRewardType;
        CurrencyReward = currencyReward;
        OnClickPositive = onClickPositive;
		Title = title;
    }
}
