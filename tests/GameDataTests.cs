using System.Collections.Generic;
using Xunit;

public class GameDataTests
{
    private class Receiver : IMsgReceiver { }

    [Fact]
    public void DispatchedMessageReachesEveryHandlerAndNoneAfterRemoval()
    {
        var first = new Receiver();
        var second = new Receiver();
        var got = new List<string>();
        CMsgDispatcher.AddMessageHandler(first, ECustomMessageType.任务完成度加1, p => got.Add("first:" + p[0]));
        CMsgDispatcher.AddMessageHandler(second, ECustomMessageType.任务完成度加1, p => got.Add("second:" + p[0]));

        CMsgDispatcher.DispatchMessage(null, ECustomMessageType.任务完成度加1, 1);
        CMsgDispatcher.RemoveAllMessageHandler(first);
        CMsgDispatcher.DispatchMessage(null, ECustomMessageType.任务完成度加1, 2);
        CMsgDispatcher.RemoveAllMessageHandler(second);

        Assert.Equal(new[] { "first:1", "second:1", "second:2" }, got);
    }
}
