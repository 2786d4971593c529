// Stand-in for the Supersonic ads SDK entry point: Supersonic.Agent, which serves a blank ad unless a test switches ads off.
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

	/// <summary>Test-only: with this off, no ad initialises, loads or shows.</summary>
	public static void SetAdsAvailableForTests(bool available)
	{
		s_agent.AdsAvailable = available;
	}
}
