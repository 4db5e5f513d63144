/*
 * Drives the tieline board through a GameFixture. Start writes a board into the save, builds the
 * scene, goes home and hands off to Open, which unlocks, selects and starts the game and, when the
 * guide is marked done, waits until TieLieMgr accepts input. Tiles are found by their InitX/InitY
 * cell and their parent, so At and Board read the live board, while Chain and Tap turn cells into
 * pointer positions for the fixture. Keys written to ObscuredPrefs before Scene.Build are the ones
 * the game loads, so seeding has to come before the build. The scores asserted are consistent with
 * value index n standing for 2^n: two index-1 tiles make index 2 and score 4.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Tieline;
using UnityEngine;
using Xunit;

/// <summary>
/// The number-line game: boards are laid as a saved game (rows top to bottom, value indices), the
/// game is started as the home screen's tile starts it, and chains are drawn with the pointer that
/// TieLieMgr polls.
/// </summary>
public class TielineTests
{
    /// <summary>
    /// A board where every cell differs from its four neighbours, because 1 and 2 alternate along
    /// both rows and columns. No two-tile chain exists, and the tests expect the game to treat the
    /// board as lost as soon as it loads.
    /// </summary>
    static readonly int[][] Dead = Rows("12121", "21212", "12121", "21212", "12121");

    /// <summary>
    /// Turns each digit string into one row of value indices by subtracting '0' from every char.
    /// For example, "12" becomes [1, 2], and a char past '9' such as '&lt;' becomes 12.
    /// </summary>
    static int[][] Rows(params string[] rows) => rows.Select(r => r.Select(c => c - '0').ToArray()).ToArray();

    /// <summary>A player past Zuma's unlock: the saved board (if any) is laid, tieline opened and started.</summary>
    static GameFixture Start(int[][] rows, bool guideDone = true, Action seed = null)
    {
        // buildScene is false so that the save keys below are in place before Scene.Build runs and
        // loads them.
        var game = new GameFixture(buildScene: false);
        // Without this flag the tutorial runs instead of the saved board, and Open also skips its
        // readiness wait.
        if (guideDone) ObscuredPrefs.SetBool("2048新手引导", true);
        if (rows != null)
        {
            // The save holds columns, not rows: columns[x][y] = rows[y][x]. With row 0 "12345",
            // column 0 starts with 1 and column 1 starts with 2.
            var columns = Enumerable.Range(0, 5).Select(x => Enumerable.Range(0, 5).Select(y => rows[y][x]).ToArray()).ToArray();
            // The board is serialised with LitJson, the same format Board produces, so the saved
            // and shown boards can be compared as strings.
            ObscuredPrefs.SetString("NumInfoKey", LitJson.JsonMapper.ToJson(columns));
        }
        // seed runs after the board is written but before the build, so a test can set other keys
        // such as the target or the item data.
        seed?.Invoke();
        Scene.Build();
        game.ToHome();
        return Open(game, guideDone);
    }

    static GameFixture Open(GameFixture game, bool guideDone = true)
    {
        var types = GameController.Instance.GameTypeMgr;
        // Unlocking first lets StartGame run for a player who has not yet reached tieline, and the
        // type is set before StartGame is called.
        types.TryUnlockgame(GameType.tieline);
        types.SetCurGameType(GameType.tieline);
        types.StartGame(null);
        if (guideDone)
        {
            // Polls until the main view is active and TieLieMgr reports that it can take input.
            // The extra second lets the dealt board settle before cells are located by position.
            game.Until(() => UITielineMainView.Instance != null && UITielineMainView.Instance.IsActive() && TieLieMgr.Instance._isCanOperate);
            game.Host.Wait(1f);
        }
        return game;
    }

    /// <summary>
    /// Single throws unless exactly one active tile has this initial cell under the given parent.
    /// The default parent is TieLieMgr's own transform, and the tutorial passes its NumParent so
    /// its tiles are kept apart from the board's.
    /// </summary>
    static TielieNum Tile(int x, int y, Transform parent = null) =>
        UnityEngine.Object.FindObjectsOfType<TielieNum>()
            .Single(t => t.gameObject.activeInHierarchy && t.InitX == x && t.InitY == y && t.transform.parent == (parent ?? TieLieMgr.Instance.transform));

    static int At(int x, int y) => Tile(x, y).NumIndex;

    /// <summary>
    /// Builds the column-major JSON the save uses (outer index x, inner index y) from the live
    /// tiles, so it can be compared directly with the NumInfoKey string.
    /// </summary>
    static string Board() => LitJson.JsonMapper.ToJson(Enumerable.Range(0, 5).Select(x => Enumerable.Range(0, 5).Select(y => At(x, y)).ToArray()).ToArray());

    static long Score => GameController.Instance.TieLieController.TieLieSorce;

    /// <summary>Presses on the first cell, moves through the others in small steps, releases, and lets the board settle.</summary>
    static void Chain(GameFixture game, params (int x, int y)[] cells) => Chain(game, null, cells);

    static void Chain(GameFixture game, Transform parent, params (int x, int y)[] cells)
    {
        // All cell positions are captured before the press, so they are the tile positions at the
        // moment drawing starts.
        var points = cells.Select(c => (Vector2)Tile(c.x, c.y, parent).transform.position).ToArray();
        Player.SetPointer(points[0], true);
        game.Host.Step();
        // Each segment between consecutive cells is crossed in six interpolated pointer moves with
        // one host step each, so the pointer passes through intermediate positions instead of
        // jumping. The pointer is released over the last cell, and the 1.5 s wait lets merges and
        // the refill finish.
        for (int i = 1; i < points.Length; i++)
        {
            for (int k = 1; k <= 6; k++)
            {
                Player.SetPointer(Vector2.Lerp(points[i - 1], points[i], k / 6f), true);
                game.Host.Step();
            }
        }
        Player.SetPointer(points[^1], false);
        game.Host.Wait(1.5f);
    }

    /// <summary>
    /// Builds a fixture tap command at the tile's world position. It is only a string and takes
    /// effect when it is passed to game.Do.
    /// </summary>
    static string Tap(int x, int y)
    {
        var p = Tile(x, y).transform.position;
        return $"tap {p.x} {p.y}";
    }

    [Fact]
    public void FirstRunPlaysTheTutorialThroughToTheBoard()
    {
        // With no guide flag and no saved board the tutorial runs, and Open returns without
        // waiting for the main board.
        using var game = Start(null, guideDone: false);
        NewGuidMgr guide = null;
        // Waits for the tutorial manager and its five tiles. Tutorial tiles live under
        // guide.NumParent, so every Chain and Tile call here passes that parent.
        game.Until(() => (guide = GameFixture.Find<NewGuidMgr>()) != null && guide.NumParent.childCount == 5);
        game.Host.Wait(1.5f);
        Chain(game, guide.NumParent, (0, 0), (1, 0));
        game.Host.Wait(1.5f);
        // After the first two-tile chain, the tutorial board reads 1, 1, 3, 1 at cells (0,0),
        // (1,0), (0,1) and (1,1).
        Assert.Equal(new[] { 1, 1, 3, 1 }, new[] { (0, 0), (1, 0), (0, 1), (1, 1) }.Select(c => Tile(c.Item1, c.Item2, guide.NumParent).NumIndex));
        Chain(game, guide.NumParent, (0, 0), (1, 0), (1, 1));
        game.Host.Wait(1.5f);
        Chain(game, guide.NumParent, (0, 1), (1, 1));
        Chain(game, guide.NumParent, (1, 1), (0, 1));
        Chain(game, guide.NumParent, (0, 1), (1, 1));

        // 26 children under TieLieMgr means 25 board tiles plus one other child, which is why
        // other tests check childCount - 1 == 25.
        game.Until(() => UITielineMainView.Instance != null && UITielineMainView.Instance.IsActive() && TieLieMgr.Instance.transform.childCount == 26);
        // Finishing the tutorial sets the same flag that Start writes when guideDone is true.
        Assert.True(ObscuredPrefs.GetBool("2048新手引导", false));
        UITielieNewGuidView.Close();
        Assert.False(UIMgr.TryGetInstance<UITielieNewGuidView>().IsActive());
    }

    [Fact]
    public void ChainsOfTwoFourAndEightRaiseTheLastTileByOneTwoAndThree()
    {
        // Three chains are drawn. (1,0)-(2,0) joins two index-2 tiles into index 3. Column 4, rows
        // 0 to 3, holds four 3s, which give 5. The eight-cell path visits only 1s and gives 4.
        using var game = Start(Rows("12243", "11453", "21143", "45113", "54212"));

        Chain(game, (1, 0), (2, 0));
        Assert.Equal(3, At(2, 0));
        Chain(game, (4, 0), (4, 1), (4, 2), (4, 3));
        Assert.Equal(5, At(4, 3));
        Chain(game, (0, 0), (0, 1), (1, 1), (1, 2), (2, 2), (2, 3), (3, 3), (3, 4));
        Assert.Equal(4, At(3, 4));

        // Each chain adds the value of the tile it makes: 8 for index 3, 32 for index 5 and 16 for
        // index 4.
        Assert.Equal(8L + 32 + 16, Score);
        Assert.Equal(6, (int)GameController.Instance.TieLieController.TieLieTagetNum);
        // Merged cells are refilled, so the board still has 25 tiles besides TieLieMgr's other
        // child.
        Assert.Equal(25, TieLieMgr.Instance.transform.childCount - 1);
    }

    [Fact]
    public void DraggingBackOverTheChainCutsIt()
    {
        using var game = Start(Rows("11123", "23231", "32312", "23123", "31231"));

        // Moving back onto (1,0) cuts (2,0) off the chain, leaving the two 1s at (0,0) and (1,0).
        // The end tile becomes 2 and scores 4, while (2,0) keeps its 1.
        Chain(game, (0, 0), (1, 0), (2, 0), (1, 0));

        Assert.Equal(2, At(1, 0));
        Assert.Equal(1, At(2, 0));
        Assert.Equal(4L, Score);
    }

    [Fact]
    public void UnequalAndDiagonalTilesAreNotLinked()
    {
        using var game = Start(Rows("12332", "31223", "23113", "31232", "12321"));

        // (1,0) holds a 2, unlike the 1 at (0,0), and (1,1) is diagonal to (0,0), so no link forms
        // and nothing changes.
        Chain(game, (0, 0), (1, 0), (1, 1));

        Assert.Equal(new[] { 1, 2, 1 }, new[] { At(0, 0), At(1, 0), At(1, 1) });
        Assert.Equal(0L, Score);
        UITielineMainView.Close();
        Assert.False(UITielineMainView.Instance.IsActive());
    }

    [Fact]
    public void AnEmptyCellOfTheSaveComesBackAsATwoThatCanBeLinked()
    {
        // The 0 is shown as a 2 beside another 2, so the board is not dead.
        using var game = Start(Rows("10121", "21212", "12121", "21212", "12121"));
        Assert.Equal(1, At(1, 0));
        Assert.False(TieLieMgr.Instance.CheckIsFail());
    }

    [Fact]
    public void ReachingTheTargetUnlocks2048ThenTheLevelTableRewardsOnce()
    {
        // Row 0 holds two 6s then two 7s, and row 4 starts with two 7s, so three two-tile chains
        // make 7, 8 and 8.
        using var game = Start(Rows("66771", "23232", "32323", "23232", "77121"));
        var types = GameController.Instance.GameTypeMgr;

        Chain(game, (0, 0), (1, 0));
        // Making 7 raises the target to 8 and opens the new-mode view, which must be dismissed
        // before the next chain.
        Assert.Equal(8, (int)GameController.Instance.TieLieController.TieLieTagetNum);
        Assert.True(types.Games[GameType.Game2048].Islock);
        Assert.True(UIMgr.TryGetInstance<UINewModelView>().IsActive());
        game.Do("click UINewModelView(Clone)/Panel/ContinuBtn");

        Chain(game, (2, 0), (3, 0));
        var result = UIMgr.TryGetInstance<UIResultView>();
        Assert.True(result.IsActive());
        game.Do("click UIResultView(Clone)/Panel/RewardBtn");
        // The result view's reward adds 5 diamonds.
        Assert.Equal(5, (int)GameController.Instance.UserDateMgr.Diamond);
        Assert.False(result.IsActive());

        // Reaching 8 a second time shows no result view, and the level key stays at 2, so the
        // reward is paid once.
        Chain(game, (0, 4), (1, 4));
        Assert.Equal(8, At(1, 4));
        Assert.False(result.IsActive());
        Assert.Equal(2, ObscuredPrefs.GetInt("LeveTieLieKey", 1));
    }

    [Fact]
    public void ATargetAbove4096IsShownShortenedInTheResult()
    {
        // '<' is index 12 (4096): two of them make 8192.
        using var game = Start(Rows("<<121", "21212", "12121", "21212", "12121"), seed: () => ObscuredPrefs.SetInt("TieLieTagetNumkey", 13));
        Chain(game, (0, 0), (1, 0));
        // The target key is set to 13, so two index-12 tiles reach it, and the result view shows
        // 8192 as "8K".
        Assert.Equal("8K", GameFixture.Find<UIResultViewBind>().TagetNum.text);
    }

    [Fact]
    public void HammerRemovesATileAndSwapExchangesTwo()
    {
        using var game = Start(Rows("12345", "23456", "34567", "45678", "11223"));

        // The hammer hits (2,2), which holds 5. The tile above drops into that cell (the 4 from
        // (2,1)), and (2,1) takes the 3 from (2,0), so the column shifts down by one.
        game.Do("click UITielineMainView(Clone)/HammerBtn", Tap(2, 2));
        game.Host.Wait(1.5f);
        Assert.Equal(new[] { 4, 3 }, new[] { At(2, 2), At(2, 1) });
        // The save is rewritten after each item use, so it matches the live board straight away.
        Assert.Equal(Board(), ObscuredPrefs.GetString("NumInfoKey"));
        // The swap takes two taps, and (0,0)=1 and (1,0)=2 trade places.
        game.Do("click UITielineMainView(Clone)/ExchangeBtn", Tap(0, 0), Tap(1, 0));
        game.Host.Wait(1f);
        Assert.Equal(new[] { 2, 1 }, new[] { At(0, 0), At(1, 0) });
        Assert.Equal(Board(), ObscuredPrefs.GetString("NumInfoKey"));

        var items = GameController.Instance.TieLieController.ItemTielineMgr;
        // One hammer and one swap have been used, leaving 4 of each.
        Assert.Equal(new[] { 4, 4 }, new[] { items.GetHammerCount(), items.GetExchangeItemCount() });
        Assert.False(items.IsUsingItem());
        // The stop button opens the pause view, which is then closed through its static Close.
        game.Do("click TopInfo/StopBtn", "wait 1");
        UITielieStopView.Close();
        Assert.False(UIMgr.TryGetInstance<UITielieStopView>().IsActive());
    }

    [Fact]
    public void WithNoHammerLeftOneIsBoughtForTenDiamonds()
    {
        // Both entries in the item save have Times 0 and there are 20 diamonds, so the hammer
        // button offers a purchase, which YesBtn accepts before the tap.
        using var game = Start(Rows("12345", "23456", "34567", "45678", "11223"), seed: () =>
        {
            ObscuredPrefs.SetString("itemTielieDateKey", "[{\"Id\":1,\"Times\":0,\"IsCanUsered\":1,\"isUseing\":false},{\"Id\":2,\"Times\":0,\"IsCanUsered\":1,\"isUseing\":false}]");
            ObscuredPrefs.SetInt("DiamondCountKey", 20);
        });

        game.Do("click UITielineMainView(Clone)/HammerBtn", "click UICommView(Clone)/Panel/YesBtn", Tap(2, 2));
        game.Host.Wait(1.5f);

        // Buying costs 10 of the 20 diamonds, and the bought hammer is spent on (2,2), so the
        // count is back to 0.
        Assert.Equal(10, (int)GameController.Instance.UserDateMgr.Diamond);
        Assert.Equal(4, At(2, 2));
        Assert.Equal(0, GameController.Instance.TieLieController.ItemTielineMgr.GetHammerCount());
    }

    [Fact]
    public void DeadBoardOpensTheFailDialogAndRestartDealsANewBoard()
    {
        using var game = Start(Dead);
        // The dead board opens the fail view without any move being made.
        game.Until(() => UIMgr.TryGetInstance<UIFailView>()?.IsActive() == true);

        game.Do("click UIFailView(Clone)/Panel/ReStartBtn");
        // Waiting for 26 children ensures the new deal is complete before score, target and tiles
        // are checked.
        game.Until(() => TieLieMgr.Instance._isCanOperate && TieLieMgr.Instance.transform.childCount == 26);

        Assert.Equal(0L, Score);
        Assert.Equal(4, (int)GameController.Instance.TieLieController.TieLieTagetNum);
        Assert.False(TieLieMgr.Instance.CheckIsFail());
        // i runs over cells row by row, with x = i % 5 and y = i / 5, so i = 7 compares cell (2,1)
        // with Dead[1][2]. At least one cell must differ from the dead board.
        Assert.Contains(Enumerable.Range(0, 25), i => At(i % 5, i / 5) != Dead[i / 5][i % 5]);
    }

    [Fact]
    public void HomeFromTheFailDialogKeepsTheBoardForTheNextStart()
    {
        using var game = Start(Dead);
        game.Until(() => UIMgr.TryGetInstance<UIFailView>()?.IsActive() == true);

        // Going home from the fail view leaves the saved board as it was, so Open lays the same
        // dead board again.
        game.Do("click UIFailView(Clone)/Panel/HomeBtn");
        game.Until(() => UIMainView.Instance != null && UIMainView.Instance.IsActive());
        Open(game);

        Assert.Equal(25, TieLieMgr.Instance.transform.childCount - 1);
        Assert.All(Enumerable.Range(0, 25), i => Assert.Equal(Dead[i / 5][i % 5], At(i % 5, i / 5)));
    }

    [Fact]
    public void BoardItemsAndScoresComeBackAfterQuitting()
    {
        string save;
        int[] board;
        using (var game = Start(Rows("12345", "23456", "34567", "45678", "11223")))
        {
            // The hammer on (2,2) shifts column 2 only. Then (0,4)-(1,4) joins two 1s into a 2,
            // for a score of 4.
            game.Do("click UITielineMainView(Clone)/HammerBtn", Tap(2, 2));
            game.Host.Wait(1.5f);
            Chain(game, (0, 4), (1, 4));
            board = Enumerable.Range(0, 25).Select(i => At(i % 5, i / 5)).ToArray();
            // Losing focus triggers the save, and the persistent data path is kept so the second
            // fixture reads the same files.
            Player.SendApplicationFocus(false);
            save = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        }

        using var again = new GameFixture(buildScene: false);
        // The path is set before Scene.Build so the new scene loads the first run's save. The Zuma
        // home view appearing with loading finished marks the game as ready.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", save);
        Scene.Build();
        again.Until(() => GameFixture.Find<Zuma.UIZumaMainView>() != null && !GameFixture.Shown("UILoadingView(Clone)"));
        Open(again);

        Assert.Equal(board, Enumerable.Range(0, 25).Select(i => At(i % 5, i / 5)));
        // Score and history score are both 4, and the hammer count is 4 after one use.
        Assert.Equal(4L, Score);
        Assert.Equal(4L, (long)GameController.Instance.TieLieController.TieLieHistorySorce);
        Assert.Equal(4, GameController.Instance.TieLieController.ItemTielineMgr.GetHammerCount());
    }
}
