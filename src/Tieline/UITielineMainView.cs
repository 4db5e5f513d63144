/*
 * Main screen of the Tieline mode. It starts the mode's music and fills in diamonds, scores,
 * target and item counts, then starts the board 0.3 seconds later. The exchange and hammer buttons
 * either enter item-use mode, which hides the top bar and records the current item in
 * ItemTielineMgr, or, with no uses left, start a diamond purchase. A successful purchase adds one
 * item and enters use mode straight away. CloseUseItemBg is the shared exit from use mode and is
 * passed to UIUseItemView as its close callback. Most actions are refused while TieLieMgr reports
 * a piece being put down or a failed game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Tetris;
using UnityEngine;
using UnityEngine.UI;

namespace Tieline

{
    public class UITielineMainView : UIInstance
    {
        /// <summary>
        /// Set in OnLoadFinish, so other code can reach the open view.
        /// </summary>
        public static UITielineMainView Instance;

        public static void Show(Action action = null)
        {
            // The action is stored on the view and invoked in OnShow after Init, not when Show
            // returns.
            UIMgr.Show<UITielineMainView>(obj => { obj.action1 = action; });
        }

        public static void Close()
        {
            Close<UITielineMainView>();
        }

        private UITielineMainViewBind _bind;
        Action action1;

        /// <summary>
        /// The prices in these prompts match the 20 and 10 diamonds charged in YesExchangeAction
        /// and YesHammerAction.
        /// </summary>
        private string exchangeDesStr = "是否花费20钻石购买一个交换道具";
        private string hammerDesStr = "是否花费10钻石购买一个锤子道具";

        TieLieController _tieLieController;

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();

            Instance = this;

            _bind = GetComponent<UITielineMainViewBind>();

            _tieLieController = GameController.Instance.TieLieController;

            _bind.AddDimandBtn.onClick.AddListener(OnAddBtn);
            // Assigned here so that Init's UpdateDioman?.Invoke() refreshes the diamond label.
            UpdateDioman = UpdateDiomand;

            _bind.ExchangeBtn.onClick.AddListener(OnExchangeBtn);
            _bind.HammerBtn.onClick.AddListener(OnHammerBtn);
            _bind.StopBtn.onClick.AddListener(OnStopBtn);
        }

        public override void OnClose()
        {
            base.OnClose();
            // Closing stops the Tieline music, then calls the controller's OnReturnHome.
            AudiosTielineMgr.Instance().ChangeBGMStatus(false);

            GameController.Instance.TieLieController.OnReturnHome();

           

        }

        protected override void OnShow()
        {
            base.OnShow();
            Init();
            action1?.Invoke();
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
            AudiosTielineMgr.Instance().ChangeBGMStatus(true);
            AudiosTielineMgr.Instance().PlayBGM(BgmName.background_line);

            // Labels are refreshed before the delayed board start below.
            UpdateDioman?.Invoke();
            UpdateHistoryScore();
            UpdateScore();
            UpdateExchangPosCount();
            UpdateHammerCount();
            UpdateTagetNum();

            StartCoroutine(InitGame());
        }

        IEnumerator InitGame()
        {
            // The board is initialised 0.3 seconds after the view is shown rather than in the same
            // frame.
            yield return new WaitForSeconds(0.3f);
            TieLieMgr.Instance.Init();
        }

        public Transform getNumParent()
        {
            return _bind.NumParent;
        }

        public Transform LineTransform => _bind.Lines;
        public Transform MainTransform => _bind.MainBg;


        public void UpdateTagetNum()
        {
            int tagetNumber = _tieLieController.TieLieTagetNum.GetDecrypted();
            // The target index is turned into the displayed ball number. Above 4096 it is
            // shortened with SwitchUnit, so 8192 is shown in unit form while 4096 is shown as
            // 4096.
            System.Numerics.BigInteger num =global::Utility.GetObjectBallNum(tagetNumber);

            string numstr = num > 4096 ? global::Utility.SwitchUnit(num) : num.ToString();

            // The colour comes from the index together with the unit computed for the number.
            int colorindex = global::Utility.GetBallColor(tagetNumber, global::Utility.GetUntil(num));
            _bind.TagetImage.color = UIUtility.GetColorNum(colorindex);
            _bind.TagetNum.text = numstr;
        }


        public void UpdateHistoryScore()
        {
            _bind.HistorySorce.text = global::Utility.UnitConverSionThreeNum(_tieLieController.TieLieHistorySorce.GetDecrypted().ToString());
        }

        public void UpdateScore()
        {
            _bind.CurSorce.text = global::Utility.UnitConverSionThreeNum(_tieLieController.TieLieSorce.GetDecrypted().ToString());
        }

        public void UpdateDiomand()
        {
            _bind.Diomand.text = GameController.Instance.UserDateMgr.Diamond.GetDecrypted().ToString(); ;
        }

        public void UpdateExchangPosCount()
        {
            // Skipped while a piece is being put down, so the label keeps its old value until a
            // later call.
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            int count = _tieLieController.ItemTielineMgr.GetExchangeItemCount();
            // A negative count is shown as 0.
            _bind.ExchangeCount.text = (count < 0 ? 0 : count).ToString();
            // With no uses left, the count badge is hidden and the price button is moved to x = 0.
            // With uses left, it goes to x = 10000. Only x changes; y is kept.
            if(count <= 0)
            {
                HideItemCount(ItemType.ExchangeItem);
                UIUtility.Setactive(_bind.ExchangeCount.transform.parent.gameObject, false);

                var size = _bind.ExchangPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.ExchangPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, size.y, 0);
            }
            else
            {
                ShowItemCount(ItemType.ExchangeItem);
                UIUtility.Setactive(_bind.ExchangeCount.transform.parent.gameObject, true);
                var size = _bind.ExchangPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.ExchangPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, size.y, 0);
            }

            UpdateItemCount();
        }

        public void UpdateHammerCount()
        {
            // Same layout rule as the exchange counter, but without the put-down check.
            int count = _tieLieController.ItemTielineMgr.GetHammerCount();
            _bind.HammerCount.text = (count < 0 ? 0 : count).ToString();
            if (count <= 0)
            {
                HideItemCount(ItemType.HammerItem);
                UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject, false);

                var size = _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, size.y, 0);
            }
            else
            {
                ShowItemCount(ItemType.HammerItem);
                UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject, true);
                var size = _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.HammerPriceBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, size.y, 0);
            }

            UpdateItemCount();
        }

        public void UpdateItemCount()
        {
        }


        void OnAddBtn()
        {
            // A failed game or a piece being put down blocks opening the diamond view.
            if (TieLieMgr.Instance.CheckIsFail())
            {
                return;
            }
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.None);
        }

        void OnExchangeBtn()
        {
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            if (!_tieLieController.ItemTielineMgr.IsCanUseItem())
            {
                return; 
            }
            if (TieLieMgr.Instance.CheckIsFail())
            {
                return;
            }
            // With no uses left, the button starts the purchase flow instead of entering use mode.
            if (_tieLieController.ItemTielineMgr.GetExchangeItemCount()<=0)
            {
                OnExchangePricBtn();
                return;
            }

            // The background and current item are set before the use view opens, and the view gets
            // CloseUseItemBg to undo them.
            ShowUseItemBg(ItemType.ExchangeItem);
            UIUseItemView.Show(ItemType.ExchangeItem, CloseUseItemBg, GameType.tieline);

        }

        
        void OnHammerBtn()
        {
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            if (!_tieLieController.ItemTielineMgr.IsCanUseItem())
            {
                return;
            }
            if (TieLieMgr.Instance.CheckIsFail())
            {
                return;
            }
            if (_tieLieController.ItemTielineMgr.GetHammerCount()<=0)
            {
                OnHammerPricBtn();
                UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject,false);
                return;
            }

            ShowUseItemBg(ItemType.HammerItem);
            UIUseItemView.Show(ItemType.HammerItem, CloseUseItemBg, GameType.tieline);
        }

        /// <summary>
        /// Same flow as the two buttons, for callers elsewhere, but without the put-down and
        /// failure checks. Returns true only when use mode was entered, and false for any other
        /// type.
        /// </summary>
        public bool TryUseItem(ItemType itemType)
        {
            if (itemType == ItemType.ExchangeItem)
            {
                if (!_tieLieController.ItemTielineMgr.IsCanUseItem())
                {
                    return false;
                }
                if (_tieLieController.ItemTielineMgr.GetExchangeItemCount() <= 0)
                {
                    OnExchangePricBtn();
                    return false;
                }
                ShowUseItemBg(ItemType.ExchangeItem);
                UIUseItemView.Show(ItemType.ExchangeItem, CloseUseItemBg, GameType.tieline);

                return true;
            }
            else if (itemType == ItemType.HammerItem)
            {
                if (!_tieLieController.ItemTielineMgr.IsCanUseItem())
                {
                    return false;
                }
                if (_tieLieController.ItemTielineMgr.GetHammerCount() <= 0)
                {
                    OnHammerPricBtn();
                    UIUtility.Setactive(_bind.HammerCount.transform.parent.gameObject, false);
                    return false;
                }

                ShowUseItemBg(ItemType.HammerItem);
                UIUseItemView.Show(ItemType.HammerItem, CloseUseItemBg, GameType.tieline);
                return true;
            }

            return false;
        }
        
        void OnStopBtn()
        {
            if (TieLieMgr.Instance.CheckIsFail())
            {
                return;
            }
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            UITielieStopView.Show();
        }

        void HideItemCount(ItemType itemType)
        {
            if (itemType == ItemType.ExchangeItem)
            {
                UIUtility.Setactive(_bind.ExchangeCount.transform.parent.gameObject,false);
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

        void OnExchangePricBtn()
        {
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            // With enough diamonds for 20, the player is asked for confirmation first. Otherwise
            // the diamond view opens with YesExchangeAction passed to it.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
            {
                UICommView.Show(YesExchangeAction, NoAction, exchangeDesStr);
            }
            else
            {
                UIDiomandView.Show(this, DiomandPos(), ItemType.ExchangeItem, YesExchangeAction);
            }
        }

        Vector3 DiomandPos()
        {
            return _bind.DiomandImage.transform.position;
        }

        /// <summary>
        /// Declining the purchase does nothing.
        /// </summary>
        void NoAction() { }

        void YesExchangeAction()
        {
            // Nothing is added unless OnTryCostCurrency returns true. Id 2 is the exchange item,
            // the same Id that CloseUseItemBg tests.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
            {
                _tieLieController.ItemTielineMgr.AddItem(2, 1);
                UpdateExchangPosCount();
                UpdateDiomand();
                ShowUseItemBg(ItemType.ExchangeItem);
                // Any failure view still open is closed, then use mode is entered at once with the
                // bought item.
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                UIUseItemView.Show(ItemType.ExchangeItem,CloseUseItemBg,GameType.tieline);
            }
        }

        void YesHammerAction()
        {
            // Same as YesExchangeAction but with 10 diamonds. Id 1 is the hammer item.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                _tieLieController.ItemTielineMgr.AddItem(1, 1);
                UpdateHammerCount();
                UpdateDiomand();
                ShowUseItemBg(ItemType.HammerItem);
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                UIUseItemView.Show(ItemType.HammerItem, CloseUseItemBg, GameType.tieline);
            }
        }

        void OnHammerPricBtn()
        {
            if (TieLieMgr.Instance.IsPutDown)
            {
                return;
            }
            // Same purchase flow as the exchange item, priced at 10 diamonds.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesHammerAction, NoAction, hammerDesStr);
            }
            else
            {
                UIDiomandView.Show(this, DiomandPos(),ItemType.HammerItem, YesHammerAction);
            }
        }

        public void CloseUseItemBg()
        {
            // Undoes ShowUseItemBg: restores the top bar, ends use mode and clears the current
            // item.
            UIUtility.Setactive(_bind.UseitemBg, false);
            UIUtility.Setactive(_bind.TopInfo, true);
            UIUtility.Setactive(_bind.TopMask, true);
            _tieLieController.ItemTielineMgr.CloseUseItem();

            // For an exchange item (Id 2), both selected numbers lose their highlight and are
            // cleared, so the next use starts with no selection.
            if (GameController.Instance.TieLieController.ItemTielineMgr.GetCurItem()!=null && 
                GameController.Instance.TieLieController.ItemTielineMgr.GetCurItem().Id == 2)
            {
                var exchangePos= GameController.Instance.TieLieController.ItemTielineMgr.GetCurItem() as ExchangePosItem;
                exchangePos.isUseing = false;
                if (exchangePos.OneNum!=null)
                {
                    exchangePos.OneNum.CloseSeleteImage();
                }

                exchangePos.OneNum = null;

                if (exchangePos.TwoNum != null)
                {
                    exchangePos.TwoNum.CloseSeleteImage();
                }

                exchangePos.TwoNum = null;
            }

            _tieLieController.ItemTielineMgr.SetCurItem(null);

            // Item use is unblocked last, after the current item has been cleared.
            GameController.Instance.TieLieController.ItemTielineMgr.SetIscanuse(true);
           
        }

        public void ShowUseItemBg(ItemType itemType)
        {
            // Hides the top bar, marks use mode and sets the current item that CloseUseItemBg
            // later reads. If GetItemType finds no such item, the current item becomes null.
            UIUtility.Setactive(_bind.UseitemBg, true);
            UIUtility.Setactive(_bind.TopInfo, false);
            UIUtility.Setactive(_bind.TopMask,false);
            _tieLieController.ItemTielineMgr.StartUseItem();
            _tieLieController.ItemTielineMgr.SetCurItem(_tieLieController.ItemTielineMgr.GetItemType(itemType));
        }
    }
}
