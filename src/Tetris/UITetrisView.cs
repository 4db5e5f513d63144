/*
 * Drives the in-game Tetris HUD. Opening the view runs the caller's action, starts the fail check
 * and dropping, refreshes the history, score, target, diamond and item labels and plays the
 * background music; closing stops the music and dropping. Five track buttons pass indices 0–4 to
 * TetrisMgr. The bomb, universal and hammer buttons use a stocked item through ItemTetrisMgr, and
 * otherwise offer a diamond purchase: a confirmation dialog when the balance suffices, or the
 * diamond view when it does not. The Yes*Action callbacks then charge, add and immediately apply
 * the item. Until the tutorial is complete, the game UI stays hidden behind the guide mask.
 */
using DG.Tweening;
using Tetris;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Tetris
{
    public class UITetrisView : UIInstance
    {
        private UITetrisViewBind _bind;
        public static UITetrisView Instance;
        /// <summary>
        /// The action is stored here and invoked at the start of every OnShow, before Init starts
        /// the game.
        /// </summary>
        public static void Show(System.Action action)
        {
            UIMgr.Show<UITetrisView>((obj) => obj._action=action);
        }

        public static void Close()
        {
            Close<UITetrisView>();
        }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        Instance = this;
        UpdateDioman = UpdateDiomand;
        // Listeners are added here and not in OnShow, which runs on each show, so showing the view
        // again adds none.
        _bind = GetComponent<UITetrisViewBind>();
        _bind.TrackButton_1.onClick.AddListener(OnTrackButton_1);
        _bind.TrackButton_2.onClick.AddListener(OnTrackButton_2);
        _bind.TrackButton_3.onClick.AddListener(OnTrackButton_3);
        _bind.TrackButton_4.onClick.AddListener(OnTrackButton_4);
        _bind.TrackButton_5.onClick.AddListener(OnTrackButton_5);
        _bind.PauseBtn.onClick.AddListener(PauseBtn);
        _bind.AddDimandCountBtn.onClick.AddListener((OnAddDimandCountBtn));
        _bind.UnivalBtn.onClick.AddListener(OnUniverItemBtn);
        _bind.HammerBtn.onClick.AddListener(OnHandItemBtn);
        _bind.BoombBtn.onClick.AddListener(OnBoombItemBtn);
        // Until the tutorial is complete, the game UI is hidden and the guide mask covers it;
        // TetrisNewGuidMgr's completion calls ShowUI to swap them back. The ObscuredBool is read
        // through its implicit bool conversion.
        if (!GameController.Instance.TetrisController.TetrisNewGuidMgr.IsCompeleteGuid)
        {
            UIUtility.Setactive(_bind.UIObj,false);
            UIUtility.Setactive(_bind.GuidMask.gameObject,true);
        }
        else
        {
            UIUtility.Setactive(_bind.UIObj, true);
            UIUtility.Setactive(_bind.GuidMask.gameObject,false);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Mirrors OnShow by turning the music off and stopping dropping; Init starts dropping
        // again on the next show.
        AudiosTetrisMgr.Instance().ChangeBGMStatus(false);
        TetrisMgr.Instance.SetIsCanDrop(false);
    }
    System.Action _action;
    protected override void OnShow()
    {
        base.OnShow();
        // Runs before Init, so whatever the caller sets up is in place by the time dropping
        // starts.
        _action?.Invoke();
        Init();
        AudiosTetrisMgr.Instance().ChangeBGMStatus(true);
        AudiosTetrisMgr.Instance().PlayBGM(BgmName.background_block);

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

    /// <summary>
    /// Called by TetrisNewGuidMgr when the tutorial finishes, to reveal the game UI and remove the
    /// guide mask, undoing the hidden state set on load.
    /// </summary>
    public void ShowUI()
    {
        UIUtility.Setactive(_bind.UIObj,true);
        UIUtility.Setactive(_bind.GuidMask,false);

    }

    void Init()
    {
        if (TetrisMgr.Instance != null)
        {
            // The fail-check coroutine runs on this view, so Unity stops it if this view's
            // GameObject is deactivated.
            StartCoroutine(TetrisMgr.Instance.Checkfail());
        }

        // Dropping starts before the labels refresh, and every display is refreshed from current
        // data on each show.
        TetrisMgr.Instance.StartDrop();
        UpdateHistory();
        UpdateSorce();
        UpdateTaget();
        UpdateDiomand();
        UpdateHammerItemCount();
        UpdateUniversaltemCount();
        UpdateBoombItemCount();

    }

    public void UpdateHistory()
    {
        _bind.Historytext.text =
            Utility.UnitConverSionThreeNum(GameController.Instance.TetrisController.TetrisHistorySorce.ToString());
    }

    public void UpdateSorce()
    {
        _bind.Sorcetext.text =
            Utility.UnitConverSionThreeNum(GameController.Instance.TetrisController.TetrisSorce.ToString());
    }

    public void UpdateTaget()
    {
        // The target number picks both the icon and the label. The sprite name is "Tetris"
        // followed by the color that Utility.GetBallColor returns, and the text is
        // Utility.SwitchUnit of the same converted value.
        int num = GameController.Instance.TetrisController.TetrisTagetNum;
        var Num = Utility.GetObjectBallNum(num);

        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, $"Tetris{Utility.GetBallColor(num, Utility.GetUntil(Num))}", false);
        _bind.Tagettext.text = Utility.SwitchUnit(Utility.GetObjectBallNum(num));

    }

    public void UpdateDiomand()
    {
        _bind.DimandCount.text = GameController.Instance.UserDateMgr.Diamond.ToString();
    }

    /// <summary>
    /// The count badge and the diamond price tag are never active together: with stock, the badge
    /// shows the count and the price is hidden; at zero, the price shows instead. The text is
    /// written in both branches, so a hidden badge still holds the current count. The universal and
    /// hammer versions below follow the same pattern.
    /// </summary>
    public void UpdateBoombItemCount()
    {
        var count = GameController.Instance.TetrisController.ItemTetrisMgr.GetItemTypeCount(ItemType.BoombItem);
        if (count > 0)
        {
            UIUtility.Setactive(_bind.BoomCount, true);
            _bind.BoomCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandBoom.gameObject,false);
        }
        else

        {
            UIUtility.Setactive(_bind.BoomCount, false);
            _bind.BoomCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandBoom.gameObject,true);
        }
    }
    public void UpdateUniversaltemCount()
    {
        var count = GameController.Instance.TetrisController.ItemTetrisMgr.GetItemTypeCount(ItemType.UniversalTetrisItem);
        if (count > 0)
        {
            UIUtility.Setactive(_bind.AllpowerCount, true);
            _bind.AllpowerCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandAllpower.gameObject,false);

        }
        else
        {
            UIUtility.Setactive(_bind.AllpowerCount, false);
            _bind.AllpowerCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandAllpower.gameObject,true);

        }
    }
    public void UpdateHammerItemCount()
    {
        var count = GameController.Instance.TetrisController.ItemTetrisMgr.GetItemTypeCount(ItemType.HammerItem);
        if (count > 0)
        {
            UIUtility.Setactive(_bind.HammerCount, true);
            _bind.HammerCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandHammer.gameObject,false);

        }
        else
        {
            UIUtility.Setactive(_bind.HammerCount, false);
            _bind.HammerCounttext.text = count.ToString();
            UIUtility.Setactive(_bind.DimandHammer.gameObject,true);
        }
    }
    /// <summary>
    /// Track buttons 1–5 map to zero-based indices 0–4; for example, TrackButton_3 sends 2.
    /// </summary>
    void OnTrackButton_1()
    {

        TetrisMgr.Instance.OnTrackButton(0);

    }

    void OnTrackButton_2()
    {
        TetrisMgr.Instance.OnTrackButton(1);

    }

    void OnTrackButton_3()
    {
        TetrisMgr.Instance.OnTrackButton(2);

    }

    void OnTrackButton_4()
    {
        TetrisMgr.Instance.OnTrackButton(3);
    }

    void OnTrackButton_5()
    {
        TetrisMgr.Instance.OnTrackButton(4);
    }

    private void PauseBtn()
    {
        // Ignored once the game has failed. The stop view receives this view's OnClose, so closing
        // from there also stops music and dropping.
        if (TetrisMgr.Instance.IsFail)
        {
            return;
        }
        UIStopView.Show(OnClose);
    }

    void OnAddDimandCountBtn()
    {
        if (TetrisMgr.Instance.IsFail)
            return;
        // Opens the diamond view with no item and no callbacks, anchored at the diamond icon's
        // world position from GetDimandPos.
        UIDiomandView.Show(this,GetDimandPos(),ItemType.None,null,null);
    }

    Vector3 GetDimandPos()
    {
        return _bind.DimandImage.transform.position;
    }
    #region 道具二

    /// <summary>
    /// Purchase callback for one bomb at 10 diamonds, whose body runs only if the charge succeeds.
    /// It adds one bomb, refreshes the labels, closes any open fail view, resumes a failed game by
    /// continuing, restarting and dropping, then spends the bomb at once. For example, the stock
    /// goes from 0 to 1 with the add, and the final TryUserItem uses it.
    /// </summary>
    void YesBoombItemAction()
    {
        if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
        {

            GameController.Instance.TetrisController.ItemTetrisMgr.AddItem((int)ItemType.BoombItem, 1);
            UpdateBoombItemCount();
            UpdateDiomand();
            // TryGetInstance yields null when no fail view is open, and the null-conditional then
            // skips the close.
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
            if (TetrisMgr.Instance.IsFail)
            {
                TetrisMgr.Instance.ContinueGame();
                TetrisMgr.Instance.GiveRestart();
                TetrisMgr.Instance.StartDrop();

            }
            GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.BoombItem);
        }
    }

    /// <summary>
    /// Empty handler passed as the dialogs' No choice, so declining changes nothing.
    /// </summary>
    void NoAction()
    {
    }

    void OnBoombItemBtn()
    {
        if (TetrisMgr.Instance.IsFail)
        {
            return;
        }

        // Refused after failure or when CurTetrisCubNumindex() is negative. A purchase is offered
        // only when TryUserItem returns false: a confirm dialog if 10 diamonds are available,
        // otherwise the diamond view with YesBoombItemAction as its callback.
        if (TetrisMgr.Instance.CurTetrisCubNumindex() < 0)
            return;
        if (!GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.BoombItem))
        {
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesBoombItemAction, NoAction,boombDesStr);
            }
            else
            {
                UIDiomandView.Show(this,GetDimandPos(),ItemType.BoombItem,YesBoombItemAction,null);
            }
        }
    }

    #endregion

    #region 道具一
    /// <summary>
    /// Same purchase flow as the bomb, at 20 diamonds. Here a failed game is not resumed, though
    /// the fail view is still closed before the item is used.
    /// </summary>
    void YesUniversaltemAction()
    {
        if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
        {
            GameController.Instance.TetrisController.ItemTetrisMgr.AddItem((int)ItemType.UniversalTetrisItem, 1);
            UpdateUniversaltemCount();
            UpdateDiomand();
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
            GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int) ItemType.UniversalTetrisItem);
        }
    }

    void OnUniverItemBtn()
    {
        if (TetrisMgr.Instance.IsFail)
        {
            return;
        }
        if (TetrisMgr.Instance.CurTetrisCubNumindex() < 0)
            return;
        // On top of the bomb's checks, TetrisMgr must allow the universal item right now, and the
        // price check uses 20 diamonds.
        if(!TetrisMgr.Instance.IsCanuseIteml( ItemType.UniversalTetrisItem))
            return;
        if (!GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.UniversalTetrisItem))
        {
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
            {
                UICommView.Show(YesUniversaltemAction, NoAction,univalDesStr);
            }
            else
            {
                UIDiomandView.Show(this,GetDimandPos(),ItemType.UniversalTetrisItem,YesUniversaltemAction,null);
            }
        }
    }

    #endregion

    #region 道具三
    /// <summary>
    /// The item mask stays up while the hammer is being applied and is hidden by the UIUseItemView
    /// close callbacks.
    /// </summary>
    public void CloseItemMask()
    {
        UIUtility.Setactive(_bind.ItemMask,false);
    }
    public void ShowItemMask()
    {
        UIUtility.Setactive(_bind.ItemMask, true);
    }

    void OnHandItemBtn()
    {
        if (TetrisMgr.Instance.IsFail)
        {
            return;
        }

        if(!TetrisMgr.Instance.IsCanuseIteml(ItemType.HammerItem))
            return;

        // TryUserItem decides whether a hammer is available. On true, the view enters hammer mode:
        // it sets the current item, starts the use, tells TetrisMgr to use the hammer, shows the
        // mask and opens UIUseItemView.
        if (GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.HammerItem))
        {
            GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(GameController.Instance.TetrisController
                .ItemTetrisMgr.GetItemType(ItemType.HammerItem));
            GameController.Instance.TetrisController.ItemTetrisMgr.StartUseItem();
            TetrisMgr.Instance.UseHammerItem();
            ShowItemMask();
            UIUseItemView.Show(ItemType.HammerItem, () => {
                // Closing clears the current item and ends item mode, as on the purchase path below.
                CloseItemMask();
                TetrisMgr.Instance.UseHammerItem(false);
                GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(null);
                GameController.Instance.TetrisController.ItemTetrisMgr.CloseUseItem();
            },GameType.tetris);
        }
        else
        {
            // Without a hammer, the same 10-diamond offer is made as for the bomb, with
            // YesHammerItemAction as the purchase callback.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesHammerItemAction, NoAction,hammerDesStr);
            }
            else
            {
                UIDiomandView.Show(this,GetDimandPos(),ItemType.HammerItem,YesHammerItemAction,null);
            }
        }
    }

    /// <summary>
    /// After charging 10 diamonds and adding one hammer, a failed game gets only GiveRestart,
    /// without ContinueGame or StartDrop. Hammer mode then opens as on the stocked path.
    /// </summary>
    void YesHammerItemAction()
    {
        if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
        {
            GameController.Instance.TetrisController.ItemTetrisMgr.AddItem((int)ItemType.HammerItem, 1);
            UpdateHammerItemCount();
            UpdateDiomand();
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
            if (TetrisMgr.Instance.IsFail)
            {
                TetrisMgr.Instance.GiveRestart();
            }
            GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(GameController.Instance.TetrisController
                .ItemTetrisMgr.GetItemType(ItemType.HammerItem));
            GameController.Instance.TetrisController.ItemTetrisMgr.StartUseItem();
            TetrisMgr.Instance.UseHammerItem();
            ShowItemMask();
            UIUseItemView.Show(ItemType.HammerItem, () => {
                CloseItemMask();
                TetrisMgr.Instance.UseHammerItem(false);
                GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(null);
                GameController.Instance.TetrisController.ItemTetrisMgr.CloseUseItem();
            },GameType.tetris);
        }
    }
    /// <summary>
    /// Lets other views request an item by type and reports whether it went into use. It returns
    /// true when a hammer is stocked and hammer mode opens, or when a bomb is used; it returns
    /// false when a purchase offer is shown instead.
    /// </summary>
    public bool TryUsetItem(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.HammerItem:
            {
                // Hammer availability is judged here by GetItemTypeCount rather than TryUserItem,
                // so a stock of 0 or less shows the offer.
                if (GameController.Instance.TetrisController.ItemTetrisMgr.GetItemTypeCount(ItemType.HammerItem) <= 0)
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesHammerItemAction, NoAction,hammerDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this,GetDimandPos(),itemType,YesHammerItemAction,null);
                    }

                    return false;
                }
                else
                {
                    if (TetrisMgr.Instance.IsFail)
                    {
                        TetrisMgr.Instance.GiveRestart();
                    }
                    GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(GameController.Instance.TetrisController.ItemTetrisMgr.GetItemType(ItemType.HammerItem));
                    GameController.Instance.TetrisController.ItemTetrisMgr.StartUseItem();
                    TetrisMgr.Instance.UseHammerItem();
                    ShowItemMask();
                    UIUseItemView.Show(itemType, () =>
                    {
                        CloseItemMask();
                        TetrisMgr.Instance.UseHammerItem(false);
                        GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(null);
                        GameController.Instance.TetrisController.ItemTetrisMgr.CloseUseItem();
                    },GameType.tetris);
                    return true;
                }
            }
            case ItemType.BoombItem:
            {
                if (GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.BoombItem))
                {
                    // A used bomb also revives a failed game by continuing, restarting and
                    // resuming dropping.
                    if (TetrisMgr.Instance.IsFail)
                    {
                        TetrisMgr.Instance.ContinueGame();
                        TetrisMgr.Instance.GiveRestart();
                        TetrisMgr.Instance.StartDrop();

                    }
                    return true;
                }
                else
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesBoombItemAction, NoAction,boombDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this,GetDimandPos(),itemType,YesBoombItemAction,null);
                    }

                    return false;
                }
            }
            default:
            {
                // Any other type, the universal item included, only restarts a failed game and
                // tries the bomb item, and it returns false whatever that try returns.
                if (TetrisMgr.Instance.IsFail)
                {
                    TetrisMgr.Instance.GiveRestart();
                }

                GameController.Instance.TetrisController.ItemTetrisMgr.TryUserItem((int)ItemType.BoombItem);

                return false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Confirmation prompts for UICommView. The prices they state must match the 10- and 20-diamond
    /// amounts used in the cost and balance checks above.
    /// </summary>
    private string hammerDesStr = "是否花费10钻石购买一个锤子道具";
    private string boombDesStr = "是否花费10钻石购买一个炸弹道具";
    private string univalDesStr = "是否花费20钻石购买一个万能道具";
}
}
