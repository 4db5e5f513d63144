/*
 * Quest list. Each show posts a request, and OKCall instantiates one QuestPrefab per returned
 * task, passing status 3 as the complete flag. RestShow, called by QuestPrefab after a successful
 * claim, clears the rows and requests the list again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class UIQuestViem : UIInstance, IMsgSender, IMsgReceiver
{
    public static UIQuestViem _ins;
    private UIQuestViemBind _bind;
    private static IMsgSender msgSender;

    public static void Show()
    {
        UIMgr.Show<UIQuestViem>(obj =>
        {
        });
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIQuestViemBind>();
        _bind.closeBtn.onClick.AddListener(OnClose);
        // This button only shows a tip.
        _bind.chenjiuQuestBtn.onClick.AddListener(() =>
          {
              UITipDiolog.Show("暂未开放", null);
          });
    }
    protected override void OnShow()
    {
        base.OnShow();
        SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.获取任务, OKCall, failCall);
    }

    private void failCall(string obj)
    {
        UITipDiolog.Show(obj, null);
    }

    private void OKCall(string obj)
    {
        foreach (var item in LitJson.JsonMapper.ToObject<N_QuestGet.Root>(obj).data.task_list)
        {
            Debug.LogError(item.hb_name);
            GameObject go = Instantiate(_bind.itemPrefab, _bind.itemRect);
            go.SetActive(true);
            var itemPrefab = go.GetComponent<QuestPrefab>();
            itemPrefab.Init(item.task_id, item.hb_name, item.tj_num, item.status==3);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Rows are removed on close, so the next show, which appends rows from a new request, does
        // not duplicate them.
        foreach (QuestPrefab item in _bind.itemRect.GetComponentsInChildren<QuestPrefab>())
        {
            Destroy(item.gameObject);
        }
    }

    internal void RestShow()
    {
        foreach (QuestPrefab item in _bind.itemRect.GetComponentsInChildren<QuestPrefab>())
        {
            // Clears rows the same way as OnClose, but the view stays open and reloads.
            Destroy(item.gameObject);
        }
        SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.获取任务, OKCall, failCall);
    }
}
