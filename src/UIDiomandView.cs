/*
 * Diamond top-up popup. Show records the calling view, a target position, the wanted item and two
 * callbacks. The ad button makes the diamond image fly to that position and fade, then grants 10
 * diamonds and refreshes the caller. If a use callback was given and the balance now covers the
 * item's cost, it also closes the popup and runs that callback. The close button runs the no
 * callback instead.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;

public class UIDiomandView : UIInstance,IMsgSender
{
    private UIDiomandViewBind _bind;
    UIInstance _mainView;
    private Vector3 _originalPos;
    private Vector3 _diomandpos;
    private ItemType _itemType;
    private System.Action _useItemCall;
    private System.Action _noCall;
    /// <summary>
    /// Set while the fly animation runs, so repeated taps cannot start a second run or grant
    /// diamonds twice.
    /// </summary>
    bool IsRun = false;
    public static void Show(UIInstance uIInstance,Vector3 pos,ItemType itemType,System.Action userItemCall=null,System.Action NoAction=null)
    {
        UIMgr.Show<UIDiomandView>((obj) => {
            obj._mainView = uIInstance;
            obj._diomandpos = pos;
            obj._useItemCall = userItemCall;
            obj._itemType = itemType;
            obj._noCall = NoAction;
        });
    }
    public static void Close() {
        UIMgr.Close<UIDiomandView>();
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UIDiomandViewBind>();
       
        _bind.AdBtn.onClick.AddListener(OnAdBtn);
        _bind.CloseBtn.onClick.AddListener(OncloseBtn);
        // Recorded once so every run can restart the diamond from its layout position.
        _originalPos=_bind.Diomand.transform.localPosition;
    }
    public override void OnClose()
    {
        base.OnClose();
    }
    protected override void OnShow()
    {
        base.OnShow();
        AudiosMgr.Instance().PlaySound(SoundName.open);
    }
    protected override void Disable()
    {
        base.Disable();
    }
    

    protected override void Enable()
    {
        base.Enable();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    private void OncloseBtn()
    {
        AudiosMgr.Instance().PlaySound(SoundName.close);
        OnClose();
        _noCall?.Invoke();
    }

    private void OnAdBtn() {
        Debug.LogError("测试模式无限送钻石");
        OnCompltedCall();
    }
    private void OnCompltedCall()
    {
        if(IsRun)
        {
            return;
        }
        IsRun = true;
        // A previous run left the diamond moved and fully transparent, so its position and alpha
        // are restored first.
        _bind.Diomand.transform.localPosition=_originalPos;
        _bind.Diomand.color=new Color(1,1,1,1);
        DiomandShowFlyAni();
    }
    /// <summary>
    /// 飞行钻石动画
    /// </summary>
    private void DiomandShowFlyAni()
    {
      
        Sequence diomandSeq = DOTween.Sequence();
        diomandSeq.Append(_bind.Diomand.transform.DOMove(_diomandpos, 0.3f));
        // The fade is placed at 0.3 seconds, right after the 0.3 second move, so a whole run takes
        // 0.6 seconds.
        diomandSeq.Insert(0.3f, _bind.Diomand.DOFade(0, 0.3f));
        diomandSeq.onComplete=()=>
        {
            IsRun=false;
            GameController.Instance.UserDateMgr.OnAddCurency(10,RewardTpye.Diomand);
            _mainView.UpdateDioman?.Invoke();
            if (_useItemCall!=null)
            {
                // Example: buying a HammerItem with 0 diamonds, one grant gives 10, which meets
                // its cost of 10, so the popup closes and the item is used; an ExchangeItem costs
                // 20, so the popup stays open until a second grant.
                if(GameController.Instance.UserDateMgr.Diamond.GetDecrypted() >= DiomandCount(_itemType))
                {
                    OnClose();
                    _useItemCall?.Invoke();
                }
            }
        };

    }

    /// <summary>
    /// Diamond cost of each item; an unlisted item costs 0, which any balance meets.
    /// </summary>
    private int DiomandCount(ItemType itemType)
    {
        switch(itemType)
        {
            case ItemType.ExchangeItem:
                return 20;
            case ItemType.HammerItem:
                return 10;
            case ItemType.ScissorItem:
                return 10;
            case ItemType.UniversalCard:
                return 20;
            case ItemType.RecycleCard:
                return 10;
            case ItemType.WithdrawItem:
                return 10;
            case ItemType.UniversalBallItem:
                return 20;
            case ItemType.BoombItem:
                return 10;
            case ItemType.hexagonBoomb:
                return 20;
            case ItemType.UniversalTetrisItem:
                return 20;
            default: return 0;
        }
    }
}
