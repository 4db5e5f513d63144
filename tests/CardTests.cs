using System.Linq;
using Card;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The card game through its views and CardMgr, driven by the host's commands. Screen points: the hand's current
/// card is at 410 144; a column's end card is caught by a drop 110 below it (the card rides above the finger).
/// </summary>
public class CardTests
{
    static CardMgr Mgr => CardMgr.Instance;

    /// <summary>A new player leaves Zuma's red-envelope guide and opens the card game with the given saved board and hand.</summary>
    static GameFixture Card(string columns = null, string hand = null, bool tutorialDone = true, string items = null, int count2048 = 0, int best = 0)
    {
        var game = new GameFixture(buildScene: false);
        if (columns != null) ObscuredPrefs.SetString("CardDatekey", columns);
        if (hand != null) ObscuredPrefs.SetString("creatCardDatekey", hand);
        if (items != null) ObscuredPrefs.SetString("itemCardDateKey", items);
        if (count2048 > 0) ObscuredPrefs.SetInt("CountCompund2048CardKey", count2048);
        if (best > 0) Utility.PlayerPrefsSetBigInt("CardHistorySorceKey", best);
        Scene.Build();
        game.ToHome();
        // Zuma's red-envelope guide, which the home answer opens for a new player, would stay over the next game: closed once up.
        game.Until(() => UIMgr.TryGetInstance<Zuma.UIZumaGuidView>() is UIInstance guide && guide != null && guide.IsActive());
        UIMgr.Close<Zuma.UIZumaGuidView>();
        var types = GameController.Instance.GameTypeMgr;
        types.AddGame(GameType.card);
        types.TryUnlockgame(GameType.card);
        if (tutorialDone) GameController.Instance.CardController.CompletedNewGuid();
        types.SetCurGameType(GameType.card);
        types.StartGame(null);
        if (tutorialDone) game.Until(() => Mgr != null && Mgr.GetCurCard != null && Mgr.GetCurCard.RectTransform.anchoredPosition.x == 50);
        return game;
    }

    /// <summary>The numbers shown in a column, base card (0) first.</summary>
    static int[] Column(int i) => Mgr.CardTrs[i].GetComponentsInChildren<Card.Card>().Select(c => c.Index).ToArray();

    static void Drop(GameFixture game, int column)
    {
        int cards = Column(column).Length - 1;
        game.Do($"drag 410 144 {90 + 180 * column} {868 - 68 * Mathf.Max(cards - 1, 0)}", "wait 1.5");
    }

    static CardController Controller => GameController.Instance.CardController;

    [Fact]
    public void TutorialPlacesMergesUsesUniversalScissorsAndRecycleThenOpensTheBoard()
    {
        using var game = Card(tutorialDone: false);
        game.Until(() => NewGuidCardMgr.Instance != null);
        game.Do("wait 2", "drag 410 144 270 868", "wait 3", "drag 410 144 90 868", "wait 3", "drag 410 144 90 800", "wait 4",
            "click AllPowerfulCardBtn", "wait 3", "drag 410 144 90 868", "wait 3", "click ScissorBtn", "wait 3", "tap 90 890", "wait 0.6");
        Assert.Equal(new[] { 0, 1, 2 }, NewGuidCardMgr.Instance.CardTrs[0].GetComponentsInChildren<Card.Card>().Select(c => c.IntY));
        game.Do("wait 2.4");
        Assert.Equal("不需要的牌，拖到回收站丢弃", GameFixture.Find<UICardGuidViewBind>().Des.text);
        game.Do("drag 410 144 620 150");
        game.Until(() => Mgr != null && Mgr.GetCurCard != null);
        Assert.True(Controller.IsCardNewGuid);
        Assert.Equal(new[] { 0 }, Column(0));
        UICardGuidView.Close();
        Assert.False(UIMgr.TryGetInstance<UICardGuidView>().IsActive());
    }

    [Fact]
    public void DropRefusedOnAFullColumnMergesOnAnEqualCardAndStacksOnAnother()
    {
        using var game = Card("[[0,3],[0],[0],[0,1,2,3,4,5,6,1,2]]", "[5,3]");
        Drop(game, 3);
        Assert.Equal(9, Column(3).Length);
        Assert.Equal(3, Mgr.GetCurCard.Index);
        Drop(game, 0);
        Assert.Equal(new[] { 0, 4 }, Column(0));
        Assert.Equal(5, Mgr.GetCurCard.Index);
        Drop(game, 0);
        Assert.Equal(new[] { 0, 4, 5 }, Column(0));
    }

    [Fact]
    public void ChainOfThreeScoresEachMergeShowsTheComboAndUnlocksTheNextGame()
    {
        using var game = Card("[[0,8,7,6],[0],[0],[0]]", "[1,6]");
        game.Do("drag 410 144 90 732");
        game.Until(() => GameFixture.Find<UICardCombView>() != null);
        UICardCombView.Close();
        game.Until(() => GameFixture.Shown("UINewModelView(Clone)"));
        Assert.Equal(new[] { 0, 9 }, Column(0));
        Assert.Equal(128 * 1 + 256 * 2 + 512 * 3, (int)Controller.CardSorce);
        Assert.Equal(10, (int)Controller.CardTagetNum);
        Assert.True(GameController.Instance.GameTypeMgr.Games[GameType.hexagon].Islock);
    }

    [Fact]
    public void TwoTensMake2048TheRewardAndTheNextLevel()
    {
        using var game = Card("[[0,10],[0],[0],[0]]", "[1,10]");
        Drop(game, 0);
        Assert.True(Mgr.Bg2048.activeSelf);
        game.Until(() => GameFixture.Shown("UIResultView(Clone)") && GameFixture.Find<UIResultViewBind>().gameObject.activeInHierarchy);
        Assert.Equal(new[] { 0 }, Column(0));
        Assert.Equal(1, (int)Controller.CountCompund2048);
        Assert.Equal("10", GameFixture.Find<UIResultViewBind>().DiomondCount.text);
        game.Do("click RewardBtn", "wait 2");
        Assert.Equal(2, (int)Controller.Level);
    }

    [Fact]
    public void UniversalCardIsRefusedOnABaseAndOnElevenStaysEleven()
    {
        using var game = Card("[[0,11],[0],[0],[0]]", "[1,5]", count2048: 30);
        game.Do("click AllPowerfulCardBtn");
        Assert.Equal(-1, Mgr.GetCurCard.Index);
        Assert.Equal(2, Controller.ItemCardMgr.GetItemTypeCount(ItemType.UniversalCard));
        Drop(game, 1);
        Assert.Equal(new[] { 0 }, Column(1));
        Assert.Equal(-1, Mgr.GetCurCard.Index);
        Drop(game, 0);
        Assert.Equal(11, Mgr.Bg2048.GetComponentInChildren<Card.Card>().Index);
        game.Until(() => GameFixture.Shown("UIResultView(Clone)") && GameFixture.Find<UIResultViewBind>().gameObject.activeInHierarchy);
        Assert.Equal("150", GameFixture.Find<UIResultViewBind>().DiomondCount.text);
    }

    [Fact]
    public void ScissorsCutAColumnCardAndTheCardsBelowMoveUpAndMerge()
    {
        using var game = Card("[[0,3,5,3],[0],[0],[0]]", "[1,2]");
        game.Do("click ScissorBtn");
        Assert.True(Controller.ItemCardMgr.IsUsingItem());
        game.Do("tap 90 980", "wait 2");
        Assert.Equal(new[] { 0, 4 }, Column(0));
        Assert.Equal(2, Controller.ItemCardMgr.GetItemTypeCount(ItemType.ScissorItem));
        game.Do("click ScissorBtn", "tap 90 1048", "wait 2");
        Player.SendApplicationFocus(false);
        Assert.Equal("[[0],[0],[0],[0]]", ObscuredPrefs.GetString("CardDatekey"));
    }

    [Fact]
    public void ACutWhoseMergesReach2048CelebratesItAndTheCardBelowMovesUp()
    {
        using var game = Card("[[0,10,9,5,9,3],[0],[0],[0]]", "[1,2]");
        game.Do("click ScissorBtn", "tap 90 912");
        game.Until(() => GameFixture.Shown("UIResultView(Clone)") && GameFixture.Find<UIResultViewBind>().gameObject.activeInHierarchy);
        game.Do("click RewardBtn", "wait 1", "click ScissorBtn", "tap 90 1048", "wait 2");
        Assert.Equal(new[] { 0 }, Column(0));
    }

    [Fact]
    public void RecycleBinTakesTheCardAndDealsTheNext()
    {
        using var game = Card(null, "[4,6]");
        game.Do("drag 410 144 620 150", "wait 1");
        Assert.Equal(4, Mgr.GetCurCard.Index);
        Assert.Equal(1, Controller.ItemCardMgr.GetItemTypeCount(ItemType.RecycleCard));
        Assert.Equal(new[] { 0 }, Column(0));
        UICardMainView.Close();
        Assert.False(UICardMainView.Instance.IsActive());
    }

    [Fact]
    public void DecliningToBuyARecycleReturnsTheCardAndOnlyAPressOnItPicksItUp()
    {
        using var game = Card(null, "[4,6]", items: "[{\"Id\":3,\"Times\":3,\"IsCanUsered\":1},{\"Id\":4,\"Times\":3,\"IsCanUsered\":1},{\"Id\":5,\"Times\":0,\"IsCanUsered\":1}]");
        game.Do("drag 410 144 620 150", "wait 1", "click CloseBtn", "wait 1");
        Assert.Equal(6, Mgr.GetCurCard.Index);
        game.Do("drag 360 700 90 868", "wait 1.5");
        Assert.Equal(new[] { 0 }, Column(0));
        Drop(game, 0);
        Assert.Equal(new[] { 0, 6 }, Column(0));
    }

    [Fact]
    public void BuyingScissorsWithAdDiamondsStartsTheCut()
    {
        using var game = Card(null, null, items: "[{\"Id\":3,\"Times\":0,\"IsCanUsered\":1},{\"Id\":4,\"Times\":3,\"IsCanUsered\":1},{\"Id\":5,\"Times\":2,\"IsCanUsered\":1}]");
        Player.SendApplicationFocus(false);
        Assert.Equal($"[{Mgr.Down.GetChild(0).GetComponent<Card.Card>().Index},{Mgr.GetCurCard.Index}]", ObscuredPrefs.GetString("creatCardDatekey"));
        Drop(game, 0);
        game.Do("click ScissorBtn", "wait 1", "click AdBtn", "wait 1.5");
        Assert.Equal(1, Controller.ItemCardMgr.GetItemTypeCount(ItemType.ScissorItem));
        Assert.Equal(0, GameController.Instance.UserDateMgr.Diamond.GetDecrypted());
        Assert.True(Controller.ItemCardMgr.IsUsingItem());
    }

    [Fact]
    public void FullBoardShowsTheFailDialogAndRestartClearsIt()
    {
        const string full = "[0,1,2,3,4,5,6,7,8]";
        using var game = Card($"[{full},{full},{full},{full}]", "[1,2]", best: 64);
        game.Until(() => GameFixture.Find<UIFailViewBind>() is UIFailViewBind v && v.gameObject.activeInHierarchy);
        Assert.Equal("0", GameFixture.Find<UIFailViewBind>().CurSroce.text);
        game.Do("click ReStartBtn", "wait 1");
        Assert.All(Enumerable.Range(0, 4), i => Assert.All(Column(i), n => Assert.Equal(0, n)));
        Assert.Equal(0, (int)Controller.CardSorce);
    }

    [Fact]
    public void BoardHandAndItemsComeBackAfterTheAppLosesFocus()
    {
        string prefs;
        using (var game = Card("[[0,3],[0],[0],[0]]", "[2,3]"))
        {
            Drop(game, 0);
            game.Do("click AllPowerfulCardBtn");
            Player.SendApplicationFocus(false);
            prefs = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
        }
        using var again = new GameFixture(buildScene: false);
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), prefs);
        Scene.Build();
        again.Until(() => GameFixture.Find<Zuma.UIZumaMainView>() != null && !GameFixture.Shown("UILoadingView(Clone)"), 40);
        GameController.Instance.GameTypeMgr.SetCurGameType(GameType.card);
        GameController.Instance.GameTypeMgr.StartGame(null);
        again.Until(() => Mgr != null && Mgr.GetCurCard != null && Mgr.CardTrs[0].childCount == 2);
        Assert.Equal(new[] { 0, 4 }, Column(0));
        Assert.Equal(2, Mgr.GetCurCard.Index);
        Assert.Equal(2, Controller.ItemCardMgr.GetItemTypeCount(ItemType.UniversalCard));
    }
}
