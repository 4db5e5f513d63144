/*
 * Runs the card game's main screen. On load it caches its bound widgets and wires the buttons, and
 * each time it is shown it refreshes the score, best score, target, diamond and item-count labels.
 * Scissor, universal-card and recycle use first try to consume an owned item through ItemCardMgr.
 * When none is owned, it offers a diamond purchase through UICommView if diamonds suffice, or
 * through UIDiomandView if not, and the yes-callbacks spend diamonds, add the item and continue
 * the use. ShowBg and CloseBg bracket scissor use, toggling ItemCardMgr's use state and the
 * sibling order of the overlay, while CardMgr.IsStart follows this view's enable state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace Card
{
    /// <summary>
    /// Static Show and Close wrap UIMgr for this type, and the public refresh and item methods let
    /// other card code update the screen through Instance.
    /// </summary>
    public class UICardMainView : UIInstance
    {
        /// <summary>
        /// Set in OnLoadFinish to the view that loaded last, and not cleared anywhere in this
        /// class.
        /// </summary>
        public static UICardMainView Instance;
        public UICardMainViewBind _bind;
        /// <summary>
        /// Callback stored by Show and invoked on every OnShow before Init refreshes the labels.
        /// </summary>
        private Action action1 = null;
        private Canvas _canvas = null;
        /// <summary>
        /// Canvas-local rectangle of RecycleImage, computed once at load by GetCurRect and not
        /// recomputed elsewhere in this class.
        /// </summary>
        private Rect Rect;
        private ItemCardMgr _ItemCardMgr = null;
        /// <summary>
        /// Confirmation prompts passed to UICommView. The diamond amounts in them must match the
        /// ones passed to IsEnoughDiomand and OnTryCostCurrency: 20 for the universal card, 10 for
        /// scissor and recycle.
        /// </summary>
        private string universalCardDesStr = "是否花费20钻石购买一个万能道具";
        private string sissorDesStr = "是否花费10钻石购买一个剪切道具";
        private string recycleDesStr = "是否花费10钻石购买一个弃牌道具";
        public static void Show(Action action)
        {
            UIMgr.Show<UICardMainView>(obj =>
            {
                obj.action1 = action;
            });
        }

        public static void Close()
        {
            Close<UICardMainView>();
        }

        /// <summary>
        /// Order matters here: _bind and _canvas must both be assigned before GetCurRect runs,
        /// because it reads RecycleImage and the canvas. The inherited UpdateDioman delegate is
        /// pointed at UpdateDiomand so other code can refresh the diamond label.
        /// </summary>
        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            AudiosCardMgr.Instance().PlayBGM(BgmName.background_paper);
            _bind = this.GetComponent<UICardMainViewBind>();
            Instance = this;
            UpdateDioman = UpdateDiomand;

            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            Rect = GetCurRect();

            // Only the universal, scissor, add-diamond and stop buttons get listeners here;
            // recycle use is entered through UseRecycleCard.
            _bind.AllPowerfulCardBtn.onClick.AddListener(OnUniversalCardBtn);
            _bind.ScissorBtn.onClick.AddListener(OnScissorBtn);
            _ItemCardMgr = GameController.Instance.CardController.ItemCardMgr;

            _bind.AddDiomandBtn.onClick.AddListener(OnAddDiomandBtn);
            _bind.StopBtn.onClick.AddListener(OnStopBtn);
        }

        public override void OnClose()
        {
            base.OnClose();
            // Pauses the background music, which OnShow resumes with ChangeBGMStatus(true).
            AudiosCardMgr.Instance().ChangeBGMStatus(false);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // The callback runs before Init, so state it sets is already visible to the label
            // refresh below.
            action1?.Invoke();
            Init();
            AudiosCardMgr.Instance().ChangeBGMStatus(true);
        }

        protected override void Disable()
        {
            base.Disable();
            // Clearing IsStart while hidden is undone by Enable.
            CardMgr.Instance.IsStart = false;
        }

        protected override void Enable()
        {
            base.Enable();
            CardMgr.Instance.IsStart = true;
            if(CardMgr.Instance.CheckFail())
            {
                // The fail animation coroutine runs on this MonoBehaviour, so Unity stops it if
                // this object is deactivated.
                StartCoroutine(CardMgr.Instance.FailAni());
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Keys 1 and 2 call the same handlers as the buttons, so every guard in those handlers
            // still applies.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                OnScissorBtn();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                OnUniversalCardBtn();
            }
        }

        /// <summary>
        /// 初始化ui相关
        /// </summary>
        private void Init()
        {
            // Refreshes every label and item badge from CardController, ItemCardMgr and
            // UserDateMgr in one pass.
            UpdateHistorySorce();
            UpdateSorce();
            UpdateTaget();
            UpdateDiomand();
            UpdateUniversalCardCount();
            UpdateScissorCount();
            UpdateRecycleCount();
        }

        public void UpdateSorce()
        {
            // The score is turned into a string before Utility.UnitConverSionThreeNum formats it
            // for display.
            _bind.Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.CardController.CardSorce.ToString());
        }

        public void UpdateHistorySorce()
        {
            _bind.HistorySorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.CardController.CardHistorySorce.ToString());
        }

        public void UpdateDiomand()
        {
            // Diamond count is stored encrypted and read through GetDecrypted.
            _bind.DimandCount.text = GameController.Instance.UserDateMgr.Diamond.GetDecrypted().ToString();
        }

        public void UpdateTaget()
        {
        
            // The target value picks the sprite by name: a target of 8 loads "Card8" from
            // EImagePath.num. The text shows Utility.GetObjectBallNum of the same value.
            int taget = GameController.Instance.CardController.CardTagetNum.GetDecrypted();
            UIUtility.SetSprite(_bind.TagetImage, EImagePath.num, $"Card{taget}", false);

            _bind.TagetNumText.text = Utility.GetObjectBallNum(taget).ToString();
        }

        public void UpdateUniversalCardCount()
        {
            int count = GameController.Instance.CardController.ItemCardMgr.GetItemTypeCount(ItemType.UniversalCard);

            // A positive owned count shows the count badge and hides the diamond price icon. Zero
            // shows the price icon instead, matching the purchase offer a tap would make.
            if(count > 0)
            {
                UIUtility.Setactive(_bind.AllPowerfulcardCount, true);
                _bind.AllPowerfulcardCountText.text = count.ToString();
                UIUtility.Setactive(_bind.DimandUniverCount.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.AllPowerfulcardCount, false);
                _bind.AllPowerfulcardCountText.text = count.ToString();
                UIUtility.Setactive(_bind.DimandUniverCount.gameObject, true);
            }
        }

        public void UpdateScissorCount()
        {
            int count = GameController.Instance.CardController.ItemCardMgr.GetItemTypeCount(ItemType.ScissorItem);
            if (count > 0)
            {
                UIUtility.Setactive(_bind.ScissorCount, true);
                _bind.ScissorCountText.text = count.ToString();
                UIUtility.Setactive(_bind.DimandScissorCount.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.ScissorCount, false);
                _bind.ScissorCountText.text = count.ToString();
                UIUtility.Setactive(_bind.DimandScissorCount.gameObject, true);
            }
        }

        public void UpdateRecycleCount()
        {
            int count = GameController.Instance.CardController.ItemCardMgr.GetItemTypeCount(ItemType.RecycleCard);
            if (count > 0)
            {
                // Toggles the parent of the count text, and the text is only rewritten when the
                // count is positive.
                UIUtility.Setactive(_bind.RecycleCount.transform.parent.gameObject, true);
                UIUtility.Setactive(_bind.RecycleDimandImage.gameObject, false);
                _bind.RecycleCount.text = count.ToString();
            }
            else
            {
                UIUtility.Setactive(_bind.RecycleCount.transform.parent.gameObject, false);
                UIUtility.Setactive(_bind.RecycleDimandImage.gameObject, true);
            }
        }

        public bool CheckPointIntRect(Rect rect, Vector2 pos)
        {
            // Returns whatever Utility.CheckPointIntRect reports for pos against rect.
            if(Utility.CheckPointIntRect(rect, pos))
            {
                return true;
            }
            return false;
        }

        public Rect GetCurRect()
        {
            // Size comes from RecycleImage's local rect, while the origin is its bottom-left world
            // corner (index 0 of GetWorldCorners) converted into canvas-local coordinates.
            float width = _bind.RecycleImage.transform.GetComponent<RectTransform>().rect.width;
            float height = _bind.RecycleImage.transform.GetComponent<RectTransform>().rect.height;
            Vector3[] cornewsPos = new Vector3[4];
            _bind.RecycleImage.rectTransform.GetWorldCorners(cornewsPos);
            Vector2 pos = WorldToCanvasPos(_canvas, cornewsPos[0]);
            Rect rect = new Rect(pos, new Vector2(width, height));
            return rect;
        }

        /// <summary>
        /// 获取canvas位置
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="world"></param>
        /// <returns></returns>
        private Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
        {
            Vector2 result;
            // Converts through RectTransformUtility.ScreenPointToLocalPointInRectangle relative to
            // the canvas RectTransform, using a Camera found on the canvas object. Unity treats a
            // null camera as a screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform,
                world,
                canvas.GetComponent<Camera>(),
                out result
            );
            return result;
        }

        public void ShowRecycleMask()
        {
            // RecyMask is hidden again by CloseeRecycleMask once a recycle item is used.
            UIUtility.Setactive(_bind.RecyMask.gameObject, true);
        }

        public void CloseeRecycleMask()
        {
            UIUtility.Setactive(_bind.RecyMask.gameObject, false);
        }

        /// <summary>
        /// 提前结算按钮
        /// </summary>
        private void OnStopBtn()
        {
            // Ignored during the fail check. Otherwise UIStopView opens with a callback that
            // closes this view.
            if (CardMgr.Instance.CheckFail())  //不能处于2048检查状态
            {
                return;
            }
            UIStopView.Show(new Action(() =>
            {
                OnClose();
            }));
        }

        /// <summary>
        /// 添加钻石按钮
        /// </summary>
        private void OnAddDiomandBtn()
        {
            if (CardMgr.Instance.CheckFail())//不能处于2048检查状态
            {
                return;
            }
            // Also blocked while Bg2048 is shown.
            if (CardMgr.Instance.Bg2048.activeSelf)
            {
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.None, null, null);
        }

        /// <summary>
        /// 万能卡牌按钮
        /// </summary>

        public void OnUniversalCardBtn()
        {
            // The guards, in order: CardMgr must allow item use, a current card must exist (Index
            // -1 means none), no card may be mid put-down, Down needs at least two children, and
            // neither the fail check nor Bg2048 may be active. Only then does TryUserItem get a
            // chance to consume an owned card.
            if (!CardMgr.Instance.IsCanUseItem())
            {
                SingBase<TipsMgr>.Instance.ShowTip("纸牌个数小于1,无法使用万能牌",2f,90f);
                return;
            }
            if(CardMgr.Instance.GetCurCard.Index == -1)
            {
                return;
            }
            if(CardMgr.Instance.IsPutDown)
            {
                return;
            }
            if(_bind.Down.childCount < 2)
            {
                return;
            }
            if (CardMgr.Instance.CheckFail())//不能处于2048检查状态
            {
                return;
            }
            if (CardMgr.Instance.Bg2048.activeSelf)
            {
                return;
            }
            if(!GameController.Instance.CardController.ItemCardMgr.TryUserItem(4))
            {
                // Nothing owned: with at least 20 diamonds a confirm dialog opens, otherwise
                // UIDiomandView opens with YesUniverAction as its buy callback.
                if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
                {
                    UICommView.Show(YesUniverAction, NoAction, universalCardDesStr);
                    return;
                }
                UIDiomandView.Show(this, DiomandPos(), ItemType.UniversalCard, YesUniverAction, null);
            }
        }

        /// <summary>
        /// 剪刀按钮
        /// </summary>
        private void YesScoiorAction()
        {
            // If spending 10 diamonds fails, nothing happens. On success it adds one scissor item,
            // refreshes the labels, closes any open UIFailView and starts the same scissor-use
            // flow as OnScissorBtn.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                GameController.Instance.CardController.ItemCardMgr.AddItem(3, 1);
                UpdateScissorCount();
                UpdateDiomand();
                CardMgr.Instance.StartuserItemSorcor();
                ShowBg(ItemType.ScissorItem);
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();

                UIUseItemView.Show(ItemType.ScissorItem, () => 
                {
                    CloseBg();
                }, GameType.card);  //显示使用道具界面
            }
        }

        /// <summary>
        /// 万能卡牌
        /// </summary>
        private void YesUniverAction()
        {
            // The item added here uses the same id that TryUserItem consumes just below, so the
            // purchased card is used immediately.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
            {
                GameController.Instance.CardController.ItemCardMgr.AddItem(4, 1);
                UpdateUniversalCardCount();
                UpdateDiomand();
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                GameController.Instance.CardController.ItemCardMgr.TryUserItem(4);
            }
        }

        /// <summary>
        /// 回收卡牌
        /// </summary>
        private void YesRecycleCardAction()
        {
            // Same buy-then-use pattern with the recycle id. It also plays the delete sound and
            // hides RecyMask, as UseRecycleCard does for an owned item.
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                GameController.Instance.CardController.ItemCardMgr.AddItem(5, 1);
                UpdateRecycleCount();
                UpdateDiomand();
                GameController.Instance.CardController.ItemCardMgr.TryUserItem(5);
                AudiosCardMgr.Instance().PlaySound(SoundName.delete);
                CloseeRecycleMask();
            }
        }

        /// <summary>
        /// 使用弃牌功能
        /// </summary>
        public void UseRecycleCard()
        {
            // An owned item is consumed at once. If none is owned, the player is offered a
            // purchase, and UseRecyNotion is the decline callback, sending the card back through
            // CardMgr.ReturnOriginalLocation.
            if (GameController.Instance.CardController.ItemCardMgr.TryUserItem(5))  //背包里存在卡牌
            {
                AudiosCardMgr.Instance().PlaySound(SoundName.delete);
                CloseeRecycleMask();
                return;
            }
            if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
            {
                UICommView.Show(YesRecycleCardAction, UseRecyNotion, recycleDesStr);
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.RecycleCard, YesRecycleCardAction, UseRecyNotion);
        }

        /// <summary>
        /// 弃牌返回原处
        /// </summary>
        private void UseRecyNotion()
        {
            CardMgr.Instance.ReturnOriginalLocation();           
        }

        /// <summary>
        /// Empty decline callback for the scissor and universal prompts, where declining leaves
        /// nothing to undo.
        /// </summary>
        private void NoAction()
        {
            
        }

        /// <summary>
        /// 钻石图标坐标
        /// </summary>
        /// <returns></returns>
        private Vector3 DiomandPos()
        {
            // World position of the diamond icon, passed to UIDiomandView.
            return _bind.Diomand.transform.position;
        }

        /// <summary>
        /// Returns true only when item use started right away; purchase prompts and other item
        /// types return false. The scissor branch checks only ItemCardMgr.IsCanUseItem and skips
        /// the board guards of OnScissorBtn, and the universal branch has no guards.
        /// </summary>
        public bool TryUsetItem(ItemType itemType)
        {
            if (itemType == ItemType.ScissorItem)
            {
                ItemCardMgr itemMgr = GameController.Instance.CardController.ItemCardMgr;
                if (!itemMgr.IsCanUseItem())  //处于使用道具中
                {
                    return false;
                }
                if (itemMgr.GetItemTypeCount(ItemType.ScissorItem) <= 0)
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesScoiorAction, NoAction, sissorDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this, DiomandPos(), itemType, YesScoiorAction, null);
                    }
                    return false;
                }
                CardMgr.Instance.StartuserItemSorcor();
                ShowBg(ItemType.ScissorItem);
                UIUseItemView.Show(ItemType.ScissorItem, () =>
                {
                    CloseBg();
                }, GameType.card);  //显示使用道具界面
                return true;
            }
            if (itemType == ItemType.UniversalCard)
            {
                if (GameController.Instance.CardController.ItemCardMgr.TryUserItem(4))
                {
                    return true;
                }
                if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
                {
                    UICommView.Show(YesUniverAction, NoAction, universalCardDesStr);
                }
                else
                {
                    UIDiomandView.Show(this, DiomandPos(), itemType, YesUniverAction, null);
                }
                return false;
            }
            return false;
               
        }
        public void OnScissorBtn()
        {
            // Shares the guards of OnUniversalCardBtn except the current-card check, and adds
            // ItemCardMgr.IsCanUseItem, which is false while an item is already in use.
            if(!CardMgr.Instance.IsCanUseItem())
            {
                SingBase<TipsMgr>.Instance.ShowTip("纸牌个数小于1,无法使用裁剪道具", 2f, 90f);
                return;
            }
            if (CardMgr.Instance.IsPutDown)
            {
                return;
            }
            if (_bind.Down.childCount < 2)
            {
                return;
            }
            if (CardMgr.Instance.Bg2048.activeSelf)
            {
                return;
            }
            ItemCardMgr itemMgr = GameController.Instance.CardController.ItemCardMgr;
            if (!itemMgr.IsCanUseItem())  //处于使用道具中
            {
                return;
            }
            if (CardMgr.Instance.CheckFail())//不能处于2048检查状态
            {
                return;
            }
            // No scissors owned: with at least 10 diamonds a confirm dialog opens, otherwise
            // UIDiomandView opens, and both lead to YesScoiorAction.
            if (itemMgr.GetItemTypeCount(ItemType.ScissorItem) <= 0)
            {
                if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))  //钻石是否足够
                {
                    UICommView.Show(YesScoiorAction, NoAction, sissorDesStr);
                    return;
                }
                UIDiomandView.Show(this, DiomandPos(), ItemType.ScissorItem, YesScoiorAction, null);
                return;
            }

            // ShowBg must run before UIUseItemView opens, because the view's completion callback
            // calls CloseBg to end item use and restore layering.
            CardMgr.Instance.StartuserItemSorcor();
            ShowBg(ItemType.ScissorItem);
            UIUseItemView.Show(ItemType.ScissorItem, () =>
            {
                CloseBg();
            }, GameType.card);  //显示使用道具界面
        }

        /// <summary>
        /// 关闭背景
        /// </summary>
        public void CloseBg()
        {
            // Reverses ShowBg: hides ItemBg, moves Down back to the top of the drawing order and
            // ends item use in ItemCardMgr.
            UIUtility.Setactive(_bind.ItemBg.gameObject, false);
            _bind.Down.SetAsLastSibling();
            GameController.Instance.CardController.ItemCardMgr.CloseUseItem();
        }

        /// <summary>
        /// 显示背景
        /// </summary>
        /// <param name="itemType"></param>
        public void ShowBg(ItemType itemType)
        {
            // Marks item use as started and records the current item. Moving ItemBg and then Main
            // to last sibling draws Main above the overlay and the overlay above Down until
            // CloseBg runs.
            GameController.Instance.CardController.ItemCardMgr.StartUseItem();
            GameController.Instance.CardController.ItemCardMgr.SetCurItem(GameController.Instance.CardController.ItemCardMgr.GetItemType(itemType));
            UIUtility.Setactive(_bind.ItemBg.gameObject, true);
            _bind.ItemBg.transform.SetAsLastSibling();
            _bind.Main.SetAsLastSibling();
        }
    }
}
