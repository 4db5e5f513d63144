/*
 * Handles the 点开红包 message: it looks up the HB_one for the tapped kind, refuses with a tip when
 * isOpne is false, and otherwise posts a claim with StatesGame.id and task_id. When toGG is set on
 * Android, the claim runs as the callback of the GGname.激励视频 ad message instead. The reply opens
 * UIGongXiViem, and for 新手红包 it also passes UIteaching as a follow-up. OnDisable removes the
 * handlers that OnEnable registers.
 */
using UnityEngine;

using System;
using UnityEngine.UI;
public class HBmgr : SingBase<HBmgr>, IMsgReceiver, IMsgSender
{
    HB_enum nowHB { get; set; }//当前领取的红包

    private void OnEnable()
    {
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.点开红包, OnClickHB);
    }

    void OnClickHB(object[] param)
    {
        //红包参数
        HB_one hb = HB_state.hb_dic[(HB_enum)param[0]];
        // Kept for GetHBOK; a second tap before the reply arrives replaces it.
        nowHB = (HB_enum)param[0];
        //是否红包可打开
        if (!hb.isOpne)
        {
            UITipDiolog.Show("红包无法使用");
            return;
        }

        var click = new Action(() =>
        {
            q<int, int> q = new q<int, int>(StatesGame.id, hb.task_id);
            NetMgr.Instance.GameToPost(LitJson.JsonMapper.ToJson(q), JieKouEnum.领取红包奖励, GetHBOK, Fail);

        });

        //如果需要看视频
        if (hb.toGG && Application.platform == RuntimePlatform.Android)
        {
            //播放激励视频，就直接领取
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, click);
        }
        else
        {
            click();
        }
    }


    private void Fail(string str)
    {
        UITipDiolog.Show(str);

    }

    private void GetHBOK(string obj)
    {
        //如果是新手红包，显示新手教学领取钻石
        if (nowHB == HB_enum.新手红包)
        {
            Action tem = ()=>
            {
                UIteaching.Show();
                
            };
            UIGongXiViem.Show(LitJson.JsonMapper.ToObject<N_GetHB.Root>(obj), tem) ;
        }
        else
        {
            UIGongXiViem.Show(LitJson.JsonMapper.ToObject<N_GetHB.Root>(obj));
        }

    }

    private void OnDisable()
    {
        CMsgDispatcher.RemoveAllMessageHandler(this);
    }

    internal void Init()
    {

    }
}
