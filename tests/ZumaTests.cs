/*
 * Plays the home-screen Zuma ring. Play seeds the ring, the centre ball, the target and the item
 * stock in the save, goes home, closes the sign-in dialog and waits until ZumaMgr has built the
 * ring. Shoot turns a slot of an n-slot circle into a screen tap around the centre ball. Values,
 * Centre, Score and Count read back the ring order, the centre ball, the score and the item
 * stocks. The fail tests start from a 19-ball ring that a single shot fills without a match.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Zuma;

/// <summary>
/// The Zuma ring on the home screen (issue 11), played by pressing and releasing on the ring as the
/// host does. Rings are the game's own save (BallIndexListKey: ball values 1 = 2, 2 = 4 …, and
/// MainIndexkey: the centre ball), which ZumaMgr restores when the ring is built.
/// </summary>
public class ZumaTests
{
    /// <summary>
    /// Nineteen balls alternating 1 and 2 and ending in a 3. A centre 4 shot into this ring makes
    /// 20 balls with no equal neighbours; Lost is that ring already saved with the 4 in it.
    /// </summary>
    const string Full = "[1,2,1,2,1,2,1,2,1,2,1,2,1,2,1,2,1,2,3]";
    const string Lost = "[1,2,1,2,1,2,1,2,1,2,1,2,1,2,1,2,1,2,3,4]";

    /// <summary>
    /// target is written to ZumaTagetNumkey, and items, when given, replaces the item save.
    /// Diamonds are only added once the ring is up, through OnAddCurency.
    /// </summary>
    static GameFixture Play(string ring, int main, int target = 12, string items = null, int diamonds = 0)
    {
        var game = new GameFixture();
        // The new-player envelope is already taken and the tutorial done, so the saved ring opens.
        game.Server.State.Answer("/api/v79.task/collectHb");
        ObscuredPrefs.SetBool("ZumaGuidKey", true);
        PlayerPrefs.SetString("hexagonIsCompletedGuid", "true");
        ObscuredPrefs.SetString("BallIndexListKey", ring);
        ObscuredPrefs.SetInt("MainIndexkey", main);
        ObscuredPrefs.SetInt("ZumaTagetNumkey", target);
        if (items != null) ObscuredPrefs.SetString("itemZumaDateKey", items);
        game.ToHome();
        // The sign-in dialog opens on arrival and covers the ring, so it is closed first.
        game.Until(() => UIMgr.TryGetInstance<UIQianDaoViem>()?.IsActive() == true);
        game.Do("click UIQianDaoViem(Clone)/frame/closeBtn");
        game.Until(() => ZumaMgr.Instance?.MainBall != null && Ring.childCount > 0);
        if (diamonds > 0) GameController.Instance.UserDateMgr.OnAddCurency(diamonds, RewardTpye.Diomand);
        return game;
    }

    /// <summary>
    /// Item save with ids 6, 7 and 8 taking the undo, bomb and universal counts in that order.
    /// </summary>
    static string Items(int undo, int bomb, int universal) =>
        $"[{{\"Id\":6,\"Times\":{undo},\"IsCanUsered\":1,\"isUseing\":false}},{{\"Id\":7,\"Times\":{bomb},\"IsCanUsered\":1,\"isUseing\":false}},{{\"Id\":8,\"Times\":{universal},\"IsCanUsered\":1,\"isUseing\":false}}]";

    static Transform Ring => ZumaMgr.Instance.Tra();
    /// <summary>
    /// Reads NumIndex from the ring's children in sibling order, which the tests treat as ring
    /// order.
    /// </summary>
    static int[] Values() => Enumerable.Range(0, Ring.childCount).Select(i => Ring.GetChild(i).GetComponent<Ball>().NumIndex).ToArray();
    static int Centre => ZumaMgr.Instance.MainBall.GetComponent<Ball>().NumIndex;
    static ZumaController Zuma => GameController.Instance.ZumaController;
    static long Score => (long)Zuma.ZumaSorce;
    static int Count(ItemType t) => Zuma.ItemZumaMgr.GetItemTypeCount(t);
    static bool Active<T>() where T : UIInstance => UIMgr.TryGetInstance<T>()?.IsActive() == true;

    /// <summary>Press and release on the ring towards slot k of n (a gap for a ball, a ball for an item).</summary>
    static void Shoot(GameFixture game, int k, int n, float wait = 5)
    {
        // Slot angles are measured clockwise from straight up: a = 2πk/n, and the tap lands 120 px
        // from the centre ball along (sin a, cos a). For k = 1 and n = 5, a = 72°, so the tap is
        // about 114 px right and 37 px up.
        var c = Camera.main.WorldToScreenPoint(ZumaMgr.Instance.MainBall.transform.position);
        var a = 2 * Mathf.PI * k / n;
        game.Do($"tap {Mathf.RoundToInt(c.x + 120 * Mathf.Sin(a))} {Mathf.RoundToInt(c.y + 120 * Mathf.Cos(a))}");
        // The wait gives the shot and its merges time to finish; the default 5 s covers whole
        // chains.
        game.Host.Wait(wait);
    }

    static void Lose(GameFixture game)
    {
        // Slot 3 of 20 puts the centre 4 between a 1 and a 2 of the full ring, so nothing matches
        // and the ring reaches 20.
        Shoot(game, 3, 20, 2);
        game.Until(() => Active<UIFailView>());
        Assert.True(ZumaMgr.Instance.CheckFail());
    }

    [Fact]
    public void ShotMergesWithTheNextBallAndScores()
    {
        // With ring 3, 1, 4, 2 and centre 1, slot 1 of 5 puts the 1 beside the ring's 1. The pair
        // becomes 2 (value 4), so 4 is scored.
        using var game = Play("[3,1,4,2]", 1);
        Shoot(game, 1, 5);
        Assert.Equal(new[] { 3, 2, 4, 2 }, Values());
        Assert.Equal(4L, Score);
        Assert.Equal(4L, (long)Zuma.ZumaHistorySorce);
        // Saved every few frames, without waiting for the app to lose focus.
        Assert.Equal("[3,2,4,2]", ObscuredPrefs.GetString("BallIndexListKey"));
    }

    [Fact]
    public void ChainMergesThePreviousBallThenTheNextOnesAsACombo()
    {
        // Slot 1 of 7 puts the 1 after the first 1, and the pair makes 2. That ball then meets 2,
        // 3 and 4 in turn, ending at 5 and scoring 4 + 8 + 16 + 32.
        using var game = Play("[1,2,3,4,2,4]", 1);
        Shoot(game, 1, 7);
        Assert.Equal(new[] { 5, 2, 4 }, Values());
        Assert.Equal(4L + 8 + 16 + 32, Score);
        // The third link of a chain pays the lucky envelope once the tutorial is done.
        Assert.True(Active<UILuckyHBDiolog>());
    }

    [Fact]
    public void TheLastBallMergesWithTheFirstAcrossTheWrap()
    {
        // Slot 4 of 5 is after the last ball, next to the first 1 across the wrap. The pair makes
        // 2, and the result sits at the end of the sibling order.
        using var game = Play("[1,3,2,3]", 1);
        Shoot(game, 4, 5);
        Assert.Equal(new[] { 3, 2, 3, 2 }, Values());
        Assert.Equal(4L, Score);
    }

    [Fact]
    public void ReachingTheTargetPaysDiamondsRaisesTheLevelAndUnlocksTheNextGame()
    {
        // The centre 5 in slot 1 meets the 5 and then the 6, making 7. That reaches target 5, and
        // the target moves up to 7.
        using var game = Play("[5,6,1,2]", 5, target: 5);
        Shoot(game, 1, 5);
        Assert.Equal(new[] { 7, 1, 2 }, Values());
        Assert.Equal(7, (int)Zuma.ZumaTagetNum);
        game.Until(() => Active<UIResultView>());

        // Taking the reward gives 10 diamonds, raises Level to 2 and opens the new-mode view.
        game.Do("click RewardBtn", "wait 1");

        Assert.Equal(10, (int)GameController.Instance.UserDateMgr.Diamond);
        Assert.Equal(2, (int)Zuma.Level);
        Assert.True(Active<UINewModelView>());
    }

    [Fact]
    public void Two1024sMake2048WhichLeavesTheRingAndOpensTheDialogAndTheSuperEnvelope()
    {
        // Two index-10 balls make 2048, which is scored in full. The dialog is checked after 1.5 s
        // and the ring after another 2.5 s, once the ball has left.
        using var game = Play("[10,1,2]", 10);
        // now2048Count is a static counter, so it is read before the shot and checked by
        // difference.
        var made = GameEventMgr.now2048Count;
        Shoot(game, 1, 4, 1.5f);
        Assert.True(Active<UIZumaHas2048Diolog>());
        game.Host.Wait(2.5f);
        Assert.Equal(new[] { 1, 2 }, Values());
        Assert.Equal(2048L, Score);
        Assert.Equal(made + 1, GameEventMgr.now2048Count);
        Assert.True(UIZumaMainView.Instance._bind.supperHB.gameObject.activeSelf);
        Assert.True(ZumaMgr.Instance.EffectCompand != null);
    }

    [Fact]
    public void UndoPutsBackTheRingAndTheCentreBallOfTheLastShot()
    {
        // The centre 5 in slot 2 of 5 sits between the 2 and the 3 with no match.
        using var game = Play("[1,2,3,4]", 5);
        Shoot(game, 2, 5, 2);
        Assert.Equal(new[] { 1, 2, 5, 3, 4 }, Values());

        game.Do("click WithdrawItemBtn", "wait 1");

        Assert.Equal(new[] { 1, 2, 3, 4 }, Values());
        Assert.Equal(5, Centre);
        Assert.Equal(2, Count(ItemType.WithdrawItem));
        // The save written on focus loss holds the restored centre 5.
        Player.SendApplicationFocus(false);
        Assert.Equal(5, ObscuredPrefs.GetInt("MainIndexkey"));
    }

    [Fact]
    public void UndoAfterMergesPutsTheRecreatedBallsInTheirSlots()
    {
        // The centre 1 in slot 1 joins the 1 to make 2, which then joins the 2 before it to make
        // 3, leaving 3, 4, 5.
        using var game = Play("[2,1,4,5]", 1);
        Shoot(game, 1, 5);
        Assert.Equal(new[] { 3, 4, 5 }, Values());
        game.Do("click WithdrawItemBtn", "wait 1");
        Assert.Equal(new[] { 2, 1, 4, 5 }, Values());

        // The next shot opens its gap by each ball's place in the ring, so each ball moves to its slot of
        // the five-ball ring (radius 2 about the centre ball).
        Shoot(game, 3, 5);
        Assert.Equal(new[] { 2, 1, 4, 1, 5 }, Values());
        // Slot i of five is expected at (2 sin a, 2 cos a + 0.96). So i = 0 is at (0, 2.96), and i
        // = 1 is at about (1.90, 1.58).
        for (int i = 0; i < 5; i++)
        {
            var a = 2 * Mathf.PI * i / 5;
            Assert.True(Vector3.Distance(Ring.GetChild(i).localPosition, new Vector3(2 * Mathf.Sin(a), 2 * Mathf.Cos(a) + 0.96f)) < 0.01f);
        }
    }

    [Fact]
    public void AfterARestartUndoHasNoShotToTakeBack()
    {
        using var game = Play("[1,2,3,4]", 5);
        Shoot(game, 2, 5, 2);
        // Stop, restart and confirm deals a fresh ring of 10 balls.
        game.Do("click StopBtn", "wait 0.5", "click RestStartBtn", "wait 0.5", "click UIRestartView(Clone)/Panel/YesBtn", "wait 1");
        Assert.Equal(10, Ring.childCount);

        game.Do("click WithdrawItemBtn", "wait 1");

        // Undo does nothing after the restart: ten balls and three undos remain.
        Assert.Equal((10, 3), (Ring.childCount, Count(ItemType.WithdrawItem)));
    }

    [Fact]
    public void BombRemovesTheBallItHitsAndTheGapCloses()
    {
        using var game = Play("[1,2,1,3]", 5);
        game.Do("click BoombBtn");
        Assert.Equal(-1, Centre);

        // The bomb at slot 1 of 4 removes the 2, and the two 1s close up and merge into 2, leaving
        // 2, 3. The 0.7 s wait ends while that merge is still pending.
        Shoot(game, 1, 4, 0.7f);
        // A shot while the blast's merge check is pending is not taken.
        var centre = ZumaMgr.Instance.MainBall;
        Shoot(game, 0, 4);

        Assert.Same(centre, ZumaMgr.Instance.MainBall);
        Assert.Equal(new[] { 2, 3 }, Values());
        Assert.Equal(2, Count(ItemType.BoombItem));
        Assert.Equal("2", UIZumaMainView.Instance._bind.BoomCounttext.text);
        // The new centre ball is the one saved.
        Player.SendApplicationFocus(false);
        Assert.Equal(Centre, ObscuredPrefs.GetInt("MainIndexkey"));
    }

    [Fact]
    public void UniversalBallRaisesTheBallItHits()
    {
        // The universal ball shows as centre -2. Hitting slot 0 raises the 1 there to 2, which
        // scores 4.
        using var game = Play("[1,3,2,4]", 2);
        game.Do("click AllpowerfulBtn");
        Assert.Equal(-2, Centre);

        Shoot(game, 0, 4);

        Assert.Equal(new[] { 2, 3, 2, 4 }, Values());
        Assert.Equal(4L, Score);
        Assert.Equal(2, Count(ItemType.UniversalBallItem));
    }

    [Fact]
    public void WithNoBombLeftTheButtonGrantsOneForAVideo()
    {
        // The item stock has no bombs. The click ends with one bomb granted and the centre still
        // 4, so the bomb is not selected.
        using var game = Play("[1,2,1,3]", 4, items: Items(3, 0, 3));
        game.Do("click BoombBtn", "wait 1");
        Assert.Equal(1, Count(ItemType.BoombItem));
        Assert.Equal(4, Centre);
    }

    [Fact]
    public void BuyingAUniversalBallCostsItsTwentyDiamonds()
    {
        using var game = Play("[1,2,1,3]", 4, items: Items(3, 3, 0), diamonds: 20);
        // With no universal balls left, TryUseItem returns false and opens the purchase dialog;
        // accepting it spends all 20 diamonds.
        Assert.False(Zuma.TryUseItem(ItemType.UniversalBallItem));
        game.Do("wait 0.5", "click UICommView(Clone)/Panel/YesBtn", "wait 0.5");

        Assert.Equal((1, 0), (Count(ItemType.UniversalBallItem), (int)GameController.Instance.UserDateMgr.Diamond));
    }

    [Fact]
    public void AFullRingWithoutAMatchLosesAndTheFailViewSellsABomb()
    {
        using var game = Play(Full, 4, items: Items(3, 0, 3), diamonds: 20);
        Lose(game);

        // The fail view's HammerBtn sells a bomb for 10 of the 20 diamonds, closes the view and
        // selects the bomb. Its shot at slot 0 takes the ring back to 19 balls.
        game.Do("click HammerBtn", "wait 0.5");
        Assert.True(Active<UICommView>());
        game.Do("click UICommView(Clone)/Panel/YesBtn", "wait 0.5");

        Assert.Equal(10, (int)GameController.Instance.UserDateMgr.Diamond);
        Assert.False(Active<UIFailView>());
        Assert.False(ZumaMgr.Instance.CheckFail());
        Assert.Equal(-1, Centre);
        Shoot(game, 0, 20, 2);
        Assert.Equal(19, Ring.childCount);
    }

    [Fact]
    public void WithNoUndoLeftTheFailViewSellsOneForDiamondsAndUsesIt()
    {
        // The undo stock is zero and there are 10 diamonds, so the undo is bought for all 10 and
        // used, taking the ring back to 19.
        using var game = Play(Full, 4, items: Items(0, 3, 3), diamonds: 10);
        Lose(game);

        game.Do("click ExchangBtn", "wait 0.5");
        Assert.True(Active<UICommView>());
        game.Do("click UICommView(Clone)/Panel/YesBtn", "wait 0.5");

        Assert.Equal(0, (int)GameController.Instance.UserDateMgr.Diamond);
        Assert.False(Active<UIFailView>());
        Assert.Equal(19, Ring.childCount);
    }

    [Fact]
    public void UndoFromTheFailViewTakesBackTheLosingShotAndPlayGoesOn()
    {
        using var game = Play(Full, 4);
        Lose(game);

        // With the default stock the undo is used straight away, leaving 2 undos and 3 bombs, and
        // the next shot makes 20 balls again.
        game.Do("click ExchangBtn", "wait 0.5");

        Assert.False(Active<UIFailView>());
        Assert.Equal(19, Ring.childCount);
        Assert.Equal(2, Count(ItemType.WithdrawItem));
        Assert.Equal(3, Count(ItemType.BoombItem));
        Shoot(game, 0, 20, 2);
        Assert.Equal(20, Ring.childCount);
    }

    [Fact]
    public void RestartFromTheFailViewDealsANewRing()
    {
        // Quit at the fail view: started again, the fail view opens at once, and its undo has no shot to take back.
        using var game = Play(Lost, 4, target: 7);
        game.Until(() => Active<UIFailView>());
        game.Do("click ExchangBtn", "wait 0.5");
        Assert.Equal((20, 3), (Ring.childCount, Count(ItemType.WithdrawItem)));

        // A hexagon fail in between leaves the Zuma fail view its undo icon.
        ObscuredPrefs.SetString("numStrDatekey", HexagonTests.Full);
        ObscuredPrefs.SetString("creatNumDateKey", "[2]");
        game.Do("click HomeBtn", "wait 1");
        GameController.Instance.GameTypeMgr.TryUnlockgame(GameType.hexagon);
        GameController.Instance.GameTypeMgr.SetCurGameType(GameType.hexagon);
        GameController.Instance.GameTypeMgr.StartGame(null);
        game.Do("wait 2", HexagonTests.Point(6, 3));
        game.Until(() => Active<UIFailView>());
        game.Do("click HomeBtn", "wait 1", "tap 195 880");
        game.Until(() => Active<UIFailView>());
        Assert.True(GameFixture.Find<UIFailViewBind>().ItemImageTwo.gameObject.activeInHierarchy);

        game.Do("click ReStartBtn", "wait 1");

        // Restart deals 10 balls, clears the score and resets the target to 5.
        Assert.Equal(10, Ring.childCount);
        Assert.Equal(0L, Score);
        Assert.Equal(5, (int)Zuma.ZumaTagetNum);
        Assert.False(ZumaMgr.Instance.CheckFail());
    }

    [Fact]
    public void TheTutorialPlaysWhileTheNewPlayerEnvelopeIsOpenThenDealsTheRing()
    {
        UIZumaGuidView.Instance = null; // a view destroyed with an earlier test's scene
        using var game = new GameFixture();
        game.ToHome();
        // Without the seeded flags, the tutorial ring of eight balls is dealt.
        game.Until(() => Active<UIZumaGuidView>() && Ring.childCount == 8);
        Assert.Equal(new[] { 1, 2, 3, 1, 2, 3, 4, 5 }, Values());

        // Slot 2 of 9 leaves 1, 2, 3, 1, 2, 6 and opens the new-player envelope dialog.
        Shoot(game, 2, 9, 3f);
        Assert.Equal(new[] { 1, 2, 3, 1, 2, 6 }, Values());
        Assert.True(Active<UIXsHBDiolog>());
        game.Host.Wait(2);

        Assert.True(Zuma.ZumaGuideMgr.IsZumaGuid);
        Assert.True(ObscuredPrefs.GetBool("ZumaGuidKey", false));
        // Its finger no longer pulses.
        var finger = GameFixture.Find<UIZumaGuidViewBind>().Finger2;
        Assert.Single(Enumerable.Range(0, 10).Select(_ => { game.Host.Step(); return finger.localScale; }).Distinct());
        // After the tutorial, a ring of ten balls is dealt and the score starts at 0.
        Assert.Equal(10, Ring.childCount);
        Assert.Equal(0L, Score);
        // The tutorial's shot is not undone on the dealt ring.
        game.Do("click WithdrawItemBtn", "wait 1");
        Assert.Equal((10, 3), (Ring.childCount, Count(ItemType.WithdrawItem)));
        // The merge effect sat on a ball of the tutorial ring; it outlives the rebuild.
        Assert.True(ZumaMgr.Instance.EffectCompand != null);
    }

    [Fact]
    public void LeavingDuringTheTutorialClosesItAndComingBackStartsItAgain()
    {
        UIZumaGuidView.Instance = null;
        using var game = new GameFixture();
        game.ToHome();
        game.Until(() => Active<UIZumaGuidView>() && Ring.childCount == 8);

        // Stopping and returning home closes the tutorial view along with the Zuma view.
        game.Do("click StopBtn", "wait 0.5", "click ReturnHomeBtn", "wait 1");
        Assert.True(Active<UIMainView>());
        Assert.False(Active<UIZumaGuidView>());

        // Starting again from the home button replays the eight-ball tutorial ring.
        game.Do("click UIMainView(Clone)/StartBtn");
        game.Until(() => Active<UIZumaGuidView>() && Ring.childCount == 8);
        UIZumaMainView.Close();
        Assert.False(Active<UIZumaMainView>() || Active<UIZumaGuidView>());
    }

    [Fact]
    public void TheRingItemsAndScoresComeBackAfterQuitting()
    {
        string save;
        int[] ring;
        int centre;
        using (var game = Play("[3,1,4,2]", 1))
        {
            // One shot scores 4. The ring and centre are recorded before the bomb is selected, and
            // after the relaunch the test expects a bomb stock of 2.
            Shoot(game, 1, 5);
            ring = Values();
            centre = Centre;
            game.Do("click BoombBtn");
            Player.SendApplicationFocus(false);
            save = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        }

        using var again = new GameFixture(buildScene: false);
        // The relaunch needs the collect answer again, and the data path is set before Scene.Build
        // so the first run's save is loaded.
        again.Server.State.Answer("/api/v79.task/collectHb");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", save);
        Scene.Build();
        again.Until(() => ZumaMgr.Instance?.MainBall != null && Ring.childCount > 0);

        Assert.Equal(ring, Values());
        Assert.Equal(centre, Centre);
        Assert.Equal(4L, Score);
        Assert.Equal(2, Count(ItemType.BoombItem));
    }
}
