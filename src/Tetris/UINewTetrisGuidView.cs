/*
 * Shows one tutorial step as an overlay. Show stores the step, and on each show Init fills the
 * description from that step's NewGuidTetrisConfig row, starts the looping finger pulse, runs
 * TetrisMgr's guide animation and fades the text and finger in. While the overlay is open, a press
 * hides the finger, and a release starts a two-second idle timer after which the finger appears
 * again. HideAni fades both out and then closes the view.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace Tetris
{
    public class UINewTetrisGuidView : UIInstance
    {
        private UINewTetrisGuidViewBind _bind;
        private TableT<NewGuidTetrisConfig> _tableTs;
        public static UINewTetrisGuidView Instance;

        int _step;
        public static void Show(int step)
        {
            // The step is set through the show callback and is later read by Init to pick the
            // description row.
            UIMgr.Show<UINewTetrisGuidView>(obj => { obj._step = step; });

        }

        public static void Close()
        {
            Close<UINewTetrisGuidView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            Instance = this;
            _bind = GetComponent<UINewTetrisGuidViewBind>();
            _tableTs=TableDatabase.Load<NewGuidTetrisConfig>(nameof(NewGuidTetrisConfig));
        }

        public override void OnClose()
        {
            base.OnClose();
            // Ends the looping finger pulse; Init starts it again on the next show.
            _fingerSeq.Kill(false);
        }

        float _curTime;
        bool isStartTime;
        private bool isStopFinger;

        protected override void OnShow()
        {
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
            if (Input.GetMouseButtonDown(0))
            {
                // A press restarts the idle count from zero and hides the hint, and holding the
                // button keeps the timer stopped until release.
                isStartTime = false;
                _curTime = 0;
                UIUtility.Setactive(_bind.Finger.gameObject, false);
            }

            if (Input.GetMouseButtonUp(0))
                isStartTime = true;

            if (isStartTime && IsinvertIme(2))
            {
                isStartTime = false;
                UIUtility.Setactive(_bind.Finger.gameObject, true);
            }

        }

        /// <summary>
        /// Adds this frame's deltaTime to _curTime and reports whether the total has reached time.
        /// It never resets _curTime itself; the next mouse press does. For example, at 60 fps about
        /// 120 frames after release the total passes 2 and the finger returns.
        /// </summary>
        bool IsinvertIme(float time)
        {
            _curTime += Time.deltaTime;
            if (_curTime >= time)
            {
                return true;
            }

            return false;
        }
        void Init()
        {
            _bind.Des.text = _tableTs.GetSection(_step).Des;
            FingerAni();
            StartCoroutine(TetrisMgr.Instance.ShowGuidAni());
            StartCoroutine(ShowAni());
        }

        private Sequence _fingerSeq;
        void FingerAni()
        {
            var seq = DOTween.Sequence();
            seq.Append(_bind.Finger.transform.DOScale(Vector3.one * 1.2f, 0.5f));
            // The shrink is inserted at 0.3 s while the grow still runs until 0.5 s, so the two
            // tweens overlap and one pulse lasts 0.8 s in all.
            seq.Insert(0.3f, _bind.Finger.transform.DOScale(Vector3.one, 0.5f));
            // Restarting from onComplete loops the pulse until OnClose kills it, building a new
            // sequence each cycle.
            seq.onComplete = FingerAni;
            _fingerSeq = seq;
        }
        public IEnumerator ShowAni()
        {
            yield return new WaitForSeconds(0.1f);
            _bind.Des.DOFade(1, 0.5f);
            _bind.Finger.DOFade(1, 0.5f);
        }
        public IEnumerator HideAni()
        {
            yield return new WaitForSeconds(0.1f);
            var seq = DOTween.Sequence();
            seq.Append(_bind.Des.DOFade(0, 0.5f));
            seq.Join(_bind.Finger.DOFade(0, 0.5f));
            // The close runs only after both fades finish, so the overlay stays on screen while it
            // fades out.
            seq.onComplete+=OnClose;
        }

    }
}
