using GravityCore;
using Xunit;

public class GachaChargeTests
{
	[Fact]
	public void CounterStaysFullPastItsMaxUntilReset()
	{
		// IsFull turns true only after these two further increments, and stays true until Reset.
		var charge = new CubeCounter { max = 3 };
		charge.Increment(2);
		Assert.False(charge.IsFull());
		charge.Increment(); charge.Increment();
		Assert.True(charge.IsFull());
		charge.Reset();
		Assert.False(charge.IsFull());
	}
}
