/*
 * Runs the hammer power-up. StartUserItem blocks other item use and plays a hammer animation over
 * the chosen ball. When that tween finishes, EndUserItem spends one use, passes the ball's grid
 * slot to TieLieMgr, refreshes the counter and closes the item UI. It then asks TieLieMgr to
 * re-drop numbers and triggers a short shake. After EndUserItem returns, the completion callback
 * removes the hammer, allows item use again and clears the current item.
 */
using DG.Tweening;
using UnityEngine;

namespace Tieline
{
    public class HammerItem : Item
    {

        /// <summary>
        /// Adds to the remaining uses with no upper limit.
        /// </summary>
        public override void AddItem(int count)
        {
            Times += count;
        }


        public override void UserItem()
        {
            Times--;
        }

        public override void StartUserItem(TielieNum tielieNum)
        {
            base.StartUserItem(tielieNum);
            // Stops other balls from starting an item while the swing plays; the completion
            // callback in PlayHammerAni turns this back on.
            GameController.Instance.TieLieController.ItemTielineMgr.SetIscanuse(false);
            PlayHammerAni(tielieNum);
        }
        public override void EndUserItem(TielieNum _tielieNum)
        {
            
            base.EndUserItem(_tielieNum);
            // A use is spent here, when the swing lands, not when it starts.
            Times--;
            GameController.Instance.TieLieController.ItemTielineMgr.UseItem();
            // Hands the struck ball's column and row to TieLieMgr before ReDropCreatNum refills
            // the board.
            TieLieMgr.Instance.SetNumPos(_tielieNum.InitX,_tielieNum.InitY);
            // This clears only the parameter; the caller's reference is untouched.
            _tielieNum = null;
            UITielineMainView.Instance.UpdateHammerCount();
            UITielineMainView.Instance.CloseUseItemBg();
            UIInstance m3UseItem = UIMgr.TryGetInstance<UIUseItemView>();
            if (m3UseItem != null)
            {
                UIMgr.OnCloseView(m3UseItem);
            }
            TieLieMgr.Instance.ReDropCreatNum();
            GameController.Instance.SetMgr.ShortShake();
        }

        private void PlayHammerAni(TielieNum tielieNum)
        {
            ResourcesDatabase.Load("effect/hammerAni.prefab",(obj)=> {
                
                GameObject hamner = Object.Instantiate(obj) as GameObject;
                hamner.transform.SetParent(UITielineMainView.Instance.getNumParent());
                hamner.transform.localScale = Vector3.one;
                hamner.transform.position = tielieNum.transform.position;
                // Hides the target ball so only the hammer shows during the swing.
                UIUtility.Setactive(tielieNum.gameObject,false);
                Sequence sequence = DOTween.Sequence();
                // Append and Join return the sequence itself, so each SetEase here sets the ease
                // of the whole sequence.
                sequence.Append(hamner.transform.GetChild(0).DOLocalRotate(new Vector3(0, 0, 0), 0.5f)).SetEase(Ease.InOutSine);
                sequence.Join(hamner.transform.GetChild(0).DOMove( tielieNum.transform.position, 0.5f)).SetEase(Ease.InOutSine);
                // EndUserItem runs first, then the hammer object is destroyed, and only then is
                // item use unlocked and the current item cleared.
                sequence.onComplete = () =>
                {
                    EndUserItem(tielieNum);
                    UIUtility.Setactive(hamner.gameObject,false);
                    GameObject.Destroy(hamner);
                    GameController.Instance.TieLieController.ItemTielineMgr.SetIscanuse(true);
                    GameController.Instance.TieLieController.ItemTielineMgr.SetCurItem(null);
                };
                
               
            });
            
        }
    }
}
