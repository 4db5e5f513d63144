using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace Num2048
{
    /// <summary>
    /// Runs the main 2048 board on UI2048MainView. The board itself (swipe detection, the merge
    /// pass, spawning, rotation and the fail check) is the tutorial board's, inherited from
    /// Num2048GuidMgr. This class adds what the real game needs: the saved board, the score and
    /// the target, the fail dialog, and an input gate.
    /// </summary>
    public class Num2048Mgr : Num2048GuidMgr
    {
        public new static Num2048Mgr _instance;

        /// <summary>
        /// Until this time the tiles of the last swipe are still sliding and merging, so neither a
        /// new swipe nor a rotation may start.
        /// </summary>
        private float _busyTime;
        /// <summary>
        /// True when the current press began while input was allowed. A press that began behind a
        /// dialog, or during a move, is never turned into a swipe.
        /// </summary>
        private bool _isTouchDown;
        private bool _isFailAni;

        /// <summary>
        /// _instance is set as soon as the view is instantiated, because the view reaches this
        /// object before the first frame.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Restores the saved board, or seeds two tiles when there is none. Input starts only once
        /// the tile prefab has loaded.
        /// </summary>
        void Start()
        {
            gameState = GameState.Loading;
            Item2048Mgr = GameController.Instance.Num2048Controller.Item2048Mgr;
            Canvas = GameController.Instance.UiMgrBind.View.gameObject;
            _isOpreate = true;
            ResourcesDatabase.Load("ui/prefabs/Game2048/Num.prefab", (obj) =>
            {
                NumPrefab = obj as GameObject;
                LoadNums();
                gameState = GameState.Playing;
                TryCreatNewNum();
                SaveNuminfo();
            });
        }

        /// <summary>
        /// Input is read only while the board is playing, operation is on, no rotation or move is
        /// running, no item is in use and no 2048 dialog is open.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _isTouchDown = IsCanOperate();
                mouseDownPosition = Input.mousePosition;
            }

            if (_isTouchDown && IsCanOperate())
            {
                CheckAndMoveNum();
            }
        }

        private bool IsCanOperate()
        {
            return gameState == GameState.Playing && _isOpreate && !isRate && Time.time >= _busyTime
                   && !Item2048Mgr.IsUsingItem() && UIMgr.GetUi2048ViewCount() <= 0;
        }

        /// <summary>
        /// Reads the board saved under NumArryIndexKey by SaveNuminfo. The spawn rule goes on from
        /// the highest tile on it.
        /// </summary>
        private void LoadNums()
        {
            if (!ObscuredPrefs.HasKey(NumArryIndexKey))
            {
                return;
            }

            int[][] nums = JsonMapper.ToObject<int[][]>(ObscuredPrefs.GetString(NumArryIndexKey));
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (nums[i][j] <= 0)
                    {
                        continue;
                    }

                    GameObject go = Instantiate(NumPrefab);
                    Num2048 num2048 = go.GetComponent<Num2048>();
                    num2048.InitX = i;
                    num2048.InitY = j;
                    go.transform.SetParent(NumsTranform);
                    num2048.NumIndex = nums[i][j];
                    NumIndexArray[i][j] = nums[i][j];
                    NumAssemblyArray[i][j] = num2048;
                    num2048.Init();
                    maxNum = maxNum < nums[i][j] ? nums[i][j] : maxNum;
                }
            }
        }

        /// <summary>
        /// The main board takes every direction.
        /// </summary>
        protected override bool IsCanMove(TouchDir touchDir)
        {
            return true;
        }

        /// <summary>
        /// Called as a swipe starts its pass. The merged tiles appear after moveTime / Speed, so
        /// the board counts as busy a little longer than that.
        /// </summary>
        protected override void OnCompleteStepGuid()
        {
            _busyTime = Time.time + 0.25f / GameController.Instance.Num2048Controller.Speed.GetDecrypted();
        }

        /// <summary>
        /// A merge scores the new tile's value, may raise the best score, and may reach the target.
        /// </summary>
        protected override void CreateNum(int x, int y, int Index)
        {
            base.CreateNum(x, y, Index);
            Num2048Controller num2048Controller = GameController.Instance.Num2048Controller;
            num2048Controller.AddCurSorce((int) Utility.GetObjectBallNum(Index));
            num2048Controller.SetHistoryScore();
            num2048Controller.UpdateMaxIndex(Index);
            SaveNuminfo();
        }

        /// <summary>
        /// After a spawn the board is saved. A spawn that fills the board is followed by the fail
        /// check once the merges of the swipe have settled.
        /// </summary>
        protected override void CreateNum(TouchDir touchDir)
        {
            base.CreateNum(touchDir);
            SaveNuminfo();
            if (EnmptyPosCount() == 0)
            {
                StartCoroutine(WaitCheckFail());
            }
        }

        private IEnumerator WaitCheckFail()
        {
            yield return new WaitForSeconds(0.3f);
            IsFail();
        }

        protected override void Complted()
        {
            base.Complted();
            SaveNuminfo();
        }

        /// <summary>
        /// Runs the fail check. When no move is left, the tiles shake and the fail view opens with
        /// the best and the current score.
        /// </summary>
        public override bool IsFail()
        {
            if (!base.IsFail())
            {
                return false;
            }

            if (!_isFailAni)
            {
                _isFailAni = true;
                StartCoroutine(FailAni());
            }

            return true;
        }

        private IEnumerator FailAni()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].OnFailAni();
                    }
                }
            }

            yield return new WaitForSeconds(0.8f);
            _isFailAni = false;
            // A restart or an item during the shake may have saved the board.
            if (gameState != GameState.End)
            {
                yield break;
            }

            Num2048Controller num2048Controller = GameController.Instance.Num2048Controller;
            UIFailView.Show(num2048Controller.HistoryScore().GetDecrypted().ToString(),
                num2048Controller.GetCurSorce().GetDecrypted().ToString(), UI2048MainView.Instance);
        }

        /// <summary>
        /// Reads the state of the last fail check without running it.
        /// </summary>
        public bool IsCheckFail()
        {
            return gameState == GameState.End;
        }

        /// <summary>
        /// Restart: empties the board, resets the score and the spawn rule, and seeds a new board.
        /// </summary>
        public new void ClearNum()
        {
            base.ClearNum();
            maxNum = 2;
            GameController.Instance.Num2048Controller.SetCurSorce(0);
            if (NumPrefab != null)
            {
                TryCreatNewNum();
            }
        }

        public new void RotateNum()
        {
            if (Time.time < _busyTime)
            {
                return;
            }

            base.RotateNum();
        }

        /// <summary>
        /// Clears a cell (the hammer). The tile there was already hidden by the hammer animation.
        /// </summary>
        public void SetNumPos(int x, int y)
        {
            if (NumAssemblyArray[x][y] != null)
            {
                Destroy(NumAssemblyArray[x][y].gameObject);
            }

            ClearIndexPos(x, y);
            gameState = GameState.Playing;
            SaveNuminfo();
        }

        /// <summary>
        /// Puts a tile in a cell (the swap). A swap can open a merge, so the board plays on and the
        /// next swipe checks it again.
        /// </summary>
        public new void SetNumPos(int x, int y, Num2048 num2048)
        {
            base.SetNumPos(x, y, num2048);
            gameState = GameState.Playing;
            SaveNuminfo();
        }
    }
}
