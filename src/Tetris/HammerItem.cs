/*
 * Hammer item that acts through a start, animation and end sequence rather than through UserItem.
 * StartUserItem blocks other items, spends one use and refreshes the counter. PlayHammerAni then
 * loads the effect prefab, hides the struck card and tweens the hammer onto it for 0.5 seconds.
 * Only when the tween completes are items unblocked, the current item cleared and TetrisMgr told
 * to finish the hit.
 */
using DG.Tweening;
using Tetris;
using UnityEngine;


namespace Tetris
{
    public class HammerItem : Item
    {
        public override void AddItem(int count)
        {
            Times += count;
        }

        public override void UserItem()
        {
        }

        public override void StartUserItem(TetrisCub Card)
        {
            base.StartUserItem(Card);
            // Items stay blocked until the animation's onComplete turns this back on, so another
            // item cannot start while the hammer is moving.
            GameController.Instance.TetrisController.ItemTetrisMgr.SetIscanuse(false);
            Times--;
            UITetrisView.Instance.UpdateHammerItemCount();
            PlayHammerAni(Card);
        }

        public override void EndUserItem(TetrisCub Card)
        {
            base.EndUserItem(Card);
        }

        private void PlayHammerAni(TetrisCub num2048)
        {
            ResourcesDatabase.Load("effect/hammerAni.prefab", (obj) =>
            {
                // The prefab is loaded asynchronously, so all placement and the tween run inside
                // this callback. Child 0 is the part that rotates and moves.
                GameObject hamner = Object.Instantiate(obj) as GameObject;
                hamner.transform.SetParent(UITetrisView.Instance.transform);
                hamner.transform.localScale = Vector3.one;
                hamner.transform.position = num2048.transform.position;
                UIUtility.Setactive(num2048.gameObject,false);
                AudiosMgr.Instance().PlaySound(global::SoundName.hammer);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(hamner.transform.GetChild(0).DOLocalRotate(new Vector3(0f, 0, 0), 0.5f)).SetEase(Ease.InOutQuint);
                sequence.Join(hamner.transform.GetChild(0).DOMove(num2048.transform.position, 0.5f)).SetEase(Ease.InOutQuint);
                sequence.onComplete += () =>
                {
                    EndUserItem(num2048);
                    UIUtility.Setactive(hamner.gameObject, false);     
                    GameController.Instance.TetrisController.ItemTetrisMgr.SetIscanuse(true);
                    GameController.Instance.TetrisController.ItemTetrisMgr.SetCurItem(null);
                    TetrisMgr.Instance.EndUseHammerItem(num2048);
                    UIMgr.TryGetInstance<UIUseItemView>()?.OnClose();
                    UITetrisView.Instance.CloseItemMask();
                    Object.Destroy(hamner);
                };
            });
        }
    }
}
