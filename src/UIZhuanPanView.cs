/*
 * Runs a server-driven prize wheel. OnShow requests the wheel state, and GetOK sets the
 * remaining-draw label, the free-draw count and which draw button is visible. ExChangSpine then
 * fills the gift slots, records each prize id in JiangliIDs and enables drawing. A draw posts to
 * the lottery interface, directly while free draws remain or after a rewarded video otherwise.
 * ZhuanOK spins the wheel to the slot holding the won prize, and GiveReward shows the result and
 * fetches the wheel state again. CanChou blocks new draws while a request or a refresh is pending.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zuma;
using Object = UnityEngine.Object;


public class UIZhuanPanView : UIInstance, IMsgSender, IMsgReceiver
{
    #region 构造


    private UIZhuanPanViewBind _bind;

    /// <summary>
    /// False from OnShow until ExChangSpine finishes, and from a free draw until either a failure
    /// response or the next refresh completes.
    /// </summary>
    private bool CanChou  { get; set; }


    public static UIZhuanPanView Instance;
    private static IMsgSender msgSender;
    public static void Show()
    {
        UIMgr.Show<UIZhuanPanView>(obj =>
        {
           
        });
    }



    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        Instance = this;
      
        _bind = GetComponent<UIZhuanPanViewBind>();
        _bind.chachaBtn.onClick.AddListener(OnClose);
        _bind.chouBtn.onClick.AddListener(OnChouBtn);
        _bind.chouGGBtn.onClick.AddListener(OnChouBtn);
        _bind.get10Btn.onClick.AddListener(ONget10Btn);
        _bind.get10CloseBtn.onClick.AddListener(ONget10CloseBtn);
        _bind.explainBtn.onClick.AddListener(() =>
        {
            UITipBigDiolog.Show(zhuanRule);
        });
        // The home-data refresh message only updates the two balance labels, through RestMoney.
        CMsgDispatcher.AddMessageHandler(this,ECustomMessageType.主页数据刷新, RestMoney);
    }

   private const string zhuanRule = "1.抽奖100%概率获得奖励\n2.默认有10次抽奖机会\n3.每天12点、18点、0点重置抽奖次数";
    private void ONget10CloseBtn()
    {
        _bind.get10frame.SetActive(false);
    }

    private void ONget10Btn()
    {
        // The ten-times request goes out only from inside the callback handed over with the
        // rewarded-video message, and sends 1 as its second value where a normal draw sends 0.
        System.Action act= () =>
        {
            _bind.get10frame.SetActive(false);
            bd<int, int> data = new bd<int, int>(StatesGame.id,1);
            NetMgr.Instance.GameToPost<bd<int, int>>(data,JieKouEnum.转盘抽奖接口, ZhuanOK10, ZhuanFail);
        };
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, act);
    }

    private void RestMoney(object[] param)
    {
        StartCoroutine(RestMoneyWait());
    }

    IEnumerator RestMoneyWait()
    {
        yield return new WaitForSeconds(1);
        // The labels read the static counts on UIZumaMainView one second after the refresh message
        // arrives.
        _bind.hbj.text = UIZumaMainView.hbjCount.ToString();
        _bind.yb.text = UIZumaMainView.ybCount.ToString();
    }

    private void OnChouBtn()
    {
     
        if (CanChou)
        {
            // Cleared before the branch, so a second tap during a free draw is rejected and only
            // logs an error.
            CanChou = false;
            System.Action act = () =>
            {
                CanChou = false;
                bd<int, int> data = new bd<int, int>(StatesGame.id,0);
                NetMgr.Instance.GameToPost<bd<int, int>>(data,JieKouEnum.转盘抽奖接口, ZhuanOK, ZhuanFail);
            };
            // FreeCount is the value computed in the latest GetOK.
            if (FreeCount>0)
            {
                act.Invoke();
            }
            else
            {
                // Stays drawable until the video rewards, so an unfinished video does not lock it.
                CanChou = true;
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, act);
            }
           
        }
        else
        {
            Debug.LogError("转盘没有准备好!");
        }
    }

    private void ZhuanFail(string obj)
    {
        CanChou = true;
        UITipDiolog.Show(obj);
    }

    private void ZhuanOK(string obj)
    {
    
        Debug.LogError(obj);
        N_ZPgift.Root jsonD = JsonMapper.ToObject<N_ZPgift.Root>(obj);
        // JiangliIDs holds the prize ids in slot order, as built by ExChangSpine, so this index is
        // the slot the wheel must stop on.
        int index = JiangliIDs.IndexOf(jsonD.data.get_prize_id);

        _bind.PanZi.rectTransform.rotation = Quaternion.identity;
        Debug.LogError($"gift {index}");
        // Each completed draw response adds one to the spin-three-times quest.
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1,Quest_enum.幸运转盘抽奖3次,1);
        // Four full turns plus 60° per slot. For example, index 2 ends at -1560°, i.e. -120°. The
        // rotation is reset first so every spin starts from the same angle; FastBeyond360 keeps the
        // full turns.
        PanRotion = _bind.PanZi.rectTransform.DORotate(new Vector3(0, 0, -1440 - 60 * index), 3, RotateMode.FastBeyond360)
         .OnComplete(() =>
         {
             StartCoroutine(GiveReward(jsonD));
         }); 
      

    }

    private void ZhuanOK10(string obj)
    {
        // The ten-times purchase spins nothing. It shows a notice and refreshes the wheel state,
        // which updates the 10x marker.
        UITipDiolog.Show("下次抽奖获得10倍奖励！");
        NetMgr.Instance.GameToPost(JieKouEnum.抽奖转盘数据接口, GetOK, Fail);
    }

    IEnumerator GiveReward(N_ZPgift.Root jsonD)
    {
        yield return new WaitForSeconds(1);
        // Prize type 3 opens the ten-times offer frame instead of the reward popup. Every other
        // type copies the gained and current gold, yb and rqz into an N_GetHB root for
        // UIGongXiViem.
        if (jsonD.data.prize_type == 3)
        {
            _bind.get10frame.SetActive(true);
        }
        else
        {
            N_GetHB.Root root = new N_GetHB.Root();
            root.data = new N_GetHB.Data();
            root.data.get_gold = jsonD.data.get_gold;
            root.data.now_gold = jsonD.data.now_gold;
            root.data.get_yb = jsonD.data.get_yb;
            root.data.now_yb = jsonD.data.now_yb;
            root.data.get_rqz = jsonD.data.get_rqz;
            root.data.now_rqz = jsonD.data.now_rqz;
            UIGongXiViem.Show(root);
        }
        // Runs after either branch. Its GetOK leads to ExChangSpine, which sets CanChou true
        // again.
        NetMgr.Instance.GameToPost(JieKouEnum.抽奖转盘数据接口, GetOK, Fail);

    }

    #endregion
    #region 生命周期

    protected override void OnShow()
    {
        base.OnShow();
        _bind.hbj.text = UIZumaMainView.hbjCount.ToString();
        _bind.yb.text = UIZumaMainView.ybCount.ToString();
        CanChou = false;
        NetMgr.Instance.GameToPost(JieKouEnum.抽奖转盘数据接口, GetOK, Fail);
    }

    private void Fail(string obj)
    {
        UITipDiolog.Show(obj);
        // Any failed state request closes the wheel after showing the server message, including
        // the refresh after a draw.
        OnClose();
    }

  int  FreeCount { get; set; }

    private void GetOK(string obj)
    {
      
       N_GetZPstate.Root json= JsonMapper.ToObject<N_GetZPstate.Root>(obj);
        _bind.PanZi.gameObject.SetActive(true);
        _bind.zhuanTime_10.SetActive(json.data.zp_config.next_tenfold==1);
        _bind.zhuanCount.text =(json.data.can_luck_draw_num).ToString();
        // Free draws are the remaining draws minus the paid share of the total. For example,
        // can_luck_draw_num 10, cj_num 10 and free_num 5 give 10 - (10 - 5) = 5 free. With 4 left,
        // 4 - 5 = -1, so only the video button shows.
        FreeCount =json.data.can_luck_draw_num -(json.data.zp_config.cj_num - json.data.zp_config.free_num);
        _bind.chouGGBtn.gameObject.SetActive(FreeCount <= 0);
        _bind.chouBtn.gameObject.SetActive(FreeCount > 0);
        StartCoroutine(ExChangSpine(json));
    }
    private IEnumerator ExChangSpine(N_GetZPstate.Root json)
    {
     
        yield return new WaitForSeconds(0.71f);
        // Rebuilt in the order of giftPrefab, reading prize_list by the same index, so prize_list
        // needs at least as many entries as there are slots.
        JiangliIDs.Clear();
        for (int i = 0; i < _bind.giftPrefab.Length; i++)
        {
            _bind.giftPrefab[i].SetActive(true);
            Sprite sp;
            // The sprite is chosen by the prize name text. Any name not matched below falls back
            // to the shao sprite.
            if (json.data.prize_list[i].prize== "大量红包")
            {
                sp = _bind.da.sprite;
            }
            else if (json.data.prize_list[i].prize == "下次十倍")
            {
                sp = _bind.tenfold.sprite;
            }
            else if (json.data.prize_list[i].prize == "中量红包")
            {
                sp = _bind.zhong.sprite;
            }
            else
            {
                sp = _bind.shao.sprite;
            }
            JiangliIDs.Add(json.data.prize_list[i].id);
            _bind.giftPrefab[i].GetComponent<GiftPrefaMono>()
                .Show(sp, json.data.prize_list[i].prize);
        }
        _bind.PanZi.AnimationState.SetAnimation(0, "idle", true);
        // Drawing is enabled only here, after every slot and id is in place, so ZhuanOK never
        // looks up an id in a half-built list.
        CanChou = true;
    }

    private List<int> JiangliIDs { get; set; } = new List<int>();
    public override void OnClose()
    {
        base.OnClose();
        // Killing the spin prevents its OnComplete from starting GiveReward after the view has
        // closed.
        PanRotion?.Kill();
        _bind.PanZi.rectTransform.rotation = Quaternion.identity;
        CanChou = false;
        _bind.PanZi.AnimationState.SetAnimation(0, "animation", false);
        _bind.PanZi.gameObject.SetActive(false);
        foreach (var item in _bind.giftPrefab)
        {
            item.SetActive(false);

        }
        // The wheel red dot follows the FreeCount from the last GetOK: it is added while free
        // draws remain and removed otherwise.
        if (FreeCount>0)
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点增加, HongDianEnum.转盘);
        }
        else
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点取消, HongDianEnum.转盘);
        }
       
    }
    private Tween PanRotion { get; set; }

    #endregion
}
