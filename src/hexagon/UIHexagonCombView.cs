/*
 * Pops up a combo image for a given combo count, animates it and then closes itself. Show passes
 * the count through UIMgr's setup callback; OnShow moves the view to the first sibling, loads the
 * text_comapand_{count} sprite and plays a DOTween sequence. OnClose resets the image scale to
 * zero, so the next show grows the image from nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace hexagon
{
    public class UIHexagonCombView : UIInstance
    {
        private UIHexagonCombViewBind _bind;
        private int _combCount;
        public static void Show(int combCount)
        {
            
            UIMgr.Show<UIHexagonCombView>((obj)=> {
                obj._combCount = combCount;
            });
        }

        public static void Close()
        {
            Close<UIHexagonCombView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UIHexagonCombViewBind>();
        }

        public override void OnClose()
        {
            base.OnClose();
            _bind.CombCountImage.transform.localScale = Vector3.zero ;
        }

        protected override void OnShow()
        {
            Debug.Log("UIHexagonCombView.OnShow call");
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

        private void Init()
        {
            // Being first among its siblings, the view is drawn behind the later siblings under
            // the same parent.
            transform.SetAsFirstSibling();
            UIUtility.SetSprite(_bind.CombCountImage, EImagePath.num, string.Format("text_comapand_{0}",_combCount));
            // Resizes the image to the native size of its new sprite.
            _bind.CombCountImage.SetNativeSize();
            ShowAni();
        }

        private void ShowAni()
        {
            var seq = DOTween.Sequence();
            // Scales to 1.2 from 0 to 0.2 s, down to 0.8 by 0.4 s and back to 1 by 0.6 s; the
            // close at 1 s leaves it at full size for 0.4 s.
            seq.Append(_bind.CombCountImage.transform.DOScale(Vector3.one * 1.2f, 0.2f));
            seq.Insert(0.2f, _bind.CombCountImage.transform.DOScale(Vector3.one * 0.8f, 0.2f));
            seq.Insert(0.4f, _bind.CombCountImage.transform.DOScale(Vector3.one * 1f, 0.2f));
            seq.InsertCallback(1f, () =>
            {
                OnClose();
            });
        }
    }
}
