/*
 * Shows a tutorial popup. Show stores the guide id, the finger's start and end x, and a callback.
 * OnShow runs that callback, then reads the config row for the id. It fills up to two text lines,
 * hiding empty ones, fades them in, and has NewGuidMgr build the board. One second into the fade,
 * Init starts a repeating finger swipe if the row's IsFinger is 1. For id 1 only, OnUpdate hides
 * the finger while the player presses and shows it again 2 seconds after release. For any other id
 * it hides the finger on every frame.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Tieline
{
    public class UITielieNewGuidView :UIInstance
    {
        private UITielieNewGuidViewBind _bind;
        private int _id=0;
        private int _posStartX = 0;
        private int _posEndX = 0;
        private Action _action;
        private TableT<TielineGuidConfig> _tables;
        bool isInit;
        private float _curTime;
        private bool _isStop;
        private bool _isStartTimer;

        /// <summary>
        /// posStart and posEnd are the local x values the finger swipes between; both default to 0.
        /// </summary>
        public static void Show(Action action,int id ,int posStart = 0,int posEnd = 0)
        {
            UIMgr.Show<UITielieNewGuidView>((obj =>
            {
                obj._posStartX = posStart;
                obj._posEndX = posEnd;
                obj._id = id;
                obj._action = action;
                
            }));
        }

        public static void Close()
        {
            Close<UITielieNewGuidView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            _bind = GetComponent<UITielieNewGuidViewBind>();
            _tables = TableDatabase.Load<TielineGuidConfig>("TielineGuidConfig");
        }

        public override void OnClose()
        {
            base.OnClose();
            // Cleared so that OnUpdate ignores input until the next show runs Init.
            isInit = false;
        }

        protected override void OnShow()
        {
            base.OnShow();
            _isStop = false;
            _isStartTimer = false;
            // The callback runs before the text and board are set up for this id.
            _action?.Invoke();
            var item = _tables.GetSection(_id);
            if (string.IsNullOrEmpty(item.Des1))
            {
                UIUtility.Setactive(_bind.Des1.gameObject,false);
            }
            else
            {
                UIUtility.Setactive(_bind.Des1.gameObject,true);
                _bind.Des1.text = item.Des1;
            }
            
            if (string.IsNullOrEmpty(item.Des2))
            {
                // Des2 is hidden through its parent, so its container disappears with it.
                UIUtility.Setactive(_bind.Des2.transform.parent.gameObject,false);
            }
            else
            {
                UIUtility.Setactive(_bind.Des2.transform.parent.gameObject,true);
                _bind.Des2.text = item.Des2;
            }
            ShowAni();
            _bind.NewGuidMgr.SetNumArry(item);
            _bind.NewGuidMgr.CreatNum();
            AudiosTielineMgr.Instance().PlayBGM(BgmName.background_line);
        }

        protected override void Disable()
        {
            base.Disable();
        }

        protected override void Enable()
        {
            base.Enable();
        }

        private void ShowAni()
        {
            Sequence  sequence = DOTween.Sequence();
            sequence.Append(_bind.Des1.DOFade(1, 3));
            sequence.Join(_bind.Des2.DOFade(1,3));
            sequence.Join(_bind.FingerImage.DOFade(1,3));
            // Init fires 1 s into the 3-second fade, not at its end.
            sequence.InsertCallback(1, () =>
            {
                Init();
            });
            sequence.onComplete = null;
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Only guide id 1 uses the press-and-release finger behaviour.
            if (_id!=1)
            {
                UIUtility.Setactive(_bind.FingerImage.gameObject,false);
                return;
            }

            if (!isInit)
            {
                return;
            }
            // A press or hold marks the finger as stopped, and a release starts the timer.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                _isStop = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _isStartTimer = true;
            }

            // InverTiem is only reached when both flags are set, so time builds up only after a
            // release. About 2 s of frames later, the finger shows again and both flags reset.
            if (_isStartTimer && _isStop && InverTiem(2))
            {
                _isStop = false;
                _isStartTimer = false;
                UIUtility.Setactive(_bind.FingerImage.gameObject,true);
            }
        }

        void Init()
        {
            if (_tables.GetSection(_id).IsFinger == 1)
            {
                UIUtility.Setactive(_bind.FingerImage.gameObject, true);
                FingerAni();
            }
            else
            {
                UIUtility.Setactive(_bind.FingerImage.gameObject, false);
            }
            isInit = true;
        }

        bool InverTiem(float tiem)
        {
            // Time already past the threshold is dropped when the total resets to 0.
            _curTime += Time.deltaTime;
            if (_curTime >= tiem)
            {
                _curTime = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Moves the finger to the start x over 0.5 s, then to the end x over 0.5 s. Checks at 0.25
        /// s, 0.75 s and 1 s hide it if the player has pressed. onComplete starts a fresh cycle, so
        /// the swipe repeats.
        /// </summary>
        void FingerAni()
        {
            
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_bind.FingerImage.transform.DOLocalMoveX(_posStartX,0.5f));
            sequence.InsertCallback(0.25f, () =>
            {
                InserCall(sequence);
            });
            sequence.Insert(0.5f, _bind.FingerImage.transform.DOLocalMoveX(_posEndX,0.5f));
            sequence.InsertCallback(0.75f, () =>
            {
                InserCall(sequence);
            });
            sequence.InsertCallback(1, () =>
            {
                InserCall(sequence);
            });
            sequence.onComplete = () =>
            {
                FingerAni();
            };

        }
        void InserCall(Sequence sequence)
        {
            // This only hides the finger; OnUpdate is what shows it again.
            if (_isStop)
            {
                UIUtility.Setactive(_bind.FingerImage.gameObject,false);
            }
        }

    }
}
