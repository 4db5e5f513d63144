/*
 * Drives the hexagon mode's main screen: score, best score, target tile, diamond balance and the
 * bomb and refresh item buttons. OnLoadFinish caches the bind component, publishes the view
 * through the static Instance, wires the buttons and shows the gameplay UI only if the guide is
 * complete. OnShow runs the caller's action, starts the background music and refreshes every
 * label. The item buttons first try to use an owned item through ItemHexagonMgr. When none is left
 * they offer a purchase for diamonds, 20 for a bomb and 10 for a refresh, and a successful
 * purchase adds one item and then tries to use it straight away.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class UI2048HexagonMainView : UIInstance
    {
        private UI2048HexagonMainViewBind _bind;

        /// <summary>
        /// Set in OnLoadFinish; ItemHexagonMgr.TryUserItem refreshes the counters through it, so
        /// the view must be loaded before an item is used.
        /// </summary>
        public static UI2048HexagonMainView Instance;

        private Action _action;
        /// <summary>
        /// The action is stored through UIMgr's setup callback and invoked later, in OnShow.
        /// </summary>
        public static void Show(Action action)
        {
            UIMgr.Show<UI2048HexagonMainView>((obj)=> {
                obj._action = action;
            });
        }

        /// <summary>
        /// Prompt texts shown by UICommView when the player has enough diamonds to buy a refresh or
        /// a bomb item.
        /// </summary>
        private string reshDesStr = "是否花费10钻石购买一个刷新道具";
        private string boombDesStr = "是否花费20钻石购买一个炸弹道具";
        
        public static void Close()
        {
            Close<UI2048HexagonMainView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UI2048HexagonMainViewBind>();
            Instance = this;
            
            // Assigns UpdateDimandCount to UpdateDioman, so the balance label can be refreshed
            // through that member.
            UpdateDioman = UpdateDimandCount;
            
            _bind.AddDiamndBtn.onClick.AddListener(OnAddDiamandBtn);
            _bind.StopBtn.onClick.AddListener(OnStopBtn);
            _bind.BoombBtn.onClick.AddListener(OnBoomBBtn);
            _bind.ReshBtn.onClick.AddListener(OnReshBtn);

            // While the guide is unfinished, UIObj stays hidden until Openui is called.
            if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
            {
                UIUtility.Setactive(_bind.UIObj, true);
            }
            else
            {
                UIUtility.Setactive(_bind.UIObj, false);
            }
        }

        public override void OnClose()
        {
            base.OnClose();
            // Pairs with OnShow, which resumes the music each time the view is shown.
            AudiosHexagonMgr.Instance().ChangeBGMStatus(false);
        }

        protected override void OnShow()
        {
            base.OnShow();
            _action?.Invoke();
            AudiosHexagonMgr.Instance().ChangeBGMStatus(true);
            AudiosHexagonMgr.Instance().PlayBGM(BgmName.background_hexagon);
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
            StartCoroutine(IERateCreatBg());
            UpdateHistorySorce();
            UpdateSorce();
            UpdateTaget();
            UpdateDimandCount();
            UpdateBoombItemCount();
            UpdateReshItemCount();
            // FailInit is started only when a HexagonMgr instance exists; the label refreshes
            // above run either way.
            if (HexagonMgr.Instance != null)
            {
                StartCoroutine(HexagonMgr.Instance.FailInit());
            }
        }

        /// <summary>
        /// -360000/500f is -720 degrees, tweened over Time.time seconds, and onComplete starts a
        /// new sequence, so it keeps repeating.
        /// </summary>
        private void RateCreatBg()
        {
            var seq = DOTween.Sequence();
            seq.Append(_bind.CreatBg.DOLocalRotate(new Vector3(0,0,-360000/500f),Time.time));
            seq.onComplete = RateCreatBg;
        }

        private IEnumerator IERateCreatBg()
        {
            while (true)
            {
                // The angle comes from time since startup rather than being accumulated: at 20
                // degrees per second, a Time.time of 9 gives 180 degrees.
                _bind.CreatBg.eulerAngles = new Vector3(0, 0, 20 * Time.time);
                yield return null;
            }
        }

        public void UpdateHistorySorce()
        {
            _bind.HistorySorce.text =  Utility.UnitConverSionThreeNum(GameController.Instance.HexagonController.HexagoHistorySorce + "");
        }
        
        public void UpdateSorce()
        {
            _bind.Sorce.text =  Utility.UnitConverSionThreeNum(GameController.Instance.HexagonController.HxagoSorce + "");
        }

        public void UpdateDimandCount()
        {
            _bind.DaimandCount.text = GameController.Instance.UserDateMgr.Diamond.GetDecrypted().ToString();
            
        }

        public void UpdateTaget()
        {
            var target =  GameController.Instance.HexagonController.HexagoTagetNum;
            // One target value chooses both sprites; for example, target 64 loads Hexagon64 and
            // num_64 from the num image path.
            UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("Hexagon{0}", target));
            UIUtility.SetSprite(_bind.TagetNum, EImagePath.num, string.Format("num_{0}", target));
        }

        public void UpdateBoombItemCount()
        {
            var count = GameController.Instance.HexagonController.ItemHexagonMgr.GetItemTypeCount(ItemType.hexagonBoomb);
            // With items left, the count badge shows and the diamond marker hides; at 0 or below
            // the badge hides, the marker shows and a negative count is written as 0.
            if (count > 0)
            {
                UIUtility.Setactive(_bind.BoombCountObj, true);
                _bind.BoombCount.text = count.ToString();
                UIUtility.Setactive(_bind.BoombDimand.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.BoombCountObj, false);
                _bind.BoombCount.text = count < 0 ? "0" :  count.ToString();
                UIUtility.Setactive(_bind.BoombDimand.gameObject, true);
            }
         
        }

        public void UpdateReshItemCount()
        {
            // Same display rule as the bomb counter, applied to the refresh item.
            var count = GameController.Instance.HexagonController.ItemHexagonMgr.GetItemTypeCount(ItemType.ReshItem);
            if (count > 0)
            {
                UIUtility.Setactive(_bind.ReshCountObj, true);
                _bind.ReshCount.text = count.ToString();
                UIUtility.Setactive(_bind.ReshDimand.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.ReshCountObj, false);
                _bind.ReshCount.text = count < 0 ? "0" :  count.ToString();
                UIUtility.Setactive(_bind.ReshDimand.gameObject, true);
            }
        }

        public void OnAddDiamandBtn()
        {
            // Buttons do nothing while the round is failed or HexagonMgr is blocking clicks.
            if (HexagonMgr.Instance.IsFail()) return;
            if (HexagonMgr.Instance.IsCanClickBtn() == false) return;
            // Passes ItemType.None and no callbacks, unlike the item buttons, which pass their
            // purchase action.
            UIDiomandView.Show(this, GetDiamndPos(), ItemType.None, null, null);
        }

        private Vector3 GetDiamndPos()
        {
            return _bind.Diamand.transform.position;
        }

        public void OnStopBtn()
        {
            if (HexagonMgr.Instance.IsFail()) return;
            if (HexagonMgr.Instance.IsCanClickBtn() == false) return;
            // This view's OnClose is passed as the stop view's callback, so invoking it closes
            // this view and stops its music.
            UIStopView.Show(OnClose);
        }

        private void OnBoomBBtn()
        {
            if (HexagonMgr.Instance.IsFail()) return;
            if (HexagonMgr.Instance.IsCanUseItem()) return;;
            if (HexagonMgr.Instance.IsCanClickBtn() == false) return;
            // When an owned bomb is used, the handler ends here; the purchase flow below runs only
            // when TryUserItem returns false.
            if (GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int)ItemType.hexagonBoomb)) return;

            // With enough diamonds a confirmation dialog is shown, and otherwise the diamond view
            // opens; both are given YesBoombItemAction as the accept action.
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
            {
                UICommView.Show(YesBoombItemAction, NoAction, boombDesStr);
            }
            else
            {
                UIDiomandView.Show(this, GetDiamndPos(), ItemType.hexagonBoomb, YesBoombItemAction, null);
            }
        }

        private void NoAction()
        {
            
        }
        
        private void YesBoombItemAction()
        {
            // Diamonds are charged first; only if OnTryCostCurrency succeeds is the bomb added,
            // the labels refreshed, any open fail view closed and the new bomb passed to
            // TryUserItem.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
            {
                GameController.Instance.HexagonController.ItemHexagonMgr.AddItem((int) ItemType.hexagonBoomb, 1);
                UpdateBoombItemCount();
                UpdateDimandCount();
                // The ?. skips the close when TryGetInstance finds no fail view.
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int) ItemType.hexagonBoomb);
            }
        }

        private void OnReshBtn()
        {
            if (HexagonMgr.Instance.IsFail()) return;
            if (HexagonMgr.Instance.IsCanUseItem()) return;;
            if (HexagonMgr.Instance.IsCanClickBtn() == false) return;
            // An owned refresh item is used and the handler ends; otherwise it falls through to
            // the same purchase flow at the 10-diamond price.
            if (GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int)ItemType.ReshItem)) return;

            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesReshItemAction, NoAction, reshDesStr);
            }
            else
            {
                UIDiomandView.Show(this, GetDiamndPos(), ItemType.ReshItem, YesReshItemAction, null);
            }
        }
        
        private void YesReshItemAction()
        {
            // Same order as YesBoombItemAction: charge 10 diamonds, add the refresh item, refresh
            // the labels, close any fail view, then use the item.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                GameController.Instance.HexagonController.ItemHexagonMgr.AddItem((int) ItemType.ReshItem, 1);
                UpdateReshItemCount();
                UpdateDimandCount();
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int) ItemType.ReshItem);
            }
        }

        /// <summary>
        /// Returns true only when an owned item was used; otherwise it starts the purchase flow and
        /// returns false.
        /// </summary>
        public bool TryUsetItem(ItemType itemType)
        {
            if (itemType == ItemType.hexagonBoomb)
            {
                // The bomb branch checks the count before using the item, so the TryUserItem call
                // below runs only with a count above 0.
                if (GameController.Instance.HexagonController.ItemHexagonMgr.GetItemTypeCount(ItemType.hexagonBoomb) <= 0)
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesBoombItemAction, NoAction, boombDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this, GetDiamndPos(), itemType, YesBoombItemAction, null);
                    }
                    return false;
                }

                GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int) ItemType.hexagonBoomb);
                return true;
            }

            if (itemType == ItemType.ReshItem)
            {
                if (GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int) ItemType.ReshItem))
                {
                    return true;
                }
                else
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesReshItemAction, NoAction, reshDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this, GetDiamndPos(), itemType, YesReshItemAction, null);
                    }

                    return false;
                }

            }
            
            GameController.Instance.HexagonController.ItemHexagonMgr.TryUserItem((int) ItemType.ReshItem);
            return false;

        }

        /// <summary>
        /// Shows the gameplay UI that OnLoadFinish hid while the guide was unfinished.
        /// </summary>
        public void Openui()
        {
            UIUtility.Setactive(_bind.UIObj, true);
        }
        
    }
}
