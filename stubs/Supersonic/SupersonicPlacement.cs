// Stand-in for the Supersonic SDK's rewarded-video placement: its name and reward.
public class SupersonicPlacement
{
	private readonly string m_placementName;
	private readonly string m_rewardName;
	private readonly int m_rewardAmount;

	public SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
	{
		m_placementName = placementName;
		m_rewardName = rewardName;
		m_rewardAmount = rewardAmount;
	}

	public string getPlacementName()
	{
		return m_placementName;
	}

	public string getRewardName()
	{
		return m_rewardName;
	}

	public int getRewardAmount()
	{
		return m_rewardAmount;
	}

	public override string ToString()
	{
		return m_placementName + " : " + m_rewardName + " : " + m_rewardAmount;
	}
}
