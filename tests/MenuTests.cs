using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 10: the game list, settings and the dialogs that every game shares.</summary>
public class MenuTests
{
    private static GameController Game => GameController.Instance;

    private static bool Open<T>() where T : UIInstance => UIMgr.TryGetInstance<T>() is UIInstance v && v != null && v.IsActive();

    private static T View<T>() where T : UIInstance => (T)UIMgr.TryGetInstance<T>();

    private static B Bind<T, B>() where T : UIInstance where B : Component => View<T>().GetComponent<B>();

    /// <summary>The open views (main view or first-play guide) of a game, by its namespace.</summary>
    private static UIInstance[] GameViews(GameType type)
    {
        string ns = type switch
        {
            GameType.Game2048 => "Num2048", GameType.tieline => "Tieline", GameType.card => "Card",
            GameType.hexagon => "hexagon", GameType.tetris => "Tetris", _ => "Zuma"
        };
        return Object.FindObjectsOfType<UIInstance>().Where(v => v.GetType().Namespace == ns && v.IsActive()).ToArray();
    }

    /// <summary>New player on the Zuma home, once its board is up (the pause button reads it).</summary>
    private static GameFixture Home()
    {
        var game = new GameFixture().ToHome();
        game.Until(() => Zuma.ZumaMgr.Instance != null);
        return game;
    }

    /// <summary>Pause button of the Zuma home, then Home: the game list.</summary>
    private static GameFixture ToList(GameFixture game)
    {
        game.Do("click StopBtn");
        game.Until(Open<UIStopView>);
        game.Do("click ReturnHomeBtn");
        game.Until(() => Open<UIMainView>() && !Open<UIStopView>() && Tile(GameType.zuma) != null);
        game.Host.Step();
        return game;
    }

    private static UIGameTypeView Tile(GameType type) =>
        Object.FindObjectsOfType<UIGameTypeView>().FirstOrDefault(t => t.GameType == type);

    private static void TapTile(GameFixture game, GameType type)
    {
        var corners = new Vector3[4];
        ((RectTransform)Tile(type).transform).GetWorldCorners(corners);
        var c = (corners[0] + corners[2]) / 2;
        game.Do($"tap {Mathf.RoundToInt(c.x)} {Mathf.RoundToInt(c.y)}");
    }

    [Fact]
    public void GameListStartsEachUnlockedGameFromItsTile()
    {
        using var game = Home();
        ToList(game);
        foreach (var t in new[] { GameType.tieline, GameType.Game2048, GameType.card, GameType.hexagon, GameType.tetris })
            Game.GameTypeMgr.TryUnlockgame(t);
        UIMainView.Show();
        game.Until(() => Tile(GameType.tetris) != null);
        game.Host.Step();

        foreach (var type in new[] { GameType.zuma, GameType.tieline, GameType.Game2048, GameType.card, GameType.hexagon, GameType.tetris })
        {
            Assert.Equal("Game_" + (type == GameType.Game2048 ? "2048" : type.ToString()), Tile(type).GetComponent<Image>().sprite.name);
            TapTile(game, type);
            game.Until(() => GameViews(type).Length > 0);
            Assert.Equal(type, Game.GameTypeMgr.GetCurGameType());
            Assert.False(Open<UIMainView>());
            foreach (var view in GameViews(type)) view.OnCloseView();
            UIMainView.Show();
            game.Until(Open<UIMainView>);
            game.Host.Step();
        }
    }

    [Fact]
    public void LockedTileShowsTheGameThatUnlocksItAndGoStartsThatGame()
    {
        using var game = ToList(Home());
        Assert.Equal("ModeLock", Tile(GameType.tieline).GetComponent<Image>().sprite.name);

        TapTile(game, GameType.tieline);
        game.Until(Open<UIUnluckTipView>);
        var tip = Bind<UIUnluckTipView, UIUnluckTipViewBind>();
        Assert.Equal("在2048祖玛关卡获得", tip.Des.text);
        Assert.Equal("ball7", tip.LunckIcon.sprite.name);
        Assert.Equal("128", tip.Luncktext.text);

        game.Do("click UIUnluckTipView(Clone)/Panel/GoBtn");
        game.Until(() => Open<Zuma.UIZumaMainView>());
        Assert.False(Open<UIUnluckTipView>());
        Assert.False(Open<UIMainView>());
        Assert.Equal(GameType.zuma, Game.GameTypeMgr.GetCurGameType());
    }

    [Fact]
    public void MoreButtonOpensTheMoreViewAndStartButtonStartsTheCurrentGame()
    {
        using var game = ToList(Home());
        game.Do("click UIMainView(Clone)/MoreBtn");
        game.Until(Open<UIMoreView>);
        Assert.False(Open<UIMainView>());

        game.Do("click UIMoreView(Clone)/ReturnBtn");
        game.Until(Open<UIMainView>);
        game.Do("click UIMainView(Clone)/StartBtn");
        game.Until(() => Open<Zuma.UIZumaMainView>() && !Open<UIMainView>());
    }

    [Fact]
    public void SettingsTogglesChangeStateAndIconsAndSurviveARestart()
    {
        using var game = ToList(Home());
        game.Do("click UIMainView(Clone)/SetBtn");
        game.Until(Open<UIsetView>);
        game.Do("click UISetView(Clone)/Panel/SoundBtn", "click UISetView(Clone)/Panel/ShakeBtn");
        var set = Bind<UIsetView, UIsetViewBind>();
        Assert.False(Game.SetMgr.IsSound());
        Assert.False(Game.SetMgr.Shock());
        Assert.True(Game.SetMgr.IsMusic());
        Assert.Equal(new[] { "Btn_Music", "Btn_voiceOff", "Btn_shockOff" }, new[] { set.MusicImage, set.SoundImage, set.ShakeImage }.Select(i => i.sprite.name));

        Player.Reset();
        Scene.Build();
        game.Until(() => Open<Zuma.UIZumaMainView>() && !GameFixture.Shown("UILoadingView(Clone)") && Zuma.ZumaMgr.Instance != null);
        Assert.False(GameController.Instance.SetMgr.IsSound());
        game.Do("click StopBtn");
        game.Until(Open<UIStopView>);
        var stop = Bind<UIStopView, UIStopViewBind>();
        Assert.Equal(new[] { "Btn_Music", "Btn_voiceOff", "Btn_shockOff" }, new[] { stop.MusicImage, stop.SoundImage, stop.ShakeImage }.Select(i => i.sprite.name));
    }

    [Fact]
    public void RestartFromThePauseViewAsksFirst()
    {
        using var game = Home();
        Game.ZumaController.SetZumaSorce(40);
        game.Do("click StopBtn");
        game.Until(Open<UIStopView>);
        game.Do("click UIStopView(Clone)/Panel/RestStartBtn");
        game.Until(Open<UIRestartView>);
        Assert.Equal(40, (int)Game.ZumaController.ZumaSorce);

        game.Do("click UIRestartView(Clone)/Panel/NoBtn");
        Assert.False(Open<UIRestartView>());
        Assert.True(Open<UIStopView>());
        Assert.Equal(40, (int)Game.ZumaController.ZumaSorce);

        game.Do("click UIStopView(Clone)/Panel/RestStartBtn", "click UIRestartView(Clone)/Panel/YesBtn");
        Assert.False(Open<UIRestartView>());
        Assert.False(Open<UIStopView>());
        Assert.Equal(0, (int)Game.ZumaController.ZumaSorce);
    }

    [Fact]
    public void FailViewShowsTheScores()
    {
        using var game = Home();
        UIFailView.Show("100", "40", Zuma.UIZumaMainView.Instance);
        game.Until(Open<UIFailView>);
        var fail = Bind<UIFailView, UIFailViewBind>();
        Assert.Equal("40", fail.CurSroce.text);
        Assert.Equal("100", fail.History.text);
    }

    [Fact]
    public void BuyingAnItemWithTooFewDiamondsOpensTheDiamondDialogWhichThenBuysIt()
    {
        using var game = Home();
        var items = Game.ZumaController.ItemZumaMgr;
        items.AddItem(ItemType.BoombItem, -items.GetItemTypeCount(ItemType.BoombItem));
        Assert.Equal(0, (int)Game.UserDateMgr.Diamond);
        UIFailView.Show("100", "40", Zuma.UIZumaMainView.Instance);
        game.Until(Open<UIFailView>);

        game.Do("click UIFailView(Clone)/Panel/HammerRF/HammerBtn");
        game.Until(Open<UIDiomandView>);
        Assert.True(Open<UIFailView>());
        Assert.False(Open<UICommView>());

        game.Do("click UIDiomandView(Clone)/Panel/AdBtn");
        game.Until(() => !Open<UIDiomandView>());
        Assert.False(Open<UIFailView>());
        Assert.Equal(0, (int)Game.UserDateMgr.Diamond);
    }

    [Fact]
    public void ResultViewShowsThe2048ValueAndTheDoubleButtonGivesTwiceTheDiamonds()
    {
        using var game = Home();
        Game.GameTypeMgr.SetCurGameType(GameType.Game2048);
        int reward = Game.GameTypeMgr.GetRewardDimandCount(13), got = 0;
        UIResultView.Show(Zuma.UIZumaMainView.Instance, s => got = s, 13);
        game.Until(Open<UIResultView>);
        var result = Bind<UIResultView, UIResultViewBind>();
        Assert.Equal("8K", result.TagetNum.text);
        Assert.Equal(reward.ToString(), result.DiomondCount.text);

        game.Do("click UIResultView(Clone)/Panel/DoubleRewardBtn");
        Assert.False(Open<UIResultView>());
        Assert.Equal(13, got);
        Assert.Equal(2 * reward, (int)Game.UserDateMgr.Diamond);
    }
}
