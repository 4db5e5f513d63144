/*
 * Shows a combo count as a number sprite at a given position, floats it upward and then closes.
 * Show stores the count and position on the instance, OnShow calls Init to set the sprite and
 * place it, and ShowAni's tween completion calls OnClose.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Card
{
    public class UICardCombView : UIInstance
    {
        private UICardCombViewBind _bind;
        private int _combCount;
        private Vector2 _pos;

        /// <summary>
        /// Both arguments are kept on the instance because Init and ShowAni read the fields rather
        /// than taking parameters.
        /// </summary>
        public static void Show(int combCount, Vector2 pos)
        {
            UIMgr.Show<UICardCombView>(obj => {
                obj._combCount = combCount;
                obj._pos = pos;
            });

        }


        public static void Close()
        {
            Close<UICardCombView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UICardCombViewBind>();
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnShow()
        {
            Debug.Log("UICardCombView.OnShow call");
            base.OnShow();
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

        private void Init() {
            
            // The sprite name is the count prefixed with x, so a count of 3 loads the sprite named
            // x3 from the num image path.
            UIUtility.SetSprite(_bind.CombCountImage, EImagePath.num, string.Format("x{0}", _combCount));

            _bind.CombCountImage.transform.localPosition = _pos;
            ShowAni();
        }
       
        private void ShowAni()
        { 
            var  seq = DOTween.Sequence();
            // Raises the image 10 units above its placed y over one second, e.g. from 200 to 210,
            // before OnClose runs.
            seq.Append(_bind.CombCountImage.transform.DOLocalMoveY(_pos.y+10f, 1f));
            seq.onComplete = OnClose;

        }

    }

}
