using Xunit;

public class SmokeTests : Play
{
	[Fact]
	public void BattleStarts()
	{
		Start();
		Wait(8);
		Assert.NotEmpty(Enemies());
	}
}
