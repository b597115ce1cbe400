using Xunit;

public class LobbyTests : GameTest
{
	[Fact]
	public void L1_LobbyOpensWithTheSavedProfile()
	{
		Assert.Equal("1000", Label("GoldLabel/Text"));
		Assert.Equal("0", Label("CrystalLabel/Text"));
		GameDataMgr.playerData.gold = 1234;
		GameDataMgr.SaveData();
		Restart();
		Assert.Equal("1234", Label("GoldLabel/Text"));
		NoErrors();
	}
}
