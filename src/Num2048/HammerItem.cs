/*
 * Removes a tapped tile with a hammer effect. StartUserItem blocks other item starts and loads the
 * effect prefab. When the prefab arrives, the tile is hidden and the effect's first child is
 * rotated and moved onto it. On tween completion, EndUserItem spends a charge, notifies the
 * manager, refreshes the hammer count and closes the background and use-item view. After that, the
 * effect is hidden and destroyed, item use is re-enabled and the current item is cleared.
 */
using DG.Tweening;
using UnityEngine;

namespace Num2048
{
    public class HammerItem : Item
    {
        public override void AddItem(int count)
        {
            this.Times += count;
        }

        public override void UserItem()
        {
            this.Times--;
        }

        public override void StartUserItem(Num2048 num2048)
        {
            base.StartUserItem(num2048);
            GameController.Instance.Num2048Controller.Item2048Mgr.SetIscanuse(false);
            this.PlayHammerAni(num2048);
        }

        public override void EndUserItem(Num2048 num2048)
        {
            base.EndUserItem(num2048);
            GameController.Instance.SetMgr.ShortShake();
            // The charge is spent here, after the hammer animation lands, not when the tile is
            // tapped.
            this.Times--;
            GameController.Instance.Num2048Controller.Item2048Mgr.UseItem();
            // SetNumPos is given the tile's cell with no tile argument, unlike the exchange tool,
            // which passes the tile it places.
            Num2048Mgr._instance.SetNumPos(num2048.InitX, num2048.InitY);
            num2048 = null;
            UI2048MainView.Instance.UpdateHammerCount();
            UI2048MainView.Instance.CloseBg();
            UIInstance useItemView = UIMgr.TryGetInstance<UIUseItemView>();
            if (useItemView != null)
            {
                UIMgr.OnCloseView(useItemView);
            }
        }

        private void PlayHammerAni(Num2048 num2048)
        {
            // The load completes through a callback, so hiding the tile, the animation and
            // EndUserItem all wait for the prefab.
            ResourcesDatabase.Load("effect/hammerAni.prefab", obj =>
            {
                GameObject hamner = Object.Instantiate(obj) as GameObject;
                // The effect is parented under the tiles' parent at unit scale and placed at the
                // tile's world position, so it appears over the tile.
                hamner.transform.SetParent(UI2048MainView.Instance.getNumParent());
                hamner.transform.localScale = Vector3.one;
                hamner.transform.position   = num2048.transform.position;
                // The tile is hidden as soon as the effect spawns, before the hammer finishes
                // moving.
                UIUtility.Setactive(num2048.gameObject, false);
                AudiosMgr.Instance().PlaySound(SoundName.hammer);

                var sequence = DOTween.Sequence();
                // Join starts the move together with the rotation, so both run over the same 0.5
                // s.
                sequence.Append(hamner.transform.GetChild(0).DOLocalRotate(Vector3.zero,
                        0.5f))
                    .SetEase(Ease.InOutQuint);
                sequence.Join(hamner.transform.GetChild(0)
                        .DOMove(num2048.transform.position, 0.5f))
                    .SetEase(Ease.InOutQuint);
                sequence.onComplete = () =>
                {
                    // EndUserItem runs before item use is re-enabled, so no new item can start
                    // while the count and views are updating.
                    this.EndUserItem(num2048);
                    UIUtility.Setactive(hamner.gameObject, false);
                    GameController.Instance.Num2048Controller.Item2048Mgr.SetIscanuse(true);
                    GameController.Instance.Num2048Controller.Item2048Mgr.SetCurItem(null);
                    Object.Destroy(hamner);
                };
            });
        }
    }
}
