/*
 * Advances the engine clock to 0.9 and then 1.1 seconds against a one-second SGSDeactivateWithTime
 * delay; the object must stay active first, then switch off.
 */
using UnityEngine;
using Xunit;

public class EngineCoreTests
{
	[Fact]
	public void DeactivateWithTimeTurnsItsObjectOffAfterTheDelay()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("Effect");
		SGSDeactivateWithTime timer = go.AddComponent<SGSDeactivateWithTime>();
		timer.delay = 1f;

		EngineHost.Run(0.9f);
		Assert.True(go.activeSelf);

		EngineHost.Run(0.2f);
		Assert.False(go.activeSelf);
		Assert.False(go.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
	}
}
