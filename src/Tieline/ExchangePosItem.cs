/*
 * Swaps two board tiles as a usable item. StartUserItem stores the first tile, marks the item in
 * use and blocks other items; EndUserItem stores the second tile and calls ExchangePos, so the two
 * calls must come in that order. ExchangePos swaps the tiles' grid coordinates, writes both cells
 * through TieLieMgr.SetNumPos, saves, and animates each tile to the other's old position. When the
 * first tile's move ends, the item spends one use, closes the item view and re-enables item use.
 */
using DG.Tweening;
using UnityEngine;

namespace Tieline
{
    public class ExchangePosItem : Item
    {

        public TielieNum OneNum;

        public TielieNum TwoNum;

        public override void AddItem(int count)
        {
            // Times is the remaining use count; the only decrement is in the ExchangePos
            // completion callback.
            Times += count;
        }

        public override void UserItem()
        {
            
        }


        public override void StartUserItem(TielieNum num2048)
        {
            base.StartUserItem(num2048);
            OneNum = num2048;
            isUseing = true;
            UIUseItemView.Instance.OnExchangeNext();
            GameController.Instance.TieLieController.ItemTielineMgr.SetIscanuse(false);
        }

        public override void EndUserItem(TielieNum num2048)
        {
            base.EndUserItem(num2048);
            TwoNum = num2048;
            ExchangePos();
            GameController.Instance.SetMgr.ShortShake();
        }

        public void ExchangePos()
        {
            // Both local positions are read before any grid change, so each tile moves to the
            // other's former on-screen spot.
            var oneposition = OneNum.transform.localPosition;
            var twoposition = TwoNum.transform.localPosition;
            //交换两者的坐标，刷新坐标
            var intitx = TwoNum.InitX;
            var intitY = TwoNum.InitY;
            TwoNum.InitX = OneNum.InitX;
            TwoNum.InitY = OneNum.InitY;
            OneNum.InitX = intitx;
            OneNum.InitY = intitY;
            TieLieMgr.Instance.SetNumPos(OneNum.InitX, OneNum.InitY, OneNum);
            TieLieMgr.Instance.SetNumPos(TwoNum.InitX, TwoNum.InitY, TwoNum);
            TieLieMgr.Instance.Save();

            // Only OneNum's move carries the clean-up callback; TwoNum's move has none.
            OneNum.ExChangePos(twoposition, delegate ()
            {
                OneNum = null;
                TwoNum = null;
                isUseing = false;
                Times--;
                UIInstance view = UIMgr.TryGetInstance<UIUseItemView>();
                if (view != null)
                {
                    UIMgr.OnCloseView(view, null);
                }
                GameController.Instance.TieLieController.ItemTielineMgr.SetIscanuse(true);
                GameController.Instance.TieLieController.ItemTielineMgr.UseItem();
                GameController.Instance.TieLieController.ItemTielineMgr.SetCurItem(null);
            });
            TwoNum.ExChangePos(oneposition);
        }
    }
    

}
