using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void firstStartOpensLevelOneWithFivePacks()
	{
		Session session = Session.started();
		string screen = session.show();
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.Contains("mode: full", screen);
		Assert.Contains("notification/text: 5", screen);
		Assert.Contains("icon-gift", screen);
		Assert.Equal(1, GiftManager.getInstance().GetAvailableGiftsGolden());
		Assert.Equal(5, GiftManager.getInstance().getNumberOfAvailableGifts());
		session.noErrors();
	}
}
