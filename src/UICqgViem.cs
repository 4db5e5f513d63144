/*
 * Fetches a saved money balance from the server each time the panel is shown, and lets the player
 * claim it now or tells them to come back tomorrow. Show dispatches an ad message and opens the
 * panel. OnLoadFinish wires the buttons through the bind, OnShow posts the data request, and GetOK
 * fills the amount and picks the visible button from status. A failed request shows a tip and
 * closes the panel, and every close dispatches 红点取消 for 存钱罐.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class UICqgViem : UIInstance,IMsgSender
{
    private UICqgViemBind _bind;
    private static IMsgSender msgSender;
    public static void Show()
    {
        // Show is static and has no instance to use, so the static msgSender is passed as the
        // sender of the ad message.
        CMsgDispatcher.DispatchMessage(msgSender, ECustomMessageType.显示广告, GGname.banner, null);
        UIMgr.Show<UICqgViem>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UICqgViemBind>();
        _bind.closeBtn.onClick.AddListener(OnClose);
        _bind.todayBtn.onClick.AddListener(OnTodayBtn);
        _bind.tomorrowBtn.onClick.AddListener(OnTomorrowBtn);
    }

    protected override void OnShow()
    {
        base.OnShow();
        SingBase<NetMgr>.Instance.GameToPost("", JieKouEnum.获取存钱罐数据接口, GetOK, GetFail);
    }

    void GetFail(string str)
    {
        UITipDiolog.Show(str);
        OnClose();
    }

    void GetOK(string obj)
    {
        N_CqgData.Root _resultJson = JsonMapper.ToObject<N_CqgData.Root>(obj);
        _bind.moneyText.text = _resultJson.data.cqg_money + "元";
        // Status 1 shows only the claim-now button, and status 2 shows the tomorrow button with
        // its image; any other status hides all three.
        _bind.todayBtn.gameObject.SetActive(_resultJson.data.status==1);
        _bind.tomorrowBtn.gameObject.SetActive(_resultJson.data.status==2);
        _bind.tomorrowCanImage.SetActive(_resultJson.data.status == 2);
    }

    #region 按钮

    public override void OnClose()
    {
        base.OnClose();
        
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点取消, HongDianEnum.存钱罐);
    }

    void OnTodayBtn()
    {
        // A successful claim goes to GetMoney and a failed one reuses GetFail, so either outcome
        // closes the panel.
        SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.领取存钱罐的红包券接口, GetMoney, GetFail);
    }

    void GetMoney(string obj)
    {
        UIGongXiViem.Show(JsonMapper.ToObject<N_GetHB.Root>(obj));
        OnClose();
    }

    void OnTomorrowBtn()
    {
        UITipDiolog.Show("当前不可领取，请明日记得来领取哦");
    }
    

    #endregion
}
