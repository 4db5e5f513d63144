/*
 * Shows a step-based guide overlay for the Zuma game. Show stores the step, and OnShow posts
 * StatesGame.id with 1 to NetMgr, then builds that step from the ZumaGuidConfig row. Type 1 rows
 * loop a finger moving toward the sixth child of ZumaMgr.Instance.tra, and Type 2 rows loop a
 * pulsing second finger there. Every tween is stored in the one sequence field, so each new
 * animation replaces the reference to the last. OverGid marks the guide done.
 */
using DG.Tweening;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Zuma
{
    public class UIZumaGuidView : UIInstance
    {
        public static UIZumaGuidView Instance;
        private UIZumaGuidViewBind _bind;
        private int _step;
        private TableT<ZumaGuidConfig> _zumaTables;
        private Sequence sequence;

        private bool is2ok;
        private bool ismoveing;

        //显示该组件
        public static void Show(int step)
        {
            UIMgr.Show<UIZumaGuidView>((obj) => { obj._step = step; });
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();

            // Instance always refers to the most recently loaded view.
            Instance = this;
            _bind = gameObject.GetComponent<UIZumaGuidViewBind>();
            _zumaTables = TableDatabase.Load<ZumaGuidConfig>("ZumaGuidConfig");
        }

        public override void OnClose()
        {
            base.OnClose();
            sequence?.Kill();
        }

        protected override void OnShow()
        {
            base.OnShow();
            j<int, int> trackData = new j<int, int>(StatesGame.id, 1);
            SingBase<NetMgr>.Instance.GameToPost(trackData, JieKouEnum.埋点数据接口, null, null);
            Init();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // A press hides the finger and sets ismoveing, which lets StartShowFinger bring it
            // back once.
            if (Input.GetMouseButtonDown(0))
            {
                UIUtility.Setactive(_bind.Finger.gameObject, false);
                ismoveing = true;
                if (_step == 2)
                {
                    is2ok = true;
                    _bind.zhedang.gameObject.SetActive(true);
                    _bind.Finger2.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// After two seconds the finger reappears only if a press set ismoveing; clearing the flag
        /// allows one reshow per press.
        /// </summary>
        public IEnumerator StartShowFinger()
        {
            yield return new WaitForSeconds(2);
            if (ismoveing)
            {
                ismoveing = false;
                UIUtility.Setactive(_bind.Finger.gameObject, true);
            }
        }

        private void Init()
        {
            ShowAni();
            _bind.Des.text = _zumaTables.GetSection(_step).Des;
            // Rows whose Type is neither 1 nor 2 get only the fade and text.
            if (_zumaTables.GetSection(_step).Type == 1)
            {
                UIUtility.Setactive( _bind.Finger.gameObject, true);
                FingerAni();
            }
            else if (_zumaTables.GetSection(_step).Type == 2)
            {
                _bind.Finger.color = Color.clear;
                UIUtility.Setactive(_bind.Finger.gameObject, false);
                _bind.Finger2.gameObject.SetActive(true);
                FingerClickAni();
            }
        }

        private void FingerAni()
        {
            sequence = DOTween.Sequence();
            sequence.Append(_bind.Finger.transform.DOMove(ZumaMgr.Instance.tra.GetChild(5).position, 1f));
            // Halfway through each pass, a step other than 1 kills the loop, and a plain Kill
            // skips onComplete, so no new pass starts.
            sequence.InsertCallback(0.5f, () =>
            {
                if (_step != 1)
                {
                    sequence.Kill();
                }
            });
            // Each pass snaps back to _mallPos and builds a fresh sequence, repeating until
            // killed.
            sequence.onComplete = () =>
            {
                _bind.Finger.transform.position = ZumaMgr.Instance._mallPos;
                FingerAni();
            };
        }

        private void FingerClickAni()
        {
            _bind.Finger2.position = ZumaMgr.Instance.tra.GetChild(5).position;
            sequence = DOTween.Sequence();
            sequence.Append(_bind.Finger2.DOScale(Vector3.one * 0.8f, 0.3f));
            // The shrink to 0.8 and the return to 1 run back to back, giving a 0.6 second pulse
            // that restarts on completion.
            sequence.Insert(0.3f, _bind.Finger2.DOScale(Vector3.one , 0.3f));
            sequence.onComplete = () =>
            {
                FingerClickAni();
            };
        }


        #region 动画

        public void CloseAni()
        {
            // The finger loop is killed before the stored sequence is replaced by this fade.
            sequence?.Kill();
            sequence = DOTween.Sequence();
            sequence.Append(_bind.Des.DOFade(0, 0.5f));
            // Join runs both fades together, 0.5 seconds in all; Finger2 is not faded.
            sequence.Join(_bind.Finger.DOFade(0,0.5f));
            // The view closes when the fade has played.
            sequence.onComplete = OnClose;
        }

        public void OverGid()
        {
            Debug.LogError(555555555);
            GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid = true;
            // Completion is saved under ZumaGuidKey as well as in the in-memory flag, and the view
            // closes at once without the fade.
            ObscuredPrefs.SetBool("ZumaGuidKey", true);
            ZumaMgr.Instance.EndGuid();
            OnClose();
        }
        
        public void ShowAni()
        {
            sequence = DOTween.Sequence();
            // Des and Finger fade in together over 0.5 seconds.
            sequence.Append(_bind.Des.DOFade(1, 0.5f));
            sequence.Join(_bind.Finger.DOFade(1, 0.5f));
        }

        #endregion
    }
}
