/*
 * Shows the instructions for a hammer, exchange or scissor item in a given game, with a blinking
 * hint line. Show stores the item type, the game type and a close callback. OnShow then picks the
 * wording and icon for that game and item. On close, a coroutine invokes the stored callback after
 * 0.1 s. Another checks after one second whether the game has failed: if it has, it plays the fail
 * animation, otherwise it resumes tieline or tetris. OnExchangeNext lets other code replace the
 * hint once the first of two blocks is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Card;
using Tieline;
using hexagon;
using Object = UnityEngine.Object;
using System.Collections;
using Tetris;


public class UIUseItemView : UIInstance
{

    #region 构造和属性
    //UI的管理
    private UIUseItemViewBind _bind;

    //关闭界面需要执行的行为
    private Action action;

    //道具的类型
    private ItemType _ItemType;

    /// <summary>
    /// Set on each load, so it refers to the most recently loaded view, which is the one other code
    /// reaches for OnExchangeNext.
    /// </summary>
    public static UIUseItemView Instance;

    //游戏gameType
    private GameType _gameType;

    public static void Show(ItemType itemType,Action action,GameType gameType)
    {
        UIMgr.Show<UIUseItemView>(obj =>
        {
            UIUseItemView ui = obj as UIUseItemView;
            ui._ItemType = itemType;
            ui.action = action;
            ui._gameType = gameType;
            
        });
    }

    public static void Close()
    {
        Close<UIUseItemView>();
    }

    //弹窗界面初始化
    protected override void OnLoadFinish()
    {
        //初始化
        base.OnLoadFinish();
        Instance = this;
        _bind = GetComponent<UIUseItemViewBind>();
        //事件管理
        _bind.CloseBtn.onClick.AddListener(OnClseBtn);

        //限免项目 还是需执行
        PlayAni();
    }

    //界面关闭
    public override void OnClose()
    {
        base.OnClose();
        print("判定失败");
        // Both coroutines start together, so the close callback fires at 0.1 s, before the fail
        // check at 1 s.
        StartCoroutine(CheckFail());
        StartCoroutine(OnCloseCall());
    }

    private IEnumerator CheckFail()
    {  
        yield return new WaitForSeconds(1f);
        if (GameController.Instance.GameTypeMgr.IsFail())
        {
            print("失败");
            GameController.Instance.GameTypeMgr.FailAni();
        }
        else
        {
            print("没有失败");
            // Only tieline and tetris are resumed here. Other game types get no follow-up when the
            // game has not failed.
            if (_gameType == GameType.tieline)
            {
                TieLieMgr.Instance.Restart();
            }
            if (_gameType == GameType.tetris)
            {
                TetrisMgr.Instance.ContinueGame();
            }
        }
        
    }
    #endregion

    /// <summary>
    /// The defaults hold the block wording. SetDes overwrites these fields per game, and because
    /// they live on the instance, a game type SetDes does not handle keeps whatever wording an
    /// earlier call left.
    /// </summary>
    private string _desHuam_1 = "消除任意一方块";
    private string _desHuam_2 = "选择一个方块来移除";

    private string _desEx_1 = "将任意两个方块的位置进行互换";
    private string _desEx_2 = "点击任意两个方块";
    private string _desEx_3 = "再选择一个方块";

    private string _desSoc1 = "消除任意一张纸牌";
    private string _desSoc2 = "选择一张纸牌来裁剪";

    #region 生命周期

    protected override void OnShow()
    {
        base.OnShow();
        // The close button is hidden only for the scissor item in the card game while
        // IsCardNewGuid decrypts to false. In every other case it is shown.
        if (_gameType == GameType.card && _ItemType == ItemType.ScissorItem
            && !GameController.Instance.CardController.IsCardNewGuid.GetDecrypted())
        {
            UIUtility.Setactive(_bind.CloseBtn.gameObject, false);
        }
        else
        {
            UIUtility.Setactive(_bind.CloseBtn.gameObject, true);
        }
        Init();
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


    private void Init()
    {
        // SetDes must run before the branches below, since they copy the fields it sets.
        SetDes(_gameType);
        if (_ItemType == ItemType.HammerItem)
        {
            _bind.Des_1.text = _desHuam_1;
            _bind.Des_2.text = _desHuam_2;
            UIUtility.SetSprite(_bind.ItemIcon, EImagePath.icon, "hammer");

        }
        else if (_ItemType == ItemType.ExchangeItem)
        {
            _bind.Des_1.text = _desEx_1;
            _bind.Des_2.text = _desEx_2;
            UIUtility.SetSprite(_bind.ItemIcon, EImagePath.icon, "exchange");

        }
        else if (_ItemType == ItemType.ScissorItem)
        {
            _bind.Des_1.text = _desSoc1;
            _bind.Des_2.text = _desSoc2;
            UIUtility.SetSprite(_bind.ItemIcon, EImagePath.icon, "Scissors 1");
        }
        // Runs for every item type. An item type with no branch keeps the icon's previous sprite,
        // just resized.
        _bind.ItemIcon.SetNativeSize();
    }

    public void OnExchangeNext()
    {
        // Swaps the second hint to the "pick one more" wording. The caller decides when the first
        // block of an exchange has been chosen.
        _bind.Des_2.text = _desEx_3;
    }
    private Sequence seq;
    /// <summary>
    /// Des_2 waits 0.5 s, fades out over 0.5 s, then back in over 0.1 s. onComplete starts the
    /// sequence again, so the hint keeps blinking until the view is destroyed.
    /// </summary>
    private void PlayAni()
    {
        seq = DOTween.Sequence();
        seq.Append(_bind.Des_2.DOFade(0f, 0.5f));
        seq.Insert(0.5f, _bind.Des_2.DOFade(1f, 0.1f));
        seq.SetDelay(0.5f);
        seq.onComplete = PlayAni;
    }

    protected override void Destroy()
    {
        // seq is reassigned on every loop, so it always holds the running sequence, and killing it
        // ends the repeating chain.
        seq?.Kill();
    }

    private void OnClseBtn()
    {
        OnClose();
        AudiosMgr.Instance().PlaySound(SoundName.close);
    }

    private IEnumerator OnCloseCall()
    {
        yield return new WaitForSeconds(0.1f);
        action?.Invoke();
    }

    public void SetDes(GameType gameType)
    {
        // Only Game2048 and tieline set wording here. Game2048 restores the block defaults, so a
        // tieline call followed by a Game2048 call reads correctly again.
        if (gameType == GameType.Game2048)
        {
            _desHuam_1 = "消除任意一方块";
            _desHuam_2 = "选择一个方块来移除";

            _desEx_1 = "将任意两个方块的位置进行互换";
            _desEx_2 = "点击任意两个方块";
            _desEx_3 = "再选择一个方块";
        } else if (gameType == GameType.tieline)
        {
            _desHuam_1 = "消除任意一圆球";
            _desHuam_2 = "选择一个圆球来移除";

            _desEx_1 = "将任意两个圆球的位置进行互换";
            _desEx_2 = "点击任意两个圆球";
            _desEx_3 = "再选择一个圆球";
        }
    }
    #endregion
}
