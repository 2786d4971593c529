// Stand-in for the Supersonic ads SDK entry point: Supersonic.Agent. No ad exists here unless a test switches test ads on.
public class Supersonic
{
	private static SupersonicAgent s_agent = new SupersonicAgent();

	static Supersonic()
	{
		UnityEngine.EngineHost.OnReset += delegate { s_agent = new SupersonicAgent(); };
	}

	public static SupersonicAgent Agent
	{
		get { return s_agent; }
	}

	/// <summary>Test-only: with this on, init succeeds, videos and interstitials are available and showing one raises its events.</summary>
	public static void SetAdsAvailableForTests(bool available)
	{
		s_agent.TestAdsAvailable = available;
	}
}
