/*
 * Main screen of the 2048 mode: it wires the item, rotate, pause and diamond buttons, keeps the
 * hammer, exchange, score, target and diamond labels in step with
 * GameController.Instance.Num2048Controller, and starts the first-run guide. Buying an item
 * follows a fixed chain: an item button finds zero stock, the price handler either asks for
 * confirmation through UICommView or opens UIDiomandView, and the Yes action spends diamonds, adds
 * one item and opens the use panel. ShowBg enters item mode, and CloseBg, handed to UIUseItemView
 * as its close callback, leaves it. Instance is set on load so other views, such as the pause
 * screen, can reach this one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using UnityEngine;
using UnityEngine.UI;


namespace Num2048
{
    public class UI2048MainView : UIInstance
    {
        #region field
        /// <summary>
        /// ObscuredPrefs key that records whether the first-run guide was completed.
        /// </summary>
        private string IsNewguidKey = "IsNewguidKey";

        public static UI2048MainView Instance;
        private UI2048MainViewBind _bind;
        private Item2048Mgr _item2048Mgr;
        /// <summary>
        /// Callback given to Show; Init runs it on every OnShow, not only the first one.
        /// </summary>
        private System.Action _action1;

        #endregion
        public static void Show(System.Action action)
        {
            UIMgr.Show<UI2048MainView>((obj) =>
            {
                obj._action1 = action;
            });
        }

        /// <summary>
        /// Closes this view through UIMgr.
        /// </summary>
        public static void Close()
        {
            Close<UI2048MainView>();
        }
        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            Instance = this;
            _bind = GetComponent<UI2048MainViewBind>();
            _bind.ExchangeBtn.onClick.AddListener(OnExchangBtn);
            _bind.HammerBtn.onClick.AddListener(OnHammerBtn);
            _bind.RationBtn.onClick.AddListener(OnRationBtn);
            _bind.StopBtn.onClick.AddListener(OnStopBtn);
            _bind.AddDiomandBtn.onClick.AddListener(OnAddDiomandBtn);
            // Cached once at load for the item checks and counts below.
            _item2048Mgr= GameController.Instance.Num2048Controller.Item2048Mgr;

            // The flag is written only from the guide's completion callback, so the guide shows
            // again on each load until the player finishes it.
            if (!ObscuredPrefs.GetBool(IsNewguidKey,false))
            {
                UI2048NewGuidView.Show(() =>
                {
                    ObscuredPrefs.SetBool(IsNewguidKey, true);
                });
            }

            // Hands UpdateDiomand to UpdateDioman so code holding that delegate can refresh the
            // diamond label.
            UpdateDioman = UpdateDiomand;
        }
        public override void OnClose()
        {
            base.OnClose();
            // Music for the mode is switched on in OnShow and off here, so leaving through the
            // pause screen's home button also silences it.
            AudiosNum2048Mgr.Instance().ChangeBGMStatus(false);
        }
        protected override void OnShow()
        {
            base.OnShow();
            AudiosNum2048Mgr.Instance().ChangeBGMStatus(true);
            AudiosNum2048Mgr.Instance().PlayBGM(BgmName.background_grid);
            Init();
        }
        protected override void Disable()
        {
            base.Disable();
            // Hiding the view pauses board input; Enable restores it only after a half-second
            // delay.
            GameController.Instance.Num2048Controller.StopOpreate();
        }
        protected override void Enable()
        {
            base.Enable();
            StartCoroutine(RecoverOpreate());
        }
        IEnumerator RecoverOpreate()
        {
            // Input stays paused for 0.5 s after the view is re-enabled before RecoverOpreate
            // runs.
            yield return new WaitForSeconds(0.5f);
            GameController.Instance.Num2048Controller.RecoverOpreate();
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }


        void Init()
        {
            // Runs the Show callback first, then refreshes every label from the current state.
            _action1?.Invoke();
            UpdateHammerCount();
            UpdateExchangPosCount();
            UpdateHighestSroce();
            UpdateSroce();
            UpdateTagetNum();
            UpdateDiomand();
            StartCoroutine(CheckFail());
        }
        IEnumerator CheckFail()
        {
            // The fail check runs 0.5 s after showing and only if Num2048Mgr._instance exists; its
            // result is not used here.
            yield return new WaitForSeconds(0.5f);
            if(Num2048Mgr._instance!=null)
            Num2048Mgr._instance.IsFail();
        }
        public Transform getNumParent()
        {
            return _bind.NumParent;
        }

        public void OnExchangBtn()
        {
            // Guard order: item mode must be free, the game must not be failed, and with no stock
            // the purchase flow opens instead of the use panel.
            if (!_item2048Mgr.IsCanUseItem())
            {
                return;
            }
            if (Num2048Mgr._instance.IsFail())
            {
                return;
            }
            if (_item2048Mgr.GetExchangeItemCount() <= 0)
            {
                OnExchangePricBtn();
                return;
            }
            ShowBg(ItemType.ExchangeItem);
            UIUseItemView.Show(ItemType.ExchangeItem, CloseBg, GameType.Game2048);
        }
        /// <summary>
        /// 尝试使用道具
        /// </summary>
        /// <param name="itemType"></param>
        public bool TryUseItem(ItemType itemType)
        {
            // Returns true only when the use panel was opened; false when item use is blocked,
            // when there is no stock (the purchase flow opens instead), or for any other item
            // type.
            if (itemType == ItemType.HammerItem)
            {
                if (!_item2048Mgr.IsCanUseItem())
                {
                    return false;
                }
                if (_item2048Mgr.GetHammerCount() <= 0)
                {
                    OnHammerPricBtn();
                    return false;
                }
                ShowBg(ItemType.HammerItem);
                UIUseItemView.Show(ItemType.HammerItem, CloseBg,GameType.Game2048);
                return true;
            }
            else if (itemType == ItemType.ExchangeItem)
            {
                if (!_item2048Mgr.IsCanUseItem())
                {
                    return false;
                }
                if (_item2048Mgr.GetExchangeItemCount() <= 0)
                {
                    OnExchangePricBtn();
                    return false;
                }
                UIUtility.Setactive(_bind.Bg.gameObject, true);
                ShowBg(ItemType.ExchangeItem);
                UIUseItemView.Show(ItemType.ExchangeItem,CloseBg, GameType.Game2048);
                return true;
            }
            return false;
        }
        void HideItemCount(ItemType itemType)
        {
            if (itemType == ItemType.ExchangeItem)
            {
                // Hides the count text's parent object, not just the text.
                UIUtility.Setactive(_bind.ExchangeCount.transform.parent.gameObject, false);
            }
            else if (itemType == ItemType.HammerItem)
            {
                UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject, false);
            }
        }

        void ShowItemCount(ItemType itemType)
        {
            if (itemType == ItemType.ExchangeItem)
            {
                UIUtility.Setactive(_bind.ExchangeCount.transform.parent.gameObject, true);
            }
            else if (itemType == ItemType.HammerItem)
            {
                UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject, true);
            }
        }
        /// <summary>
        /// Confirmation prompts for UICommView; the prices written in them (10 and 20) must match
        /// the costs charged in YesHammerAction and YesExchangeAction.
        /// </summary>
        string hammerDesStr = "是否花费10钻石使用一个锤子道具";
        string exchangeDesStr = "是否花费20钻石使用一个交换道具";
        public void OnHammerBtn()
        {
            if (!_item2048Mgr.IsCanUseItem())
            {
                return;
            }
            if (Num2048Mgr._instance.IsCheckFail())
            {
                return;
            }

            // With zero stock the hammer purchase flow runs and the use panel stays closed.
            if (_item2048Mgr.GetHammerCount() <= 0)
            {
                OnHammerPricBtn();
                return;
            }
            UIUtility.Setactive(_bind.Bg.gameObject, true);
            ShowBg(ItemType.HammerItem);
            UIUseItemView.Show(ItemType.HammerItem, CloseBg, GameType.Game2048);
        }
        private void OnRationBtn()
        {
            if (Num2048Mgr._instance.IsCheckFail())
            {
                return;
            }
            // Unlike the item buttons, rotation does not check whether an item is in use.
            Num2048Mgr._instance.RotateNum();
        }
        private void OnStopBtn()
        {
            if (Num2048Mgr._instance.IsCheckFail())
            {
                return;
            }
            UI2048StopView.Show();
        }
        /// <summary>
        /// Leaves item mode: hides the backdrop, ends item use, clears any exchange selection,
        /// resets the current item and re-enables item use.
        /// </summary>
        public void CloseBg()
        {
            UIUtility.Setactive(_bind.Bg.gameObject, false);
            _item2048Mgr.CloseUseItem();
            // The current item must be read before SetCurItem(null) below; Id 2 is the same id
            // YesExchangeAction adds, and both of its picked numbers lose their selection marks
            // and are cleared.
            if (GameController.Instance.Num2048Controller.Item2048Mgr.GetCurItem() != null&& GameController.Instance.Num2048Controller.Item2048Mgr.GetCurItem().Id == 2) {
                var exchange = GameController.Instance.Num2048Controller.Item2048Mgr.GetCurItem() as ExchangePosItem;
                exchange.isUseing = false;
                if (exchange.OneNum != null)
                {
                    exchange.OneNum.CloseSeleteImage();
                }
                exchange.OneNum = null;
                if (exchange.TwoNum != null)
                {
                    exchange.TwoNum.CloseSeleteImage();
                }
                exchange.TwoNum = null;
            }
            _item2048Mgr.SetCurItem(null);
            GameController.Instance.Num2048Controller.Item2048Mgr.SetIscanuse(true);

        }

        /// <summary>
        /// Counterpart of CloseBg: marks item mode, sets the current item from its type and shows
        /// the backdrop.
        /// </summary>
        public void ShowBg(ItemType itemType)
        {
            _item2048Mgr.StartUseItem();
            _item2048Mgr.SetCurItem(_item2048Mgr.GetItemType(itemType));
            UIUtility.Setactive(_bind.Bg.gameObject, true);
        }
        public void UpdateHammerCount()
        {
            int count = _item2048Mgr.GetHammerCount();
            // Negative counts display as 0, e.g. -1 shows "0".
            _bind.HammerCount.text = (count < 0 ? 0 : count).ToString();
            // Out of stock hides the count and brings the buy button to x 0; in stock shows the
            // count and moves the button to x 10000, far out of the way, keeping its y in both
            // cases.
            if (count <= 0)
            {
                HideItemCount(ItemType.HammerItem);
                var pos = _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, pos.y,0);
            }
            else
            {
                ShowItemCount(ItemType.HammerItem);
                var pos = _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, pos.y, 0);

            }
            UpdateItemCount();
        }
        public void UpdateExchangPosCount()
        {
            int count = _item2048Mgr.GetExchangeItemCount();
            // Same layout rule as the hammer: count clamped at 0, buy button at x 0 when empty and
            // at x 10000 otherwise.
            _bind.ExchangeCount.text = (count < 0 ? 0 : count).ToString();
            if (count <= 0)
            {
                HideItemCount(ItemType.ExchangeItem);
                var pos = _bind.ExchangePriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.ExchangePriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, pos.y, 0);

            }
            else
            {
                ShowItemCount(ItemType.ExchangeItem);
                var pos = _bind.ExchangePriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.ExchangePriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, pos.y, 0);

            }
            UpdateItemCount();
        }
        public void UpdateItemCount()
        {
        }
        public void UpdateSroce()
        {
            // Decrypts the obscured score and formats its string with UnitConverSionThreeNum.
            _bind.CurSorcetext.text = Utility.UnitConverSionThreeNum(GameController.Instance.Num2048Controller.GetCurSorce().GetDecrypted().ToString());
        }
        public void UpdateHighestSroce()
        {
            _bind.HighestSorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.Num2048Controller.HistoryScore().GetDecrypted().ToString());
        }
        public  void UpdateTagetNum()
        {
          // num is the ball value for the highest tile index; the icon's color slot is worked out
          // from num * 2, and only values above 4096 go through SwitchUnit, so 4096 shows as
          // "4096" while 8192 is shortened.
          BigInteger num= Utility.GetObjectBallNum(GameController.Instance.Num2048Controller.MaxNumIndex.GetDecrypted());
            UIUtility.SetSprite(_bind.Tageticon, EImagePath.num,string.Format("Block{0}", Utility.GetBallColor(GameController.Instance.Num2048Controller.MaxNumIndex.GetDecrypted(), Utility.GetUntil(num*2))));
            _bind.TagetNum.text = num > 4096 ? Utility.SwitchUnit(num) : num.ToString();

        }
        public void UpdateDiomand()
        {
            // Shows the decrypted diamond balance without unit shortening.
            _bind.DiomondCount.text = GameController.Instance.UserDateMgr.Diamond.GetDecrypted().ToString();
        }
        private void OnExchangePricBtn()
        {
            // With at least 20 diamonds a confirm dialog opens; otherwise UIDiomandView opens at
            // DiomandPos with YesExchangeAction as its follow-up.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
            {
                UICommView.Show(YesExchangeAction, NoAction, exchangeDesStr);
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.ExchangeItem, YesExchangeAction);

        }
        private Vector3 DiomandPos()
        {
            return _bind.DiomandImage.transform.position;
        }
        private void NoAction()
        {

        }
        void YesExchangeAction()
        {
            // The charge is made here and nothing happens if OnTryCostCurrency fails; on success
            // item id 2 gains one unit, the labels refresh, the diamond and fail views close, and
            // the use panel opens at once.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
            {
                UIMgr.TryGetInstance<UIDiomandView>()?.OnClose();
                _item2048Mgr.AddItem(2, 1);
                UpdateExchangPosCount();
                UpdateDiomand();
                ShowBg(ItemType.ExchangeItem);
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                UIUseItemView.Show(ItemType.ExchangeItem, CloseBg, GameType.Game2048);
            }
        }
        void YesHammerAction()
        {
            // Same flow at 10 diamonds for item id 1, except that UIDiomandView is not closed
            // here.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                _item2048Mgr.AddItem(1, 1);
                UpdateHammerCount();
                UpdateDiomand();
                ShowBg(ItemType.HammerItem);
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                UIUseItemView.Show(ItemType.HammerItem, CloseBg, GameType.Game2048);
            }

        }
        private void OnHammerPricBtn()
        {
            // A balance of 10 or more opens the confirm dialog; less opens UIDiomandView with
            // YesHammerAction as its follow-up.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesHammerAction, NoAction, hammerDesStr);
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.HammerItem, YesHammerAction);
        }
        private void OnAddDiomandBtn()
        {
            if (Num2048Mgr._instance.IsCheckFail())
            {
                return;
            }
            // Opened with ItemType.None and no follow-up action.
            UIDiomandView.Show(this, DiomandPos(),ItemType.None);
        }
    }
}
