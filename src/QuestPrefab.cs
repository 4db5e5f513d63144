/*
 * Drives one quest row. Init reads progress from QuestMgr by quest name and fills the bar. The get
 * button posts a request through NetMgr, guarded against repeat taps for 3 seconds. On success it
 * shows UIGongXiViem, rebuilds the quest list and adds one to a QuestMgr counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestPrefab : MonoBehaviour, IMsgSender
{
    public Text nameQ;
    public Image expbang;
    public Text expCount;
    public Button closeBtn;
    public Button getButton;
    public GameObject isCompleteObj;
    private bool noGet;

    private int task_id { get; set; }
    private string questName { get; set; }

    public void Init(int task_id, string questName, int maxCount, bool isComplete)
    {
        this.task_id = task_id;
        this.questName = questName;
        nameQ.text = questName;
        int count = SingBase<QuestMgr>.Instance.GetQCount(questName);

        // With count 7 and maxCount 5 the ratio is 1.4, while the text below clamps to 5/5.
        expbang.fillAmount = count * 1f / maxCount;
        expCount.text = Mathf.Min(count, maxCount) + "/" + maxCount;
        isCompleteObj.SetActive(isComplete);
        if (count >= maxCount)
            closeBtn.gameObject.SetActive(false);
        closeBtn.onClick.AddListener(ToClose);
        getButton.onClick.AddListener(OnGetBtn);
    }

    void OnGetBtn()
    {
        if (noGet)
        {
            UITipDiolog.Show("点击过快,请稍后",null);
            return;
        }
        // noGet stays true until the NoGet coroutine clears it 3 seconds later, so taps in between
        // only show a tip.
        noGet = true;
        StartCoroutine(NoGet());
        q<int, int> temp = new q<int, int>(StatesGame.id, task_id);

        SingBase<NetMgr>.Instance.GameToPost(temp, JieKouEnum.领取每日任务奖励, MissCompete, MissFail);
    }
    private void MissFail(string obj)
    {
        UITipDiolog.Show(obj, null);
    }

    private void MissCompete(string obj)
    {
        UIGongXiViem.Show(LitJson.JsonMapper.ToObject<N_GetHB.Root>(obj));
        UIQuestViem._ins.RestShow();
        //完成5个每日任务
        SingBase<QuestMgr>.Instance.QuestADD(Quest_enum.完成5个每日任务, 1);
        GameEventMgr._ins.HongDianRestGetData(HongDianEnum.任务);
    }

    IEnumerator NoGet()
    {
        yield return new WaitForSeconds(3);
        noGet = false;
    }

    void ToClose()
    {
        // questName must match a Quest_enum member name, because Enum.Parse throws otherwise. Only
        // 累计观看广告10次 dispatches the 显示广告 message; every other quest closes the quest view.
        if (Quest_enum.累计观看广告10次 == (Quest_enum)Enum.Parse(typeof(Quest_enum), questName))
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告,GGname.激励视频, null);
        }
        else
            UIQuestViem._ins.OnClose();
    }
}
