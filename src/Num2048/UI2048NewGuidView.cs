/*
 * First-run guide overlay for the 2048 mode: it animates a hint finger, hides it while the player
 * presses and brings it back two seconds after release. OnCompltedGuid fires the callback given to
 * Show, which the main view uses to mark the guide as seen.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
    public class UI2048NewGuidView : UIInstance
    {
        private int _next = 2;

        public static UI2048NewGuidView Instance;
        private UI2048NewGuidViewBind _bind;
        private System.Action _action;
        private bool _isputDown;
        private bool _isClsoeFingerL;
        /// <summary>
        /// Seconds accumulated by IsUnvieral since the last release; reset to 0 whenever it reaches
        /// the limit.
        /// </summary>
        private float _curTime;
        public static void Show(System.Action action)
        {
            UIMgr.Show<UI2048NewGuidView>((obj) =>
            {
                obj._action = action;
            });
        }

        public static void Close()
        {
            Close<UI2048NewGuidView>();
        }
        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            Instance = this;
            _bind = GetComponent<UI2048NewGuidViewBind>();

        }
        public override void OnClose()
        {
            base.OnClose();


        }
        protected override void OnShow()
        {
            base.OnShow();
            AudiosNum2048Mgr.Instance().PlayBGM(BgmName.background_grid);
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
            if (Input.GetMouseButtonDown(0))
            {
                // A press hides the finger and snaps it back to x 290, the start of the FingerAni
                // sweep.
                UIUtility.Setactive(_bind.Fingerimage.gameObject, false);
                _bind.Fingerimage.transform.localPosition = new Vector3(290, _bind.Fingerimage.transform.localPosition.y, 0);
                _isputDown = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                _isClsoeFingerL = true;
            }
            // Because of &&, IsUnvieral only accumulates time after a release; at 60 fps about 120
            // frames pass before the finger reappears.
            if (_isClsoeFingerL && IsUnvieral(2f))
            {
                UIUtility.Setactive(_bind.Fingerimage.gameObject, true);
                _isClsoeFingerL = false;
                _isputDown = false;
            }
        }
        bool IsUnvieral(float time)
        {

            _curTime += Time.deltaTime;
            if (_curTime >= time)
            {
                _curTime = 0;
                return true;
            }
            return false;
        }
        public void UpdateDes(string des)
        {
            _bind.Des.text = des;
        }
        public void FingerAni()
        {
            // Each cycle starts at x 290 and moves to x -290 over one second, then calls itself
            // from onComplete, so the sweep repeats with a new Sequence each time.
            _bind.Fingerimage.transform.localPosition = new Vector3(290, _bind.Fingerimage.transform.localPosition.y, 0);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_bind.Fingerimage.transform.DOLocalMoveX(-290, 1));
            sequence.onComplete = FingerAni;
        }
        private void OnNextBtn()
        {

        }
        public void OnCompltedGuid()
        {
            _action?.Invoke();
        }
    }
}
