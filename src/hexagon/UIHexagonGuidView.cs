/*
 * Shows one step of the hexagon guide: a description from the guide config and a finger that loops
 * between two points. Show passes the step; OnShow reads its text and fades the text and finger
 * in, and SetFingerMovePath starts the finger loop. In OnUpdate a press hides the finger, and two
 * seconds after release it reappears. HideAni fades both out and then closes the view, which kills
 * the loop and makes both transparent again.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace hexagon
{
    public class UIHexagonGuidView : UIInstance
    {
        private UIHexagonGuidViewBind _bind;

        /// <summary>
        /// Set in OnLoadFinish, so other classes can reach the open view to call SetFingerMovePath
        /// or HideAni.
        /// </summary>
        public static UIHexagonGuidView Instance;

        private bool isStartTime;

        private int _step;

        public static void Show(int step)
        {
            UIMgr.Show<UIHexagonGuidView> ((obj) =>
            {
                obj._step = step;
            });
        }
        
        public static void Close()
        {
            Close<UIHexagonGuidView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UIHexagonGuidViewBind>();
            Instance = this;
        }

        public override void OnClose()
        {
            base.OnClose();
            // Kill(false) stops the finger loop without completing it, so onComplete does not
            // restart FingerAni; Sequence is assigned only in FingerAni, so SetFingerMovePath must
            // have run first.
            Sequence.Kill(false);
            _bind.Finger.color = new Color(1,1,1,0);
            _bind.Des.color = new Color(1,1,1,0);
        }

        protected override void OnShow()
        {
            Debug.Log("UIHexagonGuidView.OnShow call");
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
            // A press stops the idle count and resets it to 0; the release below starts counting
            // again.
            if (Input.GetMouseButtonDown(0))
            {
                isStartTime = false;
                _curTime = 0;
                UIUtility.Setactive(_bind.Finger.gameObject, false);
            }

            if (Input.GetMouseButtonUp(0))
            {
                isStartTime = true;
            }

            if (isStartTime)
            {
                // IsinvertIme adds each frame's deltaTime, so at 60 fps the finger returns about
                // 120 frames after release; the flag is cleared so it is shown only once per
                // release.
                if (IsinvertIme(2))
                {
                    isStartTime = false;
                    UIUtility.Setactive(_bind.Finger.gameObject, true);
                }
            }
        }

        private bool  IsinvertIme(float time)
        {
            _curTime += Time.deltaTime;
            if (_curTime >= time)
            {
                return true;
            }

            return false;
        }

        private void Init()
        {
            _bind.Des.text = GameController.Instance.HexagonController.HexagonGuidMgr.GetGuideConfig(_step).Des;
            StartCoroutine(ShowAni());
        }


        private Vector3 _startPos;
        private Vector3 _endPos;
        public void SetFingerMovePath(Vector3 startPos, Vector3 endPos)
        {
            _startPos = startPos;
            _endPos = endPos;
            FingerAni();
        }

        private Sequence Sequence;
        public void FingerAni()
        {
            _bind.Finger.transform.position = _startPos;
            Sequence = DOTween.Sequence();
            Sequence.Append(_bind.Finger.transform.DOMove(_endPos, 2f));
            // Each completion calls FingerAni again, which snaps the finger back to _startPos and
            // builds a new two-second sequence, so the loop runs until Kill.
            Sequence.onComplete = FingerAni;
        }
        
        public IEnumerator ShowAni()
        {
            // The short wait starts the fades after a frame has passed instead of in the same
            // frame as OnShow.
            yield return new WaitForSeconds(0.01f);

            _bind.Des.DOFade(1f, 0.5f);
            _bind.Finger.DOFade(1f, 0.5f);
        }
        
        public IEnumerator HideAni()
        {
            yield return new WaitForSeconds(0.01f);
            var seq = DOTween.Sequence();
            seq.Append(_bind.Des.DOFade(0, 0.5f));
            seq.Join(_bind.Finger.DOFade(0, 0.5f));
            // OnClose runs only after both 0.5 s fades have finished.
            seq.onComplete = OnClose;
        }

        private float _curTime;
    }
}
