using LitJson;
using Xunit;

public class ServerTests
{
    private static string Post(GameFixture game, JieKouEnum endpoint, out string failure)
    {
        string answer = null, failed = null;
        SingBase<NetMgr>.Instance.GameToPost("", endpoint, ok => answer = ok, fail => failed = fail);
        game.Until(() => answer != null || failed != null);
        failure = failed;
        return answer;
    }

    [Fact]
    public void SignInShowsInTheNextSignInAnswerThroughNetMgr()
    {
        using var game = new GameFixture(buildScene: false);

        var before = JsonMapper.ToObject<N_GetQiandao.Root>(Post(game, JieKouEnum.获取签到数据, out _));
        Post(game, JieKouEnum.执行签到, out _);
        var after = JsonMapper.ToObject<N_GetQiandao.Root>(Post(game, JieKouEnum.获取签到数据, out _));

        Assert.Equal(7, before.data.sign_data.Count);
        Assert.Equal(0, before.data.today_has_sign);
        Assert.Equal(1, after.data.today_has_sign);
    }

    [Fact]
    public void WithdrawalTheBalanceDoesNotCoverReachesTheFailActionWithTheServersMessage()
    {
        using var game = new GameFixture(buildScene: false);

        var answer = Post(game, JieKouEnum.提现提交接口, out var failure);

        Assert.Null(answer);
        Assert.Contains("余额不足", failure);
    }
}
