/*
 * Listens for global game messages and turns them into UI, sound, ad and quest effects. Awake
 * stores the instance in _ins and registers each handler with CMsgDispatcher; handlers take an
 * object[] and cast its first element where they use it. HongDian dot state lives in hongdianDic.
 * HongDianInit asks the server for task, sign-in and wheel data, and the reply callbacks raise or
 * clear dots through AddHongDian and LessHongDian, which keep the counters and call
 * UIZumaMainView.ShowHongdian. Page switches count toward a delayed 插屏广告1 message whose settings
 * come from SetQhcp_config.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zuma;

// 全局事件管理
public class GameEventMgr : MonoBehaviour,IMsgReceiver, IMsgSender
{
    //已合成次数
    public static int now2048Count = 0;

    public static GameEventMgr _ins;

    /// <summary>
    /// Stays false until SetQhcp_config runs, so ExChangUI does nothing before that.
    /// </summary>
    private bool  ChaPinGGisOn { get;set; }
    //使用控制插屏广告的次数
    private int  ExChanguiToGGcount { get;set; }
    //延迟秒数
    private  int YanchiToGG { get;set; }
    //当前切换页面的次数
    private int nowExChanguiToGGcount = 0;

    //初始化红点字典
    private  Dictionary<HongDianEnum, HongdianDate> hongdianDic = new Dictionary<HongDianEnum, HongdianDate>()
    {
        //任务红点
        { HongDianEnum.任务, new HongdianDate() },
        //存钱罐红点
        { HongDianEnum.存钱罐, new HongdianDate() {maxCount = 5 } },
        //签到红点
        { HongDianEnum.签到, new HongdianDate() },
        //转盘红点
        { HongDianEnum.转盘, new HongdianDate() },
        //签到在线红包红点
        { HongDianEnum.签到在线红包, new HongdianDate() },
    };

    void Awake()
    {
        _ins = this;
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.has2048,Has2048);
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.关闭原生信息流,CloseFeelAD);

        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.关闭Banner, CloseBannerAD);
        //切换页面
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.切换页面, ExChangUI);
        //红点改变
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.红点增加, AddHongDian);
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.红点取消, LessHongDian);
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.提示飞行字, ShowTips);

    }

    private void ShowTips(object[] param)
    {
        string tips = (string)param[0];
        TipsMgr.Instance.ShowTip(tips,2,90);
    }

    /// <summary>
    /// Requests data for every HongDianEnum value, then redraws all dots from the current counters
    /// at once; replies arrive later and update their own dots.
    /// </summary>
    public void HongDianInit() {
        foreach (var item in  System.Enum.GetValues(typeof(HongDianEnum)))
        {
            HongDianRestGetData((HongDianEnum)item);
        }
        RestHongDianShow();
    }

    //请求数据
    public void HongDianRestGetData(HongDianEnum hd) {
        if (hd == HongDianEnum.任务)
        {
                NetMgr.Instance.GameToPost(JieKouEnum.获取任务, QuestOKCall, failCall);
            return;
        }
        // 存钱罐 makes no request and keeps whatever count AddHongDian gave it; 签到在线红包 matches no
        // branch and is skipped as well.
        if (hd == HongDianEnum.存钱罐)
        {
            return;
        }
        if (hd == HongDianEnum.签到)
        {
                NetMgr.Instance.GameToPost(JieKouEnum.获取签到数据, QiandaoOKCall, failCall);
            return;
        }
        if (hd == HongDianEnum.转盘)
        {
          NetMgr.Instance.GameToPost(JieKouEnum.抽奖转盘数据接口, ZhuanPanOKCall, failCall);
            return;
        }
    }

    private void ZhuanPanOKCall(string obj)
    {
        var data = LitJson.JsonMapper.ToObject<N_GetZPstate.Root>(obj);
        int can = data.data.can_luck_draw_num;
        var num= data.data.zp_config.cj_num - data.data.zp_config.free_num;
        // The dot shows when can_luck_draw_num exceeds cj_num minus free_num: with cj_num 10 and
        // free_num 3 the bar is 7, so 8 raises the dot and 7 clears it.
        if (can> num)
        {
            AddHongDian(HongDianEnum.转盘);
           
        }
        else
        {
            LessHongDian(HongDianEnum.转盘);
        }
    }


    private void QiandaoOKCall(string obj)
    {
        var data = LitJson.JsonMapper.ToObject<N_GetQiandao.Root>(obj);
        if (data.data.today_has_sign==1)
        {
            LessHongDian(HongDianEnum.签到);
        }
        else
        {
            AddHongDian(HongDianEnum.签到);
            // The sign-in view opens only while ZumaGuideMgr.IsZumaGuid is true.
            if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid)
            {
                UIQianDaoViem.Show(true);
            }
        }
    }

    private void failCall(string obj)
    {
        Debug.LogError("数据拉取失败");
    }


    //请求回来的数据
    private void QuestOKCall(string obj) {
        var data=LitJson.JsonMapper.ToObject<N_QuestGet.Root>(obj);
        
        // The first task with status 1 whose QuestMgr count has reached tj_num raises the dot and
        // stops; if none qualifies, including an empty list, the dot is cleared.
        foreach (var item in data.data.task_list)
        {
            if (item.status==1&& SingBase<QuestMgr>.Instance.GetQCount(item.hb_name)>= item.tj_num)
            {
                AddHongDian(HongDianEnum.任务);
                return;
            }
        } 
         LessHongDian(HongDianEnum.任务);
    }

  

    //消失
    void LessHongDian(params object[] param) { 

        // Resets the count, so the dot needs maxCount fresh increments to return, and hides it.
        // The params signature lets callbacks pass the enum directly and the dispatcher pass its
        // array; the key must be in hongdianDic or the lookup throws.
        hongdianDic[(HongDianEnum)param[0]].nowCount = 0;
        UIZumaMainView.Instance.ShowHongdian((HongDianEnum)param[0],false);
    }

    //增加
    void AddHongDian(params object[] param)
    {
        // Counts up and clamps at maxCount, showing the dot once the count reaches it; it never
        // hides the dot. For 存钱罐 with maxCount 5, four calls show nothing, the fifth shows it, and
        // later calls keep the count at 5.
        hongdianDic[(HongDianEnum)param[0]].nowCount += 1;
        if (hongdianDic[(HongDianEnum)param[0]].nowCount >= hongdianDic[(HongDianEnum)param[0]].maxCount)
        {
            hongdianDic[(HongDianEnum)param[0]].nowCount = hongdianDic[(HongDianEnum)param[0]].maxCount;
            UIZumaMainView.Instance.ShowHongdian((HongDianEnum)param[0], true);
        }

    }

    private void RestHongDianShow() {

        foreach (var item in hongdianDic)
        {
            UIZumaMainView.Instance.ShowHongdian(item.Key, item.Value.nowCount >= item.Value.maxCount );
        }
    }


    //切换页面
    private void ExChangUI(object[] param)
    {
        // Every ExChanguiToGGcount-th switch resets the counter and starts the delayed ad: with a
        // count of 3, switches one and two do nothing and the third fires. A count of 0 or less
        // fires on every switch because of the >= test.
        if (ChaPinGGisOn&&!ZumaGuideMgr.isNewPlayer)
        {
            nowExChanguiToGGcount++;
            if (nowExChanguiToGGcount>=ExChanguiToGGcount)
            {
                nowExChanguiToGGcount = 0;
                StartCoroutine(YanchiGG());
            }
        }
    }

    private System.Collections.IEnumerator YanchiGG()
    {
        // WaitForSeconds uses scaled time, so a paused time scale holds the ad back.
        yield return new WaitForSeconds(YanchiToGG);
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.插屏广告1, null);
    }

    //关闭banner广告
    void CloseBannerAD(object[] param)
    {
        // Calls into the Android plugin through a Java class handle made and disposed on every call.
        AndroidJavaClass javaClass1 = new AndroidJavaClass("com.bytedance.ad.sdk.mediation.AdManager");
        javaClass1.CallStatic("CloseBannerViem");
        javaClass1.Dispose();
    }

    void CloseFeelAD(object[] param)
    {
        AndroidJavaClass javaClass1 = new AndroidJavaClass("com.bytedance.ad.sdk.mediation.FeedAdManager");
        javaClass1.CallStatic("ClosefeedADViem");
        javaClass1.Dispose();
    }

    //老手红包
    void Has2048(object[] param)
    {
        now2048Count++;
        Debug.LogError("老手红包");
        // Sound, dialog and quest progress happen at once; the coroutine shows the supperHB
        // element and its dialog 2.2 seconds later.
        StartCoroutine(ShowSuperHB());
        AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName._2048);
        UIZumaHas2048Diolog.Show();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1, Quest_enum.合成1次2048, 1);
    }

    private System.Collections.IEnumerator ShowSuperHB()
    {
        yield return new WaitForSeconds(2.2f);
        UIZumaMainView.Instance._bind.supperHB.gameObject.SetActive(true);
        UIZumaMainView.Instance._bind.supperHBAnim.SetBool("toRotation", true);

        //弹出巨幅红包提示窗口
        UISuperHBDiolog.Show();
    }


    /// <summary>
    /// yanchi is the delay in seconds read by YanchiGG and count the number of switches ExChangUI
    /// waits for.
    /// </summary>
    public void SetQhcp_config(bool on, int yanchi,int count) {

        ChaPinGGisOn = on;
        ExChanguiToGGcount = count;
        YanchiToGG = yanchi;
    }

}
