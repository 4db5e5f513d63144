/*
 * Runs a tutorial version of a 4×4 merge-tile board. It loads numbered steps from the
 * Num2048GuidConfig table, fills the grid from each step's Nums text, and lets only the swipe
 * directions named in the step's Dir through. GetTouchDir turns a mouse press and release into a
 * direction, and ToMove slides and merges every line in that direction; merged tiles and new
 * random tiles are made a little later by coroutines. Two parallel grids are the state every
 * method reads and writes: NumIndexArray holds values and NumAssemblyArray holds tile objects, and
 * each tile's InitX/InitY must match its slot because moves are computed from them. A permitted
 * swipe marks the step done, and one second later the next step loads, until the step counter
 * reaches 3 and the main view is shown instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Num2048
{
    /// <summary>
    /// Drives the guided tutorial board. Both grids are indexed [x][y]: the first index is the
    /// column, the second is the row, and row 0 is the top. A cell value of 0 means empty. Any
    /// other value is a tile's NumIndex, where merging two equal tiles gives NumIndex + 1.
    /// The main board, Num2048Mgr, derives from this class: it shares the swipe detection, the
    /// merge pass, spawning, rotation and the fail check through the protected members, and
    /// replaces the tutorial's step rules through the virtual hooks.
    /// </summary>
    public class Num2048GuidMgr : MonoBehaviour
    {
        /// <summary>
        /// Tile prefab, assigned in the UpdateCreatNums load callback; both CreateNum overloads
        /// instantiate it, so that callback has to have run before either is called.
        /// </summary>
        protected GameObject NumPrefab;
        /// <summary>
        /// Cell values, kept in step with NumAssemblyArray: SetNumPos, ClearIndexPos, both
        /// CreateNum overloads and every move pass write both grids. The fail check, the empty-cell
        /// count and the spawn choice read only this grid.
        /// </summary>
        protected int[][] NumIndexArray = new int[][]
        {
            new int[4],
            new int[4],
            new int[4],
            new int[4]
        };

        /// <summary>
        /// Tile object for each cell, or null. A tile's InitX/InitY must equal its slot here, since
        /// the move passes compute each target from InitX/InitY rather than from the loop indices.
        /// </summary>
        protected Num2048[][] NumAssemblyArray = new Num2048[][]
        {
            new Num2048[4],
            new Num2048[4],
            new Num2048[4],
            new Num2048[4]
        };

        /// <summary>
        /// Storage key shared by SaveNuminfo, which writes the grid, and ClearNum, which deletes
        /// it.
        /// </summary>
        protected string NumArryIndexKey = "NumArryIndexKey";
        /// <summary>
        /// Highest NumIndex produced by a merge so far; once it reaches 16, CreateNum(TouchDir)
        /// begins spawning value 2 tiles.
        /// </summary>
        public int maxNum = 2;
        /// <summary>
        /// IsFail and the full-board branch of CreateNum(TouchDir) switch this between Playing and
        /// End; Update reads input only while it is Playing.
        /// </summary>
        public GameState gameState = GameState.Loading;

        /// <summary>
        /// Screen position of the last press that began over a non-Bg UI object; GetTouchDir
        /// measures the swipe from it.
        /// </summary>
        public Vector3 mouseDownPosition;
        /// <summary>
        /// Set in Start, so it refers to the most recently started instance.
        /// </summary>
        public static Num2048GuidMgr _instance;
        public Item2048Mgr Item2048Mgr;

        public enum GameState
        {
            Loading,
            Playing,
            End,
        }

        public enum TouchDir
        {
            Top,
            Bottom,
            Right,
            Left,
            None
        }

        /// <summary>
        /// Current tutorial step, starting at 1. StartGuid and IsCanMove use it as the config
        /// section key. NextGuid ends the tutorial when it reaches 3, so steps 1 and 2 are the ones
        /// played.
        /// </summary>
        private int _stepId = 1;
        public TableT<Num2048GuidConfig> _num2048GuidConfigs;
        /// <summary>
        /// Input gate: Update calls CheckAndMoveNum only while this is true, and StopOperate and
        /// RecoverOpreate toggle it.
        /// </summary>
        protected bool _isOpreate = false;
        /// <summary>
        /// Root object of the UI view; GetOverUI uses its GraphicRaycaster to find what is under
        /// the pointer.
        /// </summary>
        protected GameObject Canvas;

        void Start()
        {
            _instance = this;
            gameState = GameState.Loading;
            GetHistoryScore();
            Item2048Mgr = GameController.Instance.Num2048Controller.Item2048Mgr;
            Canvas = GameController.Instance.UiMgrBind.View.gameObject;
            // The table must be loaded before StartGuid runs, because StartGuid reads the step's
            // section from it.
            _num2048GuidConfigs = TableDatabase.Load<Num2048GuidConfig>("Num2048GuidConfig");
            // Playing and _isOpreate are set before the first step is built, so input is read from
            // the next frame on.
            gameState = GameState.Playing;
            _isOpreate = true;
            StartGuid(_stepId);
        }

        /// <summary>
        /// Builds one tutorial step: it shows the step's description, writes its Nums layout into
        /// NumIndexArray, re-opens input and spawns tile objects for the layout. Tile creation
        /// waits on an asynchronous prefab load, so the grid values are in place before the tiles
        /// appear.
        /// </summary>
        private void StartGuid(int stepId)
        {
            Num2048GuidConfig num2048GuidConfig = _num2048GuidConfigs.GetSection(stepId);
            UI2048NewGuidView.Instance.UpdateDes(num2048GuidConfig.Des);
            GetNums(num2048GuidConfig.Nums);
            // Cleared here so that IsCanMove accepts a swipe again; OnCompleteStepGuid sets it
            // after the permitted swipe.
            _isComplted = false;
            UpdateCreatNums();
        }

        /// <summary>
        /// Advances after a finished step. _stepId starts at 1, so step 1 leads to StartGuid(2).
        /// After step 2 the increment gives 3, which ends the tutorial instead of loading another
        /// step.
        /// </summary>
        private void NextGuid()
        {
            _stepId++;
            if (_stepId >= 3)
            {
                OnCompletedGuid();
                return;
            }

            // The old step's tiles are destroyed and both grids are replaced first, because
            // GetNums writes only the cells its text lists and relies on every other cell being 0.
            ClearNum();
            StartGuid(_stepId);
        }

        private void OnCompletedGuid()
        {
            // Passes a callback that closes the guide view and deactivates this board's GameObject
            // once the main view is shown.
            UI2048MainView.Show(() =>
            {
                UI2048NewGuidView.Instance.OnCompltedGuid();
                UI2048NewGuidView.Instance.OnClose();
                UIUtility.Setactive(gameObject, false);
            });
        }

        /// <summary>
        /// The one-second wait lets the permitted move and its merges play out on screen before the
        /// board is cleared for the next step.
        /// </summary>
        private IEnumerator IENextGuid()
        {
            yield return new WaitForSeconds(1);
            NextGuid();
        }

        /// <summary>
        /// Splits the layout text on '[' and ']'. Every piece that is neither empty nor a lone
        /// double quote is one row, top row first, and its comma-separated integers fill the
        /// columns left to right. For "[1,1,0,0][0,0,0,2]" the pieces are "", "1,1,0,0", "",
        /// "0,0,0,2" and "", so cells (0,0) and (1,0) get 1 and cell (3,1) gets 2. A piece with
        /// more than four values, or more than four pieces, runs past the 4×4 grid, and a
        /// non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        private void GetNums(string nums)
        {
            string[] hangs = nums.Split(new[] {'[', ']'});
            int row = 0;
            int lie = 0;
            for (int i = 0; i < hangs.Length; i++)
            {
                if (!string.IsNullOrEmpty(hangs[i]) && hangs[i] != $"{'"'}")
                {
                    string[] nums_rows = hangs[i].Split(new[] {','});
                    lie = 0;
                    for (int j = 0; j < nums_rows.Length; j++)
                    {
                        // The first index is the column (lie) and the second is the row, matching
                        // the grid's [x][y] layout.
                        NumIndexArray[lie][row] = Convert.ToInt32(nums_rows[j]);
                        lie++;
                    }

                    row++;
                }
            }
        }

        /// <summary>
        /// Maps a step's Dir text to the swipe directions that IsCanMove lets through. Any text
        /// other than "Left" or "LeftRight" yields only None. GetTouchDir's None reaches no case in
        /// ToMove, so a step like that accepts no move.
        /// </summary>
        private TouchDir[] GetDir(string dir)
        {
            switch (dir)
            {
                case "Left":
                {
                    return new[] {TouchDir.Left};
                }
                case "LeftRight":
                {
                    return new[] {TouchDir.Left, TouchDir.Right};
                }
                case "None":
                {
                    return new[] {TouchDir.None};
                }
            }

            return  new[] {TouchDir.None};
        }

        private bool _isComplted = false;

        /// <summary>
        /// ToMove calls this as soon as a permitted direction passes IsCanMove, before the slide is
        /// computed, so a step counts as done even if no tile moves. It blocks further moves and
        /// schedules the next step.
        /// </summary>
        protected virtual void OnCompleteStepGuid()
        {
            _isComplted = true;
            StartCoroutine(IENextGuid());
        }

        /// <summary>
        /// Returns false once the current step is complete. Otherwise it returns true only if the
        /// swipe is among the directions GetDir reads from this step's Dir. The section is looked
        /// up on every call, so a change to _stepId takes effect at once.
        /// </summary>
        protected virtual bool IsCanMove(TouchDir touchDir)
        {
            if (_isComplted)
            {
                return false;
            }

            Num2048GuidConfig num2048GuidConfig = _num2048GuidConfigs.GetSection(_stepId);
            TouchDir[] touchDirs = GetDir(num2048GuidConfig.Dir);
            foreach (var touchDir1 in touchDirs)
            {
                if (touchDir1 == touchDir)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the tile prefab and, in the callback, makes one tile for every nonzero cell, with
        /// InitX/InitY set to its column and row as the move passes require. Step 1 also plays the
        /// finger hint. The fail check is started last, after every tile exists.
        /// </summary>
        private void UpdateCreatNums()
        {
            ResourcesDatabase.Load("ui/prefabs/Game2048/Num.prefab", (obj) =>
            {
                NumPrefab = obj as GameObject;
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (NumIndexArray[i][j] > 0)
                        {
                            GameObject go = Instantiate(NumPrefab);
                            Num2048 num2048 = go.GetComponent<Num2048>();
                            num2048.InitX = i;
                            num2048.InitY = j;
                            go.transform.SetParent(NumsTranform);
                            num2048.NumIndex = NumIndexArray[i][j];
                            NumAssemblyArray[i][j] = num2048;
                            num2048.Init();
                        }
                    }
                }

                if (_stepId == 1)
                {
                    UI2048NewGuidView.Instance.FingerAni();
                }

                StartCoroutine(Checkfail());
            });
        }

        /// <summary>
        /// Waits one second, then asks IsFail whether the board is full with no matching
        /// neighbours. If so, it shows the fail view and plays the lose sound. IsFail also sets
        /// gameState as a side effect.
        /// </summary>
        public IEnumerator Checkfail()
        {
            yield return new WaitForSeconds(1f);
            //如果不能移动、合并，游戏结束
            if (IsFail())
            {
                UIFailView.Show("123456", "123456", UI2048MainView.Instance);
                AudiosMgr.Instance().PlaySound(SoundName.lose);
            }
        }

        /// <summary>
        /// Freezes board input without touching gameState, so play resumes from the same board when
        /// RecoverOpreate is called.
        /// </summary>
        public void StopOperate()
        {
            _isOpreate = false;
        }

        public void RecoverOpreate()
        {
            _isOpreate = true;
        }

        /// <summary>
        /// Parent of every tile object. RotateNum turns this transform and RationNumCompleted
        /// resets it.
        /// </summary>
        public Transform NumsTranform;
        /// <summary>
        /// Set while a rotation tween runs; RotateNum ignores further calls until
        /// RationNumCompleted clears it.
        /// </summary>
        protected bool isRate = false;
        /// <summary>
        /// UI objects under the pointer at press and at release, found by GetOverUI; GetTouchDir
        /// checks their Bg tags.
        /// </summary>
        private GameObject startItem, endItem;
        /// <summary>
        /// Elapsed-time accumulator for InverTiem.
        /// </summary>
        private float _curtiem;

        /// <summary>
        /// Input is read only in the Playing state while operation is on (StopOperate turns it
        /// off). The Space key logs the grid in any state.
        /// </summary>
        void Update()
        {
            switch (gameState)
            {
                case GameState.Playing:
                    if (_isOpreate)
                    {
                        CheckAndMoveNum();
                    }
                    break;
                case GameState.End:
                    // Logged every frame for as long as the state stays End.
                    Debug.Log("游戏失败");
                    break;
                case GameState.Loading:
                    break;
            }

            // Checked outside the switch so the grid dump works in any state.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                OutputNumIndexArray();
            }
        }

        /// <summary>
        /// Counts occupied cells; TryCreatNewNum treats a result of 0 as an empty board.
        /// </summary>
        public int NumCount()
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumIndexArray[j][i] >= 1)
                    {
                        count += 1;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// 清理数字
        /// </summary>
        public void ClearNum()
        {
            // Deletes the saved grid, destroys every tile object, replaces both grids with fresh
            // empty arrays and sets Playing. Because the grids are new arrays, any other reference
            // held to the old ones keeps the old data.
            ObscuredPrefs.DeleteKey(NumArryIndexKey);

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        Destroy(NumAssemblyArray[i][j].gameObject);
                    }
                }
            }

            NumIndexArray = new int[][]
            {
                new int[4],
                new int[4],
                new int[4],
                new int[4]
            };

            NumAssemblyArray = new Num2048[][]
            {
                new Num2048[4],
                new Num2048[4],
                new Num2048[4],
                new Num2048[4]
            };
            gameState = GameState.Playing;
        }

        //尝试创建新的数字
        public bool TryCreatNewNum()
        {
            // Spawns two random tiles only when the board is empty and reports whether it did; a
            // board with any tile on it is left unchanged.
            if (NumCount() <= 0)
            {
                CreateNum(TouchDir.None);
                CreateNum(TouchDir.None);

                return true;
            }

            return false;
        }

        //创建从对象池 从此处创建
        //0   4   8   12
        //1   5   9   13
        //2   6   10  14
        //3   7   11  15
        public void InitLoadnum()
        {
             // Loads a tile prefab and, in the callback, fills the num pool with 50 instances of
             // it.
             ResourcesDatabase.Load("ui/prefabs/Num.prefab", (obj) =>
             {
                 SingBase<PoolMgr>.Instance.InitPool(PoolType.num, obj as GameObject, 50);
             });
        }

        IEnumerator StatrRotae()
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        Vector3 v = NumAssemblyArray[j][i].GetComponentInChildren<Text>().transform.localEulerAngles;
                    }
                }
            }
        }

        /// <summary>
        /// 旋转数字
        /// </summary>
        public void RotateNum()
        {
            // The isRate guard stops a second call from starting while a quarter turn is still
            // animating.
            if (isRate)
                return;
            isRate = true;


            // The start angle is read before the tween, because this same transform is the one
            // being animated.
            Transform endRotate = NumsTranform;
            float angle = endRotate.localEulerAngles.z;

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        // Each label turns +90 locally while its parent turns −90, so the label's
                        // net angle ends where it started and the digits stay upright.
                        Vector3 v = NumAssemblyArray[j][i].GetComponentInChildren<Text>().transform.localEulerAngles;
                        NumAssemblyArray[j][i].GetComponentInChildren<Text>().transform.localEulerAngles =
                            new Vector3(0, 0, v.z + 90);
                    }
                }
            }


            // The board turns −90° about z over 0.25 seconds. On completion, Complted must run
            // before RationNumCompleted: the grids and InitX/InitY are remapped first, and then
            // the tiles' on-screen positions are fixed in place.
            var show = endRotate.DOLocalRotate(new Vector3(0, 0, angle - 90), 0.25f, RotateMode.Fast)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    Complted();
                    RationNumCompleted();
                });
        }

        /// <summary>
        /// Empties one slot in both grids without touching the tile object; what becomes of that
        /// object is up to the caller.
        /// </summary>
        public void ClearIndexPos(int x, int y)
        {
            NumIndexArray[x][y] = 0;
            NumAssemblyArray[x][y] = null;
        }

        //使用道具合成通用
        public void UseitemAni()
        {
            // Plays UseItemAni_1 on every tile present, row by row from the top.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].UseItemAni_1();
                    }
                }
            }
        }

        /// <summary>
        /// 旋转数组
        /// </summary>
        // 将第一行变为最后一列，第二行变为倒数第二列，以此类推
        protected virtual void Complted()
        {
            // Rotates both grids a quarter turn: each new cell (j, i) takes old cell (i, 3−j), so
            // old (x, y) lands at (3−y, x). For example, (0,0) moves to (3,0) and (3,0) moves to
            // (3,3). Copies are taken first because the loop overwrites the grids it reads from,
            // and each moved tile's InitX/InitY is rewritten to its new slot.
            Num2048[][] tempNumAssemblyArray = new Num2048[][]
            {
                new Num2048[4],
                new Num2048[4],
                new Num2048[4],
                new Num2048[4]
            };

            int[][] tempNumIndexArray = new int[][]
            {
                new int[4],
                new int[4],
                new int[4],
                new int[4]
            };

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    tempNumAssemblyArray[j][i] = NumAssemblyArray[j][i];
                    tempNumIndexArray[j][i] = NumIndexArray[j][i];
                }
            }

            /*
             *   0  1  2  3
             * 0 2  4  8  16
             * 1 4  8  16 32
             * 2 8  16 32 64
             * 3 16 32 64 52
             */


            /*
            * *   0  1  2   3
            * 0  16 8  4   2
            * 1  32 16 8   4
            * 2  64 32 16  8
            * 3  52 64 32  16
           */
            // 将第一行变为最后一列，第二行变为倒数第二列，以此类推
            int temp = 0;
            for (int i = 0; i < 4; i++)
            {
                int temp2 = 3;
                for (int j = 0; j < 4; j++)
                {
                    NumAssemblyArray[j][i] = tempNumAssemblyArray[temp][temp2];
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].InitX = j;
                        NumAssemblyArray[j][i].InitY = i;
                    }

                    NumIndexArray[j][i] = tempNumIndexArray[temp][temp2];
                    temp2 -= 1;
                }

                temp += 1;
            }
        }

        /// <summary>
        /// Captures each tile's world position while the board is still at −90°, resets the board
        /// to 0° and puts the tiles back at those positions. Nothing jumps on screen, and the tile
        /// layout now matches the remapped grids. Labels go back to 0°, cancelling the +90 added in
        /// RotateNum, and isRate is cleared last so the next rotation can start.
        /// </summary>
        private void RationNumCompleted()
        {
            Transform endRotate = NumsTranform;

            List<Vector3> v2s = new List<Vector3>();
            Vector3[][] numpos = new Vector3[][]
            {
                new Vector3[4]
                {
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                },
                new Vector3[4]
                {
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                },
                new Vector3[4]
                {
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                },
                new Vector3[4]
                {
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                }
            };

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        numpos[j][i] = NumAssemblyArray[j][i].transform.position;
                    }
                }
            }

            // Resetting the parent moves every child with it, which is why the positions were
            // saved first.
            endRotate.localEulerAngles = Vector3.zero;

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].transform.position = numpos[j][i];
                        NumAssemblyArray[j][i].GetComponentInChildren<Text>().transform.localEulerAngles =
                            new Vector3(0, 0, 0);
                    }
                }
            }

            isRate = false;
        }

        /// <summary>
        /// Raycasts the UI under the current mouse position with the canvas's GraphicRaycaster and
        /// returns the first hit, or null when nothing is hit. The canvas must carry a
        /// GraphicRaycaster.
        /// </summary>
        public GameObject GetOverUI(GameObject canvas)
        {
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current); //实例化点击事件
            pointerEventData.position = Input.mousePosition; //获取当前鼠标位置

            GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>(); //UI射线
            //UI射线方式
            List<RaycastResult> list = new List<RaycastResult>();

            gr.Raycast(pointerEventData, list); //将点击到的UI对象存储到集合
            if (list.Count != 0)
            {
                return list[0].gameObject; //返回手指下按住的ui
            } //返回手指当前已经指向了的ui

            return null;
        }

        /// <summary>
        /// A press that starts over nothing or over a Bg-tagged object returns before
        /// mouseDownPosition is updated, so that press keeps the previous start point. Every
        /// release still goes on to GetTouchDir and ToMove.
        /// </summary>
        protected void CheckAndMoveNum()
        {
            if (Input.GetMouseButtonDown(0))
            {
                startItem = GetOverUI(Canvas);
                if (startItem == null || startItem.CompareTag("Bg"))
                    return;
                mouseDownPosition = Input.mousePosition;
            }

            if (!Input.GetMouseButtonUp(0))
            {
                return;
            }

            TouchDir touchDir = GetTouchDir();
            ToMove(touchDir);
        }

        /// <summary>
        /// Adds this frame's deltaTime and returns true once the sum reaches tiem, then starts
        /// again from 0. With tiem 0.5 at 60 frames per second, it returns true about every 30th
        /// call.
        /// </summary>
        private bool InverTiem(float tiem)
        {
            _curtiem += Time.deltaTime;
            if (_curtiem >= tiem)
            {
                _curtiem = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns the press-to-release vector into a direction. The movement must exceed 80 pixels
        /// on its dominant axis, and equal magnitudes count as horizontal. A drag of (120, 50)
        /// gives Right, (30, −100) gives Bottom because screen y grows upward, and (60, 60) gives
        /// None. A release over nothing or over Bg gives None only when the press was also over a
        /// Bg object.
        /// </summary>
        private TouchDir GetTouchDir()
        {
            if (Input.GetMouseButtonUp(0))
            {
                endItem = GetOverUI(Canvas);
                if (endItem == null || endItem.CompareTag("Bg"))
                {
                    if (startItem != null && startItem.CompareTag("Bg"))
                    {
                        return TouchDir.None;
                    }
                }

                Vector3 releaseVs = Input.mousePosition - mouseDownPosition;
                if (Mathf.Abs(releaseVs.x) >= Mathf.Abs(releaseVs.y) && Mathf.Abs(releaseVs.x) > 80)
                {
                    if (releaseVs.x > 0)
                    {
                        return TouchDir.Right;
                    }
                    else if (releaseVs.x < 0)
                    {
                        return TouchDir.Left;
                    }
                }

                if (Mathf.Abs(releaseVs.x) < Mathf.Abs(releaseVs.y) && Mathf.Abs(releaseVs.y) > 80)
                {
                    if (releaseVs.y > 0)
                    {
                        return TouchDir.Top;
                    }
                    else if (releaseVs.y < 0)
                    {
                        return TouchDir.Bottom;
                    }
                }
            }

            return TouchDir.None;
        }

        /// <summary>
        /// Spawns one tile in an empty cell picked by RandomPos. RandomPos returns (9, 9) when the
        /// board is full, which sends control to the second branch.
        /// </summary>
        protected virtual void CreateNum(TouchDir touchDir)
        {
            //选择生成位置
            Vector2 pos = RandomPos();
            if (pos.x != 9 || pos.y != 9)
            {
                //创建数字
                GameObject go = Instantiate(NumPrefab);
                Num2048 num2048 = go.GetComponent<Num2048>();
                // Range(1, 11) yields 1 to 10, so once maxNum reaches 16 a spawn is value 1 one
                // time in ten and value 2 otherwise; below 16 it is always 1.
                if (maxNum >= 16)
                {
                    int type = UnityEngine.Random.Range(1, 11);
                    num2048.NumIndex = type == 1 ? 1 : 2;
                }
                else
                {
                    num2048.NumIndex = 1;
                }

                num2048.InitX = (int) pos.x;
                num2048.InitY = (int) pos.y;
                go.transform.SetParent(NumsTranform);
                NumIndexArray[(int) pos.x][(int) pos.y] = num2048.NumIndex;
                NumAssemblyArray[(int) pos.x][(int) pos.y] = num2048;
                num2048.Init();
            }
            else
            {
                Debug.Log("%%%%%%%%%%");
                // On a full board, the first loop walks down each column and the second walks
                // across each row, looking for two equal neighbours. If any pair exists the game
                // stays Playing; otherwise it switches to End.
                bool bXisE = true;
                bool bYisE = true;
                int temp = 0;
                //X轴主是否有相等的数
                for (int i = 0; i < 4; i++)
                {
                    temp = 0;
                    for (int j = 0; j < 4; j++)
                    {
                        if (temp == 0)
                        {
                            temp = NumIndexArray[i][j];
                        }
                        else if (temp != NumIndexArray[i][j])
                        {
                            temp = NumIndexArray[i][j];
                        }
                        else
                        {
                            //i行中有两个相邻的数相同
                            bXisE = false;
                            break;
                        }
                    }
                }

                //Y轴主是否有相等的数
                for (int i = 0; i < 4; i++)
                {
                    temp = 0;
                    for (int j = 0; j < 4; j++)
                    {
                        if (temp == 0)
                        {
                            temp = NumIndexArray[j][i];
                        }
                        else if (temp != NumIndexArray[j][i])
                        {
                            temp = NumIndexArray[j][i];
                        }
                        else
                        {
                            //i列中有两个上下相邻的数相同
                            bYisE = false;
                            break;
                        }
                    }
                }

                if (!bXisE || !bYisE)
                {
                    gameState = GameState.Playing;
                }
                else
                {
                    //游戏失败
                    gameState = GameState.End;
                }
            }
        }

        /// <summary>
        /// Returns false as soon as it finds an empty cell. Otherwise it checks the columns, then
        /// the rows, for two equal neighbours. A board that alternates 1 and 2 like a checkerboard
        /// has none, so it returns true and sets End; any adjacent equal pair returns false. Every
        /// call also sets gameState, so it is not a pure query.
        /// </summary>
        public virtual bool IsFail()
        {
            bool bXisE = true;
            bool bYisE = true;
            int temp = 0;
            //X轴主是否有相等的数
            for (int i = 0; i < 4; i++)
            {
                temp = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (NumIndexArray[i][j] == 0)
                    {
                        gameState = GameState.Playing;
                        return false;
                    }
                    Debug.Log(NumIndexArray[i][j]);
                    if (temp == 0)
                    {
                        temp = NumIndexArray[i][j];
                    }
                    else if (temp != NumIndexArray[i][j])
                    {
                        temp = NumIndexArray[i][j];
                    }
                    else
                    {
                        //i行中有两个相邻的数相同
                        bXisE = false;
                        break;
                    }
                }
            }

            //Y轴主是否有相等的数
            for (int i = 0; i < 4; i++)
            {
                temp = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (NumIndexArray[j][i] == 0)
                    {
                        gameState = GameState.Playing;
                        Debug.Log("游戏状态：" + gameState);
                        return false;
                    }

                    if (temp == 0)
                    {
                        temp = NumIndexArray[j][i];
                    }
                    else if (temp != NumIndexArray[j][i])
                    {
                        temp = NumIndexArray[j][i];
                    }
                    else
                    {
                        //i列中有两个上下相邻的数相同
                        bYisE = false;
                        break;
                    }
                }
            }

            Debug.Log("游戏：" + bXisE.ToString() + bYisE.ToString());
            if (!bXisE || !bYisE)
            {
                gameState = GameState.Playing;
                Debug.Log("游戏状态：" + gameState);
                return false;
            }

            gameState = GameState.End;
            Debug.Log("游戏状态2：" + gameState);
            return true;
        }

        /// <summary>
        /// Writes a tile and its value into one slot together; passing null clears the slot to 0.
        /// </summary>
        public void SetNumPos(int x, int y, Num2048 num2048)
        {
            NumIndexArray[x][y] = num2048 == null ? 0 : num2048.NumIndex;
            NumAssemblyArray[x][y] = num2048;
        }

        //指定位置创建 合成
        protected virtual void CreateNum(int x, int y, int Index)
        {
            // Makes the merged tile at (x, y) with value Index, overwriting whatever both grids
            // hold there. It raises maxNum when Index is higher and plays the merge sound. ToMove
            // only flagged the two source tiles isDestory; this tile is a separate new object.
            GameObject go = Instantiate(NumPrefab);
            Num2048 num2048 = go.GetComponent<Num2048>();
            num2048.NumIndex = Index;

            num2048.InitX = x;
            num2048.InitY = y;
            go.transform.SetParent(NumsTranform);

            NumIndexArray[x][y] = Index;
            NumAssemblyArray[x][y] = num2048;

            maxNum = maxNum < Index ? Index : maxNum;
            AudiosNum2048Mgr.Instance().PlaySound(SoundName.compound_grid);
            num2048.CompInit();
        }

        private void ActionMove(bool _isCreat)
        {
            _isCreat = true;
        }

        /// <summary>
        /// The bool yielded first is not a wait instruction, so it costs one frame. Then 0.02
        /// seconds pass before the random spawn, which sees the grid as the move pass left it, plus
        /// any merges already made.
        /// </summary>
        private IEnumerator WaitCreatNum(TouchDir touchDir, bool iscreat)
        {
            yield return iscreat;
            yield return new WaitForSeconds(0.02f);
            CreateNum(touchDir);
        }

        /// <summary>
        /// Applies one swipe if IsCanMove allows it. Each direction runs the same pass over the
        /// four lines that lie along it, walking from the edge the tiles slide toward. kong counts
        /// the empty cells and merges passed so far, which is how far the current tile slides.
        /// num2048_Z or num2048_H is the last tile still open to a merge. temp counts tiles that
        /// changed slot: if any did, the move sound plays and a random spawn follows; otherwise the
        /// board is checked for failure.
        /// </summary>
        private void ToMove(TouchDir touchDir)
        {
            switch (touchDir)
            {
                case TouchDir.Top:
                    //引导
                    if (!IsCanMove(TouchDir.Top))
                    {
                        return;
                    }

                    OnCompleteStepGuid();

                    int temp = 0;
                    bool _isCreat = false;

                    //第0列~第3列， 竖着遍历 开始
                    for (int i = 0; i < 4; i++)
                    {
                        // Top pass: column i is walked from the top row down. Trace for [1,1,0,2]:
                        // tile A at row 0 stays and is open. Tile B at row 1 matches A, so kong
                        // becomes 1, both are flagged, a merged 2 is scheduled at row 0, and B
                        // slides there. Row 2 is empty, so kong becomes 2. Tile C at row 3 becomes
                        // the open tile and slides to row 1. After the delayed CreateNum, the
                        // column holds 2, 2, 0, 0.
                        int kong = 0;
                        Num2048 num2048_Z = null;
                        for (int j = 0; j < 4; j++)
                        {
                            //该格子为空
                            if (NumIndexArray[i][j] == 0)
                            {
                                kong++;
                            }
                            else
                            {
                                if (num2048_Z == null)
                                {
                                    num2048_Z = NumAssemblyArray[i][j];
                                }
                                else
                                {
                                    // Clearing the open tile after a merge stops a merged result
                                    // from merging again in the same swipe: [1,1,1,0] gives a
                                    // merged 2 at row 0 and the third 1 at row 1.
                                    if (NumAssemblyArray[i][j].NumIndex == num2048_Z.NumIndex)
                                    {
                                        //相等
                                        kong++;
                                        NumAssemblyArray[i][j].isDestory = true;
                                        num2048_Z.isDestory = true;
                                        num2048_Z = null;

                                        // The merged value goes to the slot the open tile slid to,
                                        // j − kong once kong includes this merge. The move step
                                        // below then copies the sliding tile's own value into that
                                        // slot, and the CreateNum run by WaitAndCreateNum writes
                                        // the merged value again.
                                        NumIndexArray[i][j - kong] = NumAssemblyArray[i][j].NumIndex + 1;
                                        StartCoroutine(
                                            WaitAndCreateNum(i, j - kong, NumAssemblyArray[i][j].NumIndex + 1,
                                                NumAssemblyArray[i][j].moveTime));
                                    }
                                    else
                                    {
                                        num2048_Z = NumAssemblyArray[i][j];
                                    }
                                }

                                // The target comes from the tile's InitX/InitY rather than from i
                                // and j, which is why those must equal the tile's slot. A merging
                                // tile's target is the slot of the tile it merges into.
                                int x = NumAssemblyArray[i][j].InitX;
                                int y = NumAssemblyArray[i][j].InitY - kong;
                                NumAssemblyArray[i][j].UpdatePos(x, y, ActionMove, _isCreat);
                                // Only tiles that changed slot are moved in both grids and counted
                                // in temp; their old slot is cleared.
                                if (x != i || y != j)
                                {
                                    NumAssemblyArray[x][y] = NumAssemblyArray[i][j];
                                    //记录数字
                                    NumIndexArray[x][y] = NumIndexArray[i][j];
                                    //置空数组
                                    NumAssemblyArray[i][j] = null;
                                    NumIndexArray[i][j] = 0;
                                    temp += 1;
                                }
                            }
                        }
                    }

                    // When nothing moved, a full board goes to IsFail, and the blocked sound plays
                    // only when empty cells remain.
                    if (temp != 0)
                    {
                        //播放声音
                        AudiosNum2048Mgr.Instance().PlaySound(SoundName.move);
                        StartCoroutine(WaitCreatNum(TouchDir.Top, _isCreat));
                    }
                    else
                    {
                        //检测是否为游戏失败
                        if (EnmptyPosCount() == 0)
                        {
                            if (IsFail())
                            {
                                Debug.Log("游戏失败");
                            }
                        }
                        else
                        {
                            Debug.Log("移动失败");
                            AudiosNum2048Mgr.Instance().PlaySound(SoundName.irremovability);
                        }
                    }

                    break;
                case TouchDir.Bottom:
                    if (!IsCanMove(TouchDir.Bottom))
                    {
                        return;
                    }

                    // Bottom pass: the same rules as Top, but column i is walked from row 3
                    // upward, so kong is added to the row and merges land at j + kong.
                    OnCompleteStepGuid();
                    temp = 0;
                    _isCreat = false;
                    //第0列~第3列 
                    //逆向遍历  逆序从下往上走
                    for (int i = 0; i < 4; i++)
                    {
                        int kong = 0;
                        Num2048 num2048_Z = null;
                        for (int j = 3; j >= 0; j--)
                        {
                            if (NumIndexArray[i][j] == 0)
                            {
                                kong++;
                            }
                            else
                            {
                                if (num2048_Z == null)
                                {
                                    num2048_Z = NumAssemblyArray[i][j];
                                }
                                else
                                {
                                    if (NumAssemblyArray[i][j].NumIndex == num2048_Z.NumIndex)
                                    {
                                        //相等
                                        kong++;
                                        NumAssemblyArray[i][j].isDestory = true;
                                        num2048_Z.isDestory = true;
                                        num2048_Z = null;
                                        NumIndexArray[i][j + kong] = NumAssemblyArray[i][j].NumIndex + 1;

                                        StartCoroutine(
                                            WaitAndCreateNum(i, j + kong, NumAssemblyArray[i][j].NumIndex + 1,
                                                NumAssemblyArray[i][j].moveTime));
                                    }
                                    else
                                    {
                                        num2048_Z = NumAssemblyArray[i][j];
                                    }
                                }

                                int x = NumAssemblyArray[i][j].InitX;
                                int y = NumAssemblyArray[i][j].InitY + kong;
                                NumAssemblyArray[i][j].UpdatePos(x, y, ActionMove, _isCreat);
                                if (x != i || y != j)
                                {
                                    NumAssemblyArray[x][y] = NumAssemblyArray[i][j];
                                    //记录数字
                                    NumIndexArray[x][y] = NumIndexArray[i][j];
                                    //置空数组
                                    NumAssemblyArray[i][j] = null;
                                    NumIndexArray[i][j] = 0;
                                    temp += 1;
                                }
                            }
                        }
                    }

                    if (temp != 0)
                    {
                        //播放声音
                        AudiosNum2048Mgr.Instance().PlaySound(SoundName.move);
                        StartCoroutine(WaitCreatNum(TouchDir.Bottom, _isCreat));
                    }
                    else
                    {
                        //检测是否为游戏失败
                        if (EnmptyPosCount() == 0 && IsFail())
                        {
                            Debug.Log("游戏失败");
                        }
                        else
                        {
                            AudiosNum2048Mgr.Instance().PlaySound(SoundName.irremovability);
                        }
                    }

                    break;
                case TouchDir.Left:
                    if (!IsCanMove(TouchDir.Left))
                    {
                        return;
                    }

                    OnCompleteStepGuid();
                    // Left pass: each row i is walked from column 0 rightward, kong is subtracted
                    // from the column and merges land at column j − kong. Here the first index j
                    // is the column and i is the row.
                    temp = 0;
                    _isCreat = false;
                    //第0行~3行   横着遍历
                    for (int i = 0; i < 4; i++)
                    {
                        int kong = 0;
                        Num2048 num2048_H = null;
                        for (int j = 0; j < 4; j++)
                        {
                            if (NumIndexArray[j][i] == 0)
                            {
                                kong++;
                            }
                            else
                            {
                                if (num2048_H == null)
                                {
                                    num2048_H = NumAssemblyArray[j][i];
                                }
                                else
                                {
                                    if (NumAssemblyArray[j][i].NumIndex == num2048_H.NumIndex)
                                    {
                                        //相等
                                        kong++;
                                        NumAssemblyArray[j][i].isDestory = true;
                                        num2048_H.isDestory = true;
                                        num2048_H = null;
                                        NumIndexArray[j - kong][i] = NumAssemblyArray[j][i].NumIndex + 1;
                                        StartCoroutine(
                                            WaitAndCreateNum(j - kong, i, NumAssemblyArray[j][i].NumIndex + 1,
                                                NumAssemblyArray[j][i].moveTime));
                                    }
                                    else
                                    {
                                        num2048_H = NumAssemblyArray[j][i];
                                    }
                                }

                                int x = NumAssemblyArray[j][i].InitX - kong;
                                int y = NumAssemblyArray[j][i].InitY;
                                NumAssemblyArray[j][i].UpdatePos(x, y, ActionMove, _isCreat);
                                if (x != j || y != i)
                                {
                                    NumAssemblyArray[x][y] = NumAssemblyArray[j][i];
                                    //记录数字
                                    NumIndexArray[x][y] = NumIndexArray[j][i];
                                    //置空数组
                                    NumAssemblyArray[j][i] = null;
                                    NumIndexArray[j][i] = 0;
                                    temp += 1;
                                }
                            }
                        }
                    }

                    if (temp != 0)
                    {
                        //播放声音
                        AudiosNum2048Mgr.Instance().PlaySound(SoundName.move);
                        StartCoroutine(WaitCreatNum(TouchDir.Left, _isCreat));
                    }
                    else
                    {
                        //检测是否为游戏失败
                        if (EnmptyPosCount() == 0 && IsFail())
                        {
                            Debug.Log("游戏失败");
                        }
                        else
                        {
                            AudiosNum2048Mgr.Instance().PlaySound(SoundName.irremovability);
                        }
                    }

                    break;
                case TouchDir.Right:
                    if (!IsCanMove(TouchDir.Right))
                    {
                        return;
                    }

                    OnCompleteStepGuid();
                    //第0行~3行   横着遍历 逆向遍历
                    temp = 0;
                    _isCreat = false;
                    for (int i = 0; i < 4; i++)
                    {
                        int kong = 0;
                        Num2048 num2048_H = null;
                        for (int j = 3; j >= 0; j--)
                        {
                            if (NumIndexArray[j][i] == 0)
                            {
                                kong++;
                            }
                            else
                            {
                                if (num2048_H == null)
                                {
                                    num2048_H = NumAssemblyArray[j][i];
                                }
                                else
                                {
                                    if (NumAssemblyArray[j][i].NumIndex == num2048_H.NumIndex)
                                    {
                                        //相等
                                        kong++;
                                        NumAssemblyArray[j][i].isDestory = true;
                                        num2048_H.isDestory = true;
                                        num2048_H = null;
                                        NumIndexArray[j + kong][i] = NumAssemblyArray[j][i].NumIndex + 1;
                                        StartCoroutine(
                                            WaitAndCreateNum(j + kong, i, NumAssemblyArray[j][i].NumIndex + 1,
                                                NumAssemblyArray[j][i].moveTime));
                                    }
                                    else
                                    {
                                        num2048_H = NumAssemblyArray[j][i];
                                    }
                                }

                                int x = NumAssemblyArray[j][i].InitX + kong;
                                int y = NumAssemblyArray[j][i].InitY;
                                NumAssemblyArray[j][i].UpdatePos(x, y, ActionMove, _isCreat);
                                if (x != j || y != i)
                                {
                                    NumAssemblyArray[x][y] = NumAssemblyArray[j][i];
                                    //记录数字
                                    NumIndexArray[x][y] = NumIndexArray[j][i];
                                    //置空数组
                                    NumAssemblyArray[j][i] = null;
                                    NumIndexArray[j][i] = 0;
                                    temp += 1;
                                }
                            }
                        }
                    }

                    if (temp != 0)
                    {
                        //播放声音
                        AudiosNum2048Mgr.Instance().PlaySound(SoundName.move);
                        StartCoroutine(WaitCreatNum(TouchDir.Right, _isCreat));
                    }
                    else
                    {
                        //检测是否为游戏失败
                        if (EnmptyPosCount() == 0 && IsFail())
                        {
                            Debug.Log("游戏失败");
                        }
                        else
                        {
                            AudiosNum2048Mgr.Instance().PlaySound(SoundName.irremovability);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Picks a random empty cell on the edge opposite a swipe: Top uses row 3, Bottom row 0,
        /// Right column 0, Left column 3, and None the whole board. Range(1, kong + 1) draws a
        /// position among the empties, and the loop counts empties until it reaches that position;
        /// a bottom row of [0,2,0,0] with a draw of 2 picks column 2. (9, 9) means no empty cell
        /// was found.
        /// </summary>
        private Vector2 SelectEmptyPos(TouchDir touchDir)
        {
            //找寻空格位置
            int poxX = 9;
            int poxY = 9;
            if (touchDir == TouchDir.Top)
            {
                //上 touch
                int kong = 0;
                int lie = 3;
                for (int i = 0; i < 4; i++)
                {
                    //找到该列是否有空着的格子
                    if (NumIndexArray[i][lie] == 0)
                    {
                        kong += 1;
                    }
                }

                if (kong != 0)
                {
                    int tem = UnityEngine.Random.Range(1, kong + 1);
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (NumIndexArray[i][lie] == 0)
                        {
                            count += 1;
                            if (count == tem)
                            {
                                poxX = i;
                                poxY = lie;
                            }
                        }
                    }
                }
            }
            else if (touchDir == TouchDir.Bottom)
            {
                //下 touch
                int kong = 0;
                int lie = 0;
                for (int i = 0; i < 4; i++)
                {
                    //找到该列是否有空着的格子
                    if (NumIndexArray[i][lie] == 0)
                    {
                        kong += 1;
                    }
                }

                if (kong != 0)
                {
                    int tem = UnityEngine.Random.Range(1, kong + 1);
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (NumIndexArray[i][lie] == 0)
                        {
                            count += 1;
                            if (count == tem)
                            {
                                poxX = i;
                                poxY = lie;
                            }
                        }
                    }
                }
            }
            else if (touchDir == TouchDir.Right)
            {
                //右
                int kong = 0;
                int hang = 0;
                for (int i = 0; i < 4; i++)
                {
                    //找到该列是否有空着的格子
                    if (NumIndexArray[hang][i] == 0)
                    {
                        kong += 1;
                    }
                }

                if (kong != 0)
                {
                    int tem = UnityEngine.Random.Range(1, kong + 1);
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (NumIndexArray[hang][i] == 0)
                        {
                            count += 1;
                            if (count == tem)
                            {
                                poxX = hang;
                                poxY = i;
                            }
                        }
                    }
                }
            }
            else if (touchDir == TouchDir.Left)
            {
                //左
                int kong = 0;
                int hang = 3;
                for (int i = 0; i < 4; i++)
                {
                    //找到该列是否有空着的格子
                    if (NumIndexArray[hang][i] == 0)
                    {
                        kong += 1;
                    }
                }

                if (kong != 0)
                {
                    int tem = UnityEngine.Random.Range(1, kong + 1);
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (NumIndexArray[hang][i] == 0)
                        {
                            count += 1;
                            if (count == tem)
                            {
                                poxX = hang;
                                poxY = i;
                            }
                        }
                    }
                }
            }
            else if (touchDir == TouchDir.None)
            {
                //没有上左右下，随机创建
                int kong = 0;
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (NumIndexArray[i][j] == 0)
                        {
                            kong += 1;
                        }
                    }
                }

                if (kong != 0)
                {
                    int tem = UnityEngine.Random.Range(1, kong + 1);
                    int count = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            if (NumIndexArray[i][j] == 0)
                            {
                                count += 1;
                                if (count == tem)
                                {
                                    poxX = i;
                                    poxY = j;
                                }
                            }
                        }
                    }
                }
            }

            return new Vector2(poxX, poxY);
        }

        /// <summary>
        /// Gathers every empty cell and returns one chosen uniformly; on a full board it returns
        /// (9, 9), which CreateNum(TouchDir) checks for.
        /// </summary>
        private Vector2 RandomPos()
        {
            //找寻空格位置
            List<Vector2> Poss = new List<Vector2>();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumIndexArray[i][j] == 0)
                    {
                        Poss.Add(new Vector2(i, j));
                    }
                }
            }

            if (Poss.Count == 0)
            {
                return new Vector2(9, 9);
            }
            else
            {
                int index = UnityEngine.Random.Range(0, Poss.Count);
                return Poss[index];
            }
        }

        /// <summary>
        /// Counts empty cells; ToMove treats 0 as a full board that may need the fail check.
        /// </summary>
        protected int EnmptyPosCount()
        {
            int kong = 0;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (NumIndexArray[i][j] == 0)
                    {
                        kong += 1;
                    }
                }
            }

            return kong;
        }
        


        /// <summary>
        /// 输出数组
        /// </summary>
        private void OutputNumIndexArray()
        {
            // Prints one line per row, top row first, with columns left to right, so the text
            // reads like the board.
            string outputArrayStr = "";
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    outputArrayStr += string.Format("{0}  ", NumIndexArray[j][i]);
                }

                outputArrayStr += "\r\n";
            }

            print(outputArrayStr);
        }

        //等待合并创建新的数字
        private IEnumerator WaitAndCreateNum(int x, int y, int index, float WaitTime)
        {
            // Waits 0.015 seconds less than the sliding tile's moveTime, divided by the decrypted
            // Speed, and then makes the merged tile. With moveTime 0.1 and Speed 2, the wait is
            // 0.085 / 2 = 0.0425 seconds. Speed must be above zero for this timing to hold.
            WaitTime -= 0.015f;
            yield return new WaitForSeconds(WaitTime /
                                            GameController.Instance.Num2048Controller.Speed.GetDecrypted());
            // 更新历史最大数
            CreateNum(x, y, index);
        }

        //统计分数
        private void StatisticsScore()
        {
            int tempScore = 0;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    tempScore += NumIndexArray[i][j];
                }
            }
        }


        private void GetHistoryScore()
        {
        }

        private void SetHistoryScore()
        {
        }

        public void SaveNuminfo()
        {
            // Stores NumIndexArray as JSON under NumArryIndexKey. The outer JSON array holds
            // columns because the first index is x, so a reader must treat it as [column][row],
            // unlike the row-per-bracket text that GetNums parses.
            ObscuredPrefs.SetString(NumArryIndexKey, JsonMapper.ToJson(NumIndexArray.ToArray()));
        }
    }
}
