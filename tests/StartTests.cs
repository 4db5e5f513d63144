using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerAcceptsPrivacyLogsInAndReachesTheZumaHomeWithTheServersBalance()
    {
        using var game = new GameFixture().ToHome();

        var home = GameFixture.Find<Zuma.UIZumaMainViewBind>();
        Assert.True(home.gameObject.activeInHierarchy);
        game.Until(() => home.hbj_top.text == game.Server.State.Gold.ToString());
        Assert.Equal("1200", home.hbj_top.text);
    }
}
