using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Num2048;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 12: the 2048 board (Num2048Mgr) as UI2048MainView runs it, reached from the game list.</summary>
public class Num2048Tests
{
    private static GameController Game => GameController.Instance;
    private static Num2048Mgr Mgr => Num2048Mgr._instance;

    private static bool Open<T>() where T : UIInstance => UIMgr.TryGetInstance<T>() is UIInstance v && v != null && v.IsActive();

    /// <summary>New player; 2048 unlocked as tieline's and its own unlock leave it; an optional saved
    /// board (x-major, as SaveNuminfo writes it); then pause → Home → the 2048 tile.</summary>
    private static GameFixture Start(int[][] board = null, bool guide = false)
    {
        var game = new GameFixture().ToHome();
        UIMgr.AddUi2048ViewCount(-UIMgr.GetUi2048ViewCount()); // a static that earlier tests' dialogs leave behind
        game.Do("wait 6");
        Game.GameTypeMgr.TryUnlockgame(GameType.tieline);
        Game.GameTypeMgr.TryUnlockgame(GameType.Game2048);
        if (board != null) ObscuredPrefs.SetString("NumArryIndexKey", JsonMapper.ToJson(board));
        if (!guide) ObscuredPrefs.SetBool("IsNewguidKey", true);
        game.Do("click StopBtn");
        game.Until(Open<UIStopView>);
        game.Do("click ReturnHomeBtn");
        game.Until(() => Open<UIMainView>() && Tile() != null);
        game.Host.Step();
        var c = new Vector3[4];
        ((RectTransform)Tile().transform).GetWorldCorners(c);
        game.Do($"tap {(c[0].x + c[2].x) / 2} {(c[0].y + c[2].y) / 2}");
        game.Until(() => Open<UI2048MainView>() && Mgr != null && Mgr.NumCount() > 0);
        game.Do("wait 1");
        return game;
    }

    private static UIGameTypeView Tile() =>
        Object.FindObjectsOfType<UIGameTypeView>().FirstOrDefault(t => t.GameType == GameType.Game2048);

    private static int[][] Board()
    {
        Mgr.SaveNuminfo();
        return JsonMapper.ToObject<int[][]>(ObscuredPrefs.GetString("NumArryIndexKey"));
    }

    private static int[][] Row0(params int[] row) =>
        Enumerable.Range(0, 4).Select(x => new[] { x < row.Length ? row[x] : 0, 0, 0, 0 }).ToArray();

    private static void Swipe(GameFixture game, string dir)
    {
        game.Do(dir switch
        {
            "left" => "drag 560 580 160 580", "right" => "drag 160 580 560 580",
            "up" => "drag 360 400 360 760", _ => "drag 360 760 360 400"
        }, "wait 1");
    }

    private static string Cell(int x, int y) => $"{105 + 170 * x} {835 - 170 * y}";

    [Fact]
    public void TutorialTakesALeftThenALeftOrRightSwipeAndOpensTheBoard()
    {
        using var game = Start(guide: true);
        game.Until(Open<UI2048NewGuidView>);
        var des = View<UI2048NewGuidView>().GetComponent<UI2048NewGuidViewBind>().Des;
        Swipe(game, "right");
        Assert.Equal("向左滑动，相同的数字会合并", des.text);
        Num2048GuidMgr._instance.StopOperate();
        Swipe(game, "left");
        game.Do("wait 1");
        Assert.Equal("向左滑动，相同的数字会合并", des.text);
        Num2048GuidMgr._instance.RecoverOpreate();
        Swipe(game, "left");
        game.Until(() => des.text == "向左或向右滑动，合并相同的数字");
        Swipe(game, "right");
        game.Until(() => !Open<UI2048NewGuidView>());
        Assert.True(ObscuredPrefs.GetBool("IsNewguidKey", false));
        Assert.Equal(2, Mgr.NumCount());
        UI2048NewGuidView.Close();
        UI2048MainView.Close();
        Assert.False(Open<UI2048MainView>());
    }

    private static T View<T>() where T : UIInstance => (T)UIMgr.TryGetInstance<T>();

    [Fact]
    public void SwipeSlidesMergesSpawnsAndRaisesScoreAndBest()
    {
        using var game = Start(Row0(0, 1, 0, 1));
        Swipe(game, "left");
        Assert.Equal(2, Board()[0][0]);
        Assert.Equal(2, Mgr.NumCount());
        Assert.Equal(4, Game.Num2048Controller.GetCurSorce().GetDecrypted());
        Assert.Equal("4", View<UI2048MainView>().GetComponent<UI2048MainViewBind>().HighestSorce.text);
        var source = new GameObject().AddComponent<AudioSource>();
        AudiosNum2048Mgr.Instance().LoadAndPaySound(SoundName.move, source);
        game.Do("wait 0.1");
        AudiosNum2048Mgr.Instance().LoadAndPaySound(SoundName.compound_grid, source);
        game.Do("wait 0.1");
        Assert.Equal("compound_grid", source.clip.name);
    }

    [Fact]
    public void AMergedTileDoesNotMergeAgainInTheSameMove()
    {
        using var game = Start(Row0(1, 1, 2));
        Swipe(game, "left");
        var b = Board();
        Assert.Equal(new[] { 2, 2 }, new[] { b[0][0], b[1][0] });
        Assert.Equal(3, Mgr.NumCount());
    }

    [Fact]
    public void AMoveThatChangesNothingSpawnsNothing()
    {
        using var game = Start(Row0(1, 2));
        Swipe(game, "left");
        Assert.Equal(Row0(1, 2), Board());
    }

    [Fact]
    public void RotateTurnsTheBoardClockwise()
    {
        using var game = Start(Row0(1));
        game.Do("click RationBtn", "wait 1");
        Assert.Equal(1, Board()[3][0]);
        Assert.Equal(1, Mgr.NumCount());
    }

    [Fact]
    public void ReachingTheTargetGivesDiamondsALevelAndUnlocksTheNextGame()
    {
        using var game = Start(new[] { new[] { 6, 6, 0, 0 }, new int[4], new int[4], new int[4] });
        Swipe(game, "up");
        game.Until(Open<UIResultView>);
        Assert.Equal(8, Game.Num2048Controller.MaxNumIndex.GetDecrypted());
        game.Do("click RewardBtn");
        game.Until(Open<UINewModelView>);
        Assert.Equal(2, Game.Num2048Controller.Level.GetDecrypted());
        Assert.True(Game.GameTypeMgr.Games[GameType.card].Islock);
    }

    [Fact]
    public void HammerClearsTheTappedTile()
    {
        using var game = Start(Row0(1, 2));
        game.Do("click HammerBtn", "wait 1", "tap " + Cell(1, 0), "wait 2");
        Assert.Equal(Row0(1), Board());
        Assert.Equal(4, Game.Num2048Controller.Item2048Mgr.GetHammerCount());
    }

    [Fact]
    public void SwapExchangesTwoTiles()
    {
        using var game = Start(Row0(1, 2));
        game.Do("click ExchangeBtn", "wait 1", "tap " + Cell(0, 0), "wait 1", "tap " + Cell(1, 0), "wait 2");
        Assert.Equal(Row0(2, 1), Board());
        Assert.Equal(4, Game.Num2048Controller.Item2048Mgr.GetExchangeItemCount());
    }

    [Fact]
    public void AnItemIsBoughtWithDiamondsAndTooFewOpenTheDiamondDialog()
    {
        using var game = Start(Row0(1, 2));
        Game.Num2048Controller.Item2048Mgr.GetItemType(ItemType.HammerItem).Times = 0;
        Game.Num2048Controller.Item2048Mgr.GetItemType(ItemType.ExchangeItem).Times = 0;
        Game.UserDateMgr.OnAddCurency(15, RewardTpye.Diamond);
        game.Do("click HammerBtn");
        game.Until(Open<UICommView>);
        game.Do("click YesBtn");
        game.Until(Open<UIUseItemView>);
        Assert.Equal(5, Game.UserDateMgr.Diamond.GetDecrypted());
        Assert.Equal(1, Game.Num2048Controller.Item2048Mgr.GetHammerCount());
        game.Do("click UIUseItemView(Clone)/Panel/CloseBtn", "wait 1", "click ExchangeBtn");
        game.Until(Open<UIDiomandView>);
        Assert.Equal(0, Game.Num2048Controller.Item2048Mgr.GetExchangeItemCount());
    }

    [Fact]
    public void PauseSliderSetsTheSpeedAndClosingGivesTheBoardBack()
    {
        using var game = Start(Row0(0, 1));
        game.Do("click StopBtn");
        game.Until(Open<UI2048StopView>);
        game.Do("drag 360 680 560 680", "click UI2048StopView(Clone)/Panel/CloseBtn", "wait 1");
        Assert.Equal(2f, Game.Num2048Controller.Speed.GetDecrypted());
        Swipe(game, "left");
        Assert.Equal(1, Board()[0][0]);
        game.Do("click StopBtn");
        game.Until(Open<UI2048StopView>);
        UI2048StopView.Close();
        Assert.False(Open<UI2048StopView>());
    }

    [Fact]
    public void ASavedFullBoardWithNoMoveFailsAndRestartSeedsANewOne()
    {
        using var game = Start(Enumerable.Range(0, 4).Select(x => Enumerable.Range(0, 4).Select(y => 1 + (x + y) % 2).ToArray()).ToArray());
        game.Until(Open<UIFailView>);
        Assert.True(Mgr.IsCheckFail());
        game.Do("click ReStartBtn", "wait 1");
        Assert.Equal(2, Mgr.NumCount());
        Assert.False(Mgr.IsCheckFail());
    }
}
