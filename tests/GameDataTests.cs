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

    [Fact]
    public void SortRandomGivesEveryOrder()
    {
        var orders = new HashSet<string>();
        for (int i = 0; i < 300; i++) orders.Add(string.Join("", new List<int> { 0, 1, 2 }.SortRandom()));
        Assert.Equal(6, orders.Count);
    }

    [Fact]
    public void PoolBuiltAgainInTheFrameOfClearAllSurvivesAndHandsOutAnInactiveObjectWhenItGrows()
    {
        using var game = new GameFixture(buildScene: false);
        var prefab = new UnityEngine.GameObject("item");
        PoolMgr.Instance.InitPool(PoolType.Tips, prefab, 1);
        PoolMgr.Instance.ClearAll();
        PoolMgr.Instance.InitPool(PoolType.Tips, prefab, 1);
        game.Host.Step();

        Assert.False(PoolMgr.Instance.GetPoolObj(PoolType.Tips, false).activeSelf);
    }
}
