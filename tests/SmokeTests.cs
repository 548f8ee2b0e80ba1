using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void MissionLaysOut()
	{
		Lay.Fresh("DogFights");
		var ui = Lay.Mission();
		Host.Step(10);
		Assert.Empty(Host.Errors);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
	}
}
