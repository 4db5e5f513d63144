using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The money hub on the Zuma home screen (issue 17): sign-in, quests, wheel, piggy bank, withdraw and
/// complaint, each opened from the home view and answered by the server stand-in.
/// </summary>
public class HubTests
{
    static bool Open<T>() where T : UIInstance => GameFixture.Find<T>() is T v && v.IsActive();

    static bool Showing(string text) => Host.Screen().Contains(text);

    /// <summary>Taps the centre of a button as the finger would (several items share a name).</summary>
    static void Tap(GameFixture game, Component c)
    {
        var corners = new Vector3[4];
        ((RectTransform)c.transform).GetWorldCorners(corners);
        var centre = (corners[0] + corners[2]) / 2;
        game.Do($"tap {Mathf.RoundToInt(centre.x)} {Mathf.RoundToInt(centre.y)}");
    }

    static void TakeReward(GameFixture game)
    {
        game.Until(() => Open<UIGongXiViem>());
        game.Do("click UIGongXiViem(Clone)/frame/getBtn");
        game.Until(() => !Open<UIGongXiViem>());
    }

    [Fact]
    public void SignInAfterTheVideoPaysAndTheViewThenShowsTodaySigned()
    {
        using var game = new GameFixture().ToHome();
        int gold = game.Server.State.Gold;
        game.Do("click btn2");
        game.Until(() => Object.FindObjectsOfType<ItemQiandao>().Length == 7);
        Assert.False(GameFixture.Find<UIQianDaoViemBind>().qianDaoOK.activeSelf);

        game.Do("click qianDaoBtn");
        TakeReward(game);
        Assert.Equal(gold + 500, game.Server.State.Gold);

        game.Do("click btn2");
        game.Until(() => GameFixture.Find<UIQianDaoViemBind>().qianDaoOK.activeSelf && Object.FindObjectsOfType<ItemQiandao>().Length == 7);
        var day1 = Object.FindObjectsOfType<ItemQiandao>().Single(i => i.days.text == "第1天");
        Assert.Equal(Color.white, day1.yiling.color);
        Assert.False(day1.mySpine.activeSelf);
    }

    [Fact]
    public void AFinishedQuestIsClaimedAndShownComplete()
    {
        using var game = new GameFixture().ToHome();
        SingBase<QuestMgr>.Instance.QuestADD(Quest_enum.领取签到在线红包2次, 2);
        int gold = game.Server.State.Gold;
        game.Do("click btn1");
        game.Until(() => Object.FindObjectsOfType<QuestPrefab>().Length == 6);
        var quest = Object.FindObjectsOfType<QuestPrefab>().Single(q => q.nameQ.text == "领取签到在线红包2次");
        Assert.Equal("2/2", quest.expCount.text);
        Assert.False(quest.closeBtn.gameObject.activeSelf);

        Tap(game, quest.getButton);
        TakeReward(game);
        Assert.Equal(gold + 200, game.Server.State.Gold);
        game.Until(() => Object.FindObjectsOfType<QuestPrefab>().Any(q => q.nameQ.text == "领取签到在线红包2次" && q.isCompleteObj.activeSelf));
    }

    [Fact]
    public void WheelSpinsToTheDrawnPrizeFreeThenTenfoldThenAfterAVideo()
    {
        using var game = new GameFixture().ToHome();
        int gold = game.Server.State.Gold;
        game.Do("click btn3");
        var wheel = GameFixture.Find<UIZhuanPanViewBind>();
        game.Until(() => wheel.chouBtn.gameObject.activeSelf && wheel.giftPrefab.All(g => g.activeSelf));
        Assert.Equal("10", wheel.zhuanCount.text);

        // First free draw: 中量红包 (slot 1), after more than four full turns.
        game.Do("click chouBtn");
        float turned = 0, last = 0;
        game.Until(() =>
        {
            float z = wheel.PanZi.rectTransform.eulerAngles.z;
            turned += Mathf.Abs(Mathf.DeltaAngle(last, z));
            last = z;
            return Open<UIGongXiViem>();
        });
        Assert.True(turned > 1440, "turned " + turned);
        Assert.Equal(300f, last, 1);
        TakeReward(game);
        Assert.Equal(gold + 300, game.Server.State.Gold);

        // Second: 下次十倍 offers a video for ×10; the third free draw pays 少量红包 ×10.
        game.Until(() => wheel.chouBtn.gameObject.activeSelf && wheel.zhuanCount.text == "9");
        game.Do("wait 1", "click chouBtn");
        game.Until(() => wheel.get10frame.activeSelf);
        game.Do("click get10Btn");
        game.Until(() => wheel.zhuanTime_10.activeSelf);
        game.Do("click UITipDiolog(Clone)/frame/okBtn", "wait 1", "click chouBtn");
        TakeReward(game);
        Assert.Equal(gold + 300 + 1000, game.Server.State.Gold);

        // Free draws used up: the video button draws 大量红包.
        game.Until(() => wheel.chouGGBtn.gameObject.activeSelf && !wheel.chouBtn.gameObject.activeSelf);
        game.Do("wait 1", "click chouGGBtn");
        TakeReward(game);
        Assert.Equal(gold + 300 + 1000 + 800, game.Server.State.Gold);
    }

    [Fact]
    public void PiggyBankIsClaimedOnceThenWaitsForTomorrow()
    {
        using var game = new GameFixture().ToHome();
        int gold = game.Server.State.Gold;
        var cqg = ClaimPiggyBank(game);
        Assert.Equal(gold + 2000, game.Server.State.Gold);

        game.Do("click cqgBtn");
        game.Until(() => cqg.tomorrowBtn.gameObject.activeSelf);
        Assert.Equal("0元", cqg.moneyText.text);
        Assert.False(cqg.todayBtn.gameObject.activeSelf);
    }

    static UICqgViemBind ClaimPiggyBank(GameFixture game)
    {
        game.Do("click cqgBtn");
        var cqg = GameFixture.Find<UICqgViemBind>();
        game.Until(() => cqg.todayBtn.gameObject.activeSelf);
        Assert.Equal("0.2元", cqg.moneyText.text);
        game.Do("click todayBtn");
        TakeReward(game);
        return cqg;
    }

    [Fact]
    public void WithdrawalTheBalanceCoversIsRecordedAndOneItDoesNotIsRefused()
    {
        using var game = new GameFixture().ToHome();
        ClaimPiggyBank(game);
        int gold = game.Server.State.Gold;
        game.Do("click tixian1");
        var view = GameFixture.Find<UIGetMoneyDiologBind>();
        game.Until(() => view.hbRect.GetComponentsInChildren<MoneyPrefab>().Length == 4);
        MoneyPrefab Option(string amount) => view.hbRect.GetComponentsInChildren<MoneyPrefab>().Single(m => m.money.text == amount);

        Tap(game, Option("0.3元").ClickMe);
        Assert.StartsWith("需要3000红包卷", view.getRuleText.text);
        game.Do("click getBtn");
        game.Until(() => Showing("您的提现申请成功"));
        Assert.Equal(gold - 3000, game.Server.State.Gold);
        game.Do("click UITipDiolog(Clone)/frame/okBtn", "click recordBtn");
        game.Until(() => view.tixianjiluRect.GetComponentsInChildren<JLPrefab>().Length == 1);
        Assert.Equal("0.3元", view.tixianjiluRect.GetComponentInChildren<JLPrefab>().money.text);
        Assert.Equal("0.3元", view.oldAllMoney.text);

        game.Do("click tixianCloseBtn");
        game.Until(() => view.hbRect.GetComponentsInChildren<MoneyPrefab>().Length == 4);
        Tap(game, Option("1元").ClickMe);
        game.Do("click getBtn");
        game.Until(() => Showing("红包券余额不足,提现1元需要10000红包券"));
        Assert.Equal(gold - 3000, game.Server.State.Gold);
    }

    static UItousuBind ComplaintForm(GameFixture game)
    {
        game.Do("click qpBtn");
        var form = GameFixture.Find<UItousuBind>();
        game.Until(() => form.contentRect.GetComponentsInChildren<TouSuPrefab>().Length >= 13);
        Assert.Equal(13, form.contentRect.GetComponentsInChildren<TouSuPrefab>().Length);
        Tap(game, form.contentRect.GetComponentsInChildren<TouSuPrefab>().Single(t => t.nameTip.text == "骚扰").myButton);
        Assert.True(form.frameSubmit.activeSelf);
        Assert.Equal("骚扰", form.biaotiText.text);
        return form;
    }

    [Fact]
    public void ComplaintIsAskedForTextThenFiled()
    {
        using var game = new GameFixture().ToHome();
        var form = ComplaintForm(game);
        var back = form.closeBtn.transform.position;
        game.Do("click submitBtn");
        Assert.True(Showing("请输入内容"));
        Assert.True(Open<UItousu>());

        Tap(game, form.inputField);
        game.Do("type " + new string('长', 201), "click submitBtn");
        Assert.True(Showing("内容超出200字"));

        form.inputField.text = "";
        game.Do("wait 3", "type 总是弹出广告");
        Assert.Equal("6/200", form.textCount.text);
        game.Do("click submitBtn");
        game.Until(() => Showing("提交成功"));
        Assert.False(Open<UItousu>());

        // Reopened, it lists the reasons alone: the rows of the last form went with it. The three tips left it in place.
        ComplaintForm(game);
        Assert.Equal(back, form.closeBtn.transform.position);
    }

    [Fact]
    public void ComplaintTheServerCannotTakeShowsItsMessage()
    {
        using var game = new GameFixture().ToHome();
        var form = ComplaintForm(game);
        form.inputField.text = "总是弹出广告";
        game.Server.Dispose();
        game.Do("click submitBtn");
        game.Until(() => Showing("网络错误了"));
        Assert.False(Open<UItousu>());
    }
}
