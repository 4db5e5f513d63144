/*
 * Swaps two tiles with a two-tap tool. The first tap calls StartUserItem, which records OneNum,
 * marks the tool in use, advances the use-item view and blocks other item starts. The second tap
 * calls EndUserItem, which records TwoNum and runs ExchangePos. ExchangePos swaps the grid
 * coordinates, re-registers both tiles with the manager, and tweens each tile to the other's old
 * position. Cleanup runs only when OneNum's tween completes.
 */
using UnityEngine;

namespace Num2048
{
    public class ExchangePosItem : Item
    {
        public Num2048 OneNum;
        public Num2048 TwoNum;

        public override void AddItem(int count)
        {
            this.Times += count;
        }

        public override void UserItem()
        {
        }

        public override void StartUserItem(Num2048 num2048)
        {
            base.StartUserItem(num2048);
            this.OneNum    = num2048;
            this.isUseing  = true;
            UIUseItemView.Instance.OnExchangeNext();
            GameController.Instance.Num2048Controller.Item2048Mgr.SetIscanuse(false);
        }

        public override void EndUserItem(Num2048 num2048)
        {
            base.EndUserItem(num2048);
            this.TwoNum = num2048;
            this.ExchangePos();
        }

        public void ExchangePos()
        {
            // Capture both positions before anything changes, so each tile can animate to the
            // other's starting spot.
            Vector3 oneNumPos = this.OneNum.transform.localPosition;
            Vector3 twoNumPos = this.TwoNum.transform.localPosition;

            // The temporary copy keeps TwoNum's cell while it is overwritten. For example, One at
            // (0,1) and Two at (3,2) become One at (3,2) and Two at (0,1).
            int tempX = this.TwoNum.InitX;
            int tempY = this.TwoNum.InitY;
            
            this.TwoNum.InitX = this.OneNum.InitX;
            this.TwoNum.InitY = this.OneNum.InitY;
            
            this.OneNum.InitX = tempX;
            this.OneNum.InitY = tempY;
            
            // Both tiles already hold their new coordinates here, so each is registered at its new
            // cell.
            Num2048Mgr._instance.SetNumPos(this.OneNum.InitX, this.OneNum.InitY, this.OneNum);
            Num2048Mgr._instance.SetNumPos(this.TwoNum.InitX, this.TwoNum.InitY, this.TwoNum);

            AudiosMgr.Instance().PlaySound(SoundName.exchange);
            
            // Only OneNum's tween carries the cleanup callback; TwoNum's tween below has none.
            this.OneNum.ExchangePos(twoNumPos, () =>
            {
                // Clearing both picks lets Num2048.OnButtonClick accept a fresh first tap. While
                // TwoNum is set, any further taps are ignored.
                this.OneNum = null;
                this.TwoNum = null;
                isUseing    = false;
                // The charge is spent only after the swap animation finishes, not when the second
                // tile is tapped.
                this.Times--;
                GameController.Instance.Num2048Controller.Item2048Mgr.SetIscanuse(true);
                UIInstance useItemView = UIMgr.TryGetInstance<UIUseItemView>();
                if (useItemView != null)
                {
                    UIMgr.OnCloseView(useItemView);
                }
                GameController.Instance.Num2048Controller.Item2048Mgr.UseItem();
                GameController.Instance.Num2048Controller.Item2048Mgr.SetCurItem(null);
                GameController.Instance.Num2048Controller.Item2048Mgr.CloseUseItem();
                GameController.Instance.SetMgr.ShortShake();
            });
            
            this.TwoNum.ExchangePos(oneNumPos);
        }
    }
}
