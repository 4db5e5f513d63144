/*
 * The view has two parts. OnShow fetches the day data and builds one ItemQiandao per day, and
 * qianDaoBtn sends its request only from inside the callback handed to 显示广告. A coroutine ticking
 * once a second also runs timed rewards at 1, 2, 5 and 10 minutes, each counted from the previous
 * claim, and shows a countdown or marks the slot ready.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class UIQianDaoViem : UIInstance, IMsgSender
{
    /// <summary>
    /// Minutes for each timed reward, in claim order. hbTimePrefabs holds one slot per entry at the
    /// same index.
    /// </summary>
    private readonly List<int> timeList = new List<int> { 1, 2, 5, 10 };
    public static UIQianDaoViem _ins;
    private UIQianDaoViemBind _bind;
    private static IMsgSender msgSender;
    /// <summary>
    /// Minute values already claimed. The next reward is the first timeList entry missing from this
    /// list.
    /// </summary>
    private List<int> hb_get = new List<int>(5);
    private List<HbTimePrefab> hbTimePrefabs = new List<HbTimePrefab>(5);
    private bool isNew = false;

    public static void Show(bool b = false)
    {
        CMsgDispatcher.DispatchMessage(msgSender, ECustomMessageType.显示广告,GGname.banner);
        UIMgr.Show<UIQianDaoViem>(obj =>
        {
            obj.isNew = b;
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIQianDaoViemBind>();
        _bind.closeBtn.onClick.AddListener(OnClose);
        _bind.qianDaoBtn.onClick.AddListener(OnQiandaoBtn);

        // The slots are built once per loaded instance. OnClose does not remove them, unlike the
        // day items.
        foreach (int item in timeList)
        {
            GameObject go = Instantiate(_bind.hbTimePrefab, _bind.hbTimeRect);
            go.SetActive(true);
            HbTimePrefab itemPrefab = go.GetComponent<HbTimePrefab>();
            itemPrefab.Init(item);
            hbTimePrefabs.Add(itemPrefab);
        }
        dateTime = DateTime.Now;
        StartCoroutine(MyOnlineHBs());
        _bind.onLineBtn.onClick.AddListener(OnLineBtn);
    }

    bool onLineIsOK;
    DateTime dateTime;
    void OnLineBtn()
    {
        if (onLineIsOK)
        {
            onLineIsOK = false;
            foreach (int item in timeList)
            {
                if (!hb_get.Contains(item))
                {
                    hb_get.Add(item);
                    hbTimePrefabs[timeList.IndexOf(item)].ShowisGet();
                    break;
                }
            }
            // Restarting the clock makes each threshold count from this claim. After taking the
            // 1-minute reward, the 2-minute one needs two more minutes.
            dateTime = DateTime.Now;
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.在线红包_普通);
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1, Quest_enum.领取签到在线红包2次, 1);
        }
        else
        {
            UITipDiolog.Show("领取条件不满足", null);

        }
    }
    IEnumerator MyOnlineHBs()
    {
        yield return new WaitForSeconds(1);
        // Once all four entries are claimed the coroutine is not restarted, so the countdown
        // stops.
        if (hb_get.Count >= timeList.Count)
        {
            _bind.nowTime.text = "领取完毕";
            onLineIsOK = false;
            _bind.getAllOKImage.SetActive(true);
        }
        else
        {
            int nextTime = 0;
            foreach (int item in timeList)
            {
                if (!hb_get.Contains(item))
                {
                    nextTime = item;
                    break;
                }
            }
            // The whole span in minutes (TimeSpan.Minutes is only the 0-59 component).
            TimeSpan ts = DateTime.Now - dateTime;
            // While a reward is ready but unclaimed, this branch repeats every second, so
            // ShowDaole and 红点增加 are sent again on each tick.
            if (ts.TotalMinutes >= nextTime)
            {
                _bind.nowTime.text = "可领取";
                onLineIsOK = true;
                _bind.canGetImage.SetActive(true);
                hbTimePrefabs[timeList.IndexOf(nextTime)].ShowDaole();
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点增加, HongDianEnum.签到在线红包);
            }
            else
            {
                _bind.canGetImage.SetActive(false);
                onLineIsOK = false;
                // In this branch the elapsed time is below nextTime, which is at most 10 minutes,
                // so ts.Minutes equals whole minutes. With nextTime 5 and 2:15 elapsed, f is 5 - 2
                // - 1 = 2 and mys is 44, so the text shows 2:44.
                var f = Mathf.Max(0, nextTime - ts.Minutes - 1);
                var mys = 59 - ts.Seconds;
                // Pads single-digit seconds, so 7 shows as 07.
                var s = mys < 10 ? "0" + mys : mys.ToString();
                _bind.nowTime.text = f + ":" + s;
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点取消, HongDianEnum.签到在线红包);
            }
            StartCoroutine(MyOnlineHBs());
        }
    }

    private void OnQiandaoBtn()
    {
        // The request lives in fnAction, which is handed to the 激励视频 message instead of being run
        // here. It is sent only if the handler of that message invokes the action.
        Action fnAction = new Action(() =>
        {
            be<int, int> tempData = new be<int, int>(StatesGame.id, 0);

            SingBase<NetMgr>.Instance.GameToPost(JsonMapper.ToJson(tempData), JieKouEnum.执行签到, QianDaoOK, QiandaoFail);
        });
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告,GGname.激励视频, fnAction);
    }
    private void QiandaoFail(string obj)
    {
        UITipDiolog.Show(obj, null);
    }
    private void QianDaoOK(string obj)
    {
        OnClose();
        UIGongXiViem.Show(JsonMapper.ToObject<N_GetHB.Root>(obj));
    }

    protected override void OnShow()
    {
        base.OnShow();

        SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.获取签到数据, GetOK, GetFial);
    }

    private void GetFial(string obj)
    {
        UITipDiolog.Show(obj + " 请从新打开界面", null);
    }
    private void GetOK(string obj)
    {
        N_GetQiandao.Root qiandao = JsonMapper.ToObject<N_GetQiandao.Root>(obj);
        _bind.qianDaoOK.SetActive(qiandao.data.today_has_sign == 1);
        // nextSign is the day of the first entry with has_sign 0, or 0 when every entry has
        // has_sign 1. In that case no day gets type 1 unless one has day 0.
        int nextSign = 0;
        foreach (var item in qiandao.data.sign_data)
        {
            if (item.has_sign == 0)
            {
                nextSign = item.day;
                break;
            }
        }
        foreach (var item in qiandao.data.sign_data)
        {
            GameObject go = Instantiate(_bind.itemPrefab, _bind.itemRect);
            go.SetActive(true);
            ItemQiandao itemPrefab = go.GetComponent<ItemQiandao>();
            int type;
            if (item.has_sign == 1)
            {
                type = 2;
            }
            else if (nextSign == item.day)
            {
                type = 1;
            }
            else
            {
                type = 0;
            }
            itemPrefab.Init(type, item.day, item.hb_type);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Removing the day items makes the next OnShow rebuild them from fresh data instead of
        // adding duplicates.
        foreach (ItemQiandao item in _bind.itemRect.GetComponentsInChildren<ItemQiandao>())
        {
            Destroy(item.gameObject);
        }
        // A view opened with Show(true) does not send 红点取消 when it closes.
        if (!isNew)
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点取消, HongDianEnum.签到);
    }
}
