/*
 * Keeps per-day quest progress counters in PlayerPrefs, one integer per Quest_enum name. Init
 * compares the stored day with today, zeroes every counter when it differs, and subscribes to the
 * 任务完成度加1 message. That message's handler adds one to the named counter and refreshes the task red
 * dot. Other code reads counts through GetQCount or adds to them through QuestADD.
 */
using UnityEngine;
using System;

/// <summary>
/// 任务所需数据，每日刷新
/// </summary>
public enum Quest_enum
{
    收益提现1元,
    收益提现2元,
    收益提现5元,


    次广告场景_观看广告徽章,
    次广告场景_观看文章徽章,
    次广告场景_观看视频广告徽章,

    每日兑换一次,

    每日提现5次,

    每日观看文章奖励,
    每日观看视频奖励,
    每日观看广告后提升分数,
    
    抽奖转盘次数,
    贴拆红包得收益,

    累计观看广告10次,
    合成1次2048,
    使用2次道具,
    完成5个每日任务,
    幸运转盘抽奖3次,
    领取签到在线红包2次
}

public class QuestMgr : SingBase<QuestMgr>, IMsgReceiver, IMsgSender
{
    private const string questTimeMame = "任务天记录";
    /// <summary>
    /// The first read stores the current time, so a first-ever Init finds the same day and resets
    /// nothing.
    /// </summary>
    public static string LastDay
    {
        get
        {
            if (!PlayerPrefs.HasKey(questTimeMame))
            {
                PlayerPrefs.SetString(questTimeMame, DateTime.Now.ToString());
            }
            return PlayerPrefs.GetString(questTimeMame);
        }
        set
        {
            PlayerPrefs.SetString(questTimeMame, value);
        }
    }

    public bool isNewDay { get; set; }

    public void Init()
    {
        string[] names = Enum.GetNames(typeof(Quest_enum));

        // Only month and day are compared: a stored 3 May against a current 4 May differs in Day,
        // so every counter is reset and the current time is stored.
        bool m = DateTime.Now.Month != DateTime.Parse(LastDay).Month;
        bool n = DateTime.Now.Day != DateTime.Parse(LastDay).Day;
        isNewDay = m | n;
        if (m | n)
        {
            PlayerPrefs.SetString(questTimeMame, DateTime.Now.ToString());
            foreach (var item in names)
            {
                PlayerPrefs.SetInt(item, 0);
            }
        }


        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.任务完成度加1, QuestAdd1);
    }

    public void QuestADD(Quest_enum quest_Enum, int count = 1)
    {
        QuestADD(quest_Enum.ToString(), count);
    }

    public int GetQCount(string nameq)
    {
        if (!PlayerPrefs.HasKey(nameq))
        {
            PlayerPrefs.SetInt(nameq, 0);
        }
        return PlayerPrefs.GetInt(nameq);
    }

    /// <summary>
    /// 回调
    /// </summary>
    private void QuestAdd1(params object[] param)
    {
        // The message's first parameter must be a Quest_enum value, because it is cast directly.
        var q = (Quest_enum)param[0];
        QuestADD(q.ToString());


        GameEventMgr._ins.HongDianRestGetData(HongDianEnum.任务);
    }
    private void QuestADD(string nameq, int count = 1)
    {
        if (!PlayerPrefs.HasKey(nameq))
        {
            PlayerPrefs.SetInt(nameq, 0);
        }
        // count may be any integer, so a negative value lowers the stored progress.
        PlayerPrefs.SetInt(nameq, GetQCount(nameq) + count);
    }
    private int GetQCount(Quest_enum nameq)
    {
        return GetQCount(nameq.ToString());
    }
}
