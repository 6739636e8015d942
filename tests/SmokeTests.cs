using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void EngineRunsFrames()
	{
		Fresh.Engine();
		EngineDriver.Step(1f);
		Assert.True(Time.time > 0.9f);
	}
}
