/*
 * Popup listing get_gold and get_yb amounts. Show stores the parsed data and an optional callback.
 * OnShow shows a box for each non-zero amount and positions the boxes. Either button runs
 * ToDestroy, which starts the matching fly effect, dispatches 主页数据刷新, invokes the callback and
 * destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class UIGongXiViem : UIInstance, IMsgSender
{
    private N_GetHB.Root root { get; set; }
    public static UIGongXiViem _ins;
    private UIGongXiViemBind _bind;
    private static IMsgSender msgSender;
    bool IsNewPlayer { get; set; }
    System.Action callBack;

    public static void Show(N_GetHB.Root root, System.Action callBack = null)
    {
        UIMgr.Show<UIGongXiViem>(obj =>
        {
            obj.callBack = callBack;
            obj.root = root;
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIGongXiViemBind>();
        _bind.closeBtn.onClick.AddListener(ToDestroy);
        _bind.getBtn.onClick.AddListener(ToDestroy);
    }
    protected override void OnShow()
    {
        base.OnShow();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
        _bind.kuanghbj.SetActive(root.data.get_gold > 0);
        _bind.kuangyb.SetActive(root.data.get_yb > 0);
        _bind.hbj.text = "x" + root.data.get_gold;
        _bind.yb.text = "x" + root.data.get_yb;
        // A single non-zero amount moves to pos2. When both are positive, or both are zero, the
        // boxes use pos1 and pos3.
        if(root.data.get_gold >0&& root.data.get_yb==0)
        {
            _bind.kuanghbj.transform.localPosition = _bind.pos2.localPosition;
        }
        else if(root.data.get_gold == 0 && root.data.get_yb > 0)
        {
            _bind.kuangyb.transform.localPosition = _bind.pos2.localPosition;

        }
        else
        {
            _bind.kuanghbj.transform.localPosition = _bind.pos1.localPosition;
            _bind.kuangyb.transform.localPosition = _bind.pos3.localPosition;
        }
    }
    private void ToDestroy()
    {
        // Uses the same split as OnShow: get_gold only gives 1, get_yb only gives 2, and anything
        // else gives 3, so both zero still flies both.
        int flyType = 0;
        var data = root;

        if (data.data.get_gold > 0 && data.data.get_yb == 0)
        {
            flyType = 1;
        }
        else if (data.data.get_gold == 0 && data.data.get_yb > 0)
        {
            flyType = 2;
        }
        else
        {
            flyType = 3;
        }

        UIflyHB_YBViem.Show(flyType);

        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.主页数据刷新);
        // The callback runs before Destroy, and Unity applies Destroy at frame end, so the popup
        // still exists while the callback runs.
        callBack?.Invoke();
        Destroy(gameObject);
    }


}
