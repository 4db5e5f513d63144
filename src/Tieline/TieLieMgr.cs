/*
 * Runs a 5x5 number-chaining board. NumIndexArray holds each cell's value index, where 0 marks an
 * empty cell, and NumItemArray holds the matching tile component; the index grid is saved as JSON
 * through ObscuredPrefs. Update handles input. A press selects a tile and starts a pooled line,
 * and dragging onto an orthogonal neighbour with the same index extends the chain. Dragging back
 * over a chained tile shortens it, and release merges through ComponAni, CreatNewNum and
 * CreatMapNum. isCompan blocks input while tiles animate, and FailCheck looks for a board with no
 * adjacent equal pair.
 */
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Tieline
{
    public class TieLieMgr : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and used by other classes, such as the swap item, to reach the board.
        /// </summary>
        public static TieLieMgr Instance;
        [SerializeField]
        public Transform _mask;
        public Canvas canvas;
        /// <summary>
        /// Prefs key holding the JSON of NumIndexArray. Its presence decides whether Init loads a
        /// board or creates a new one.
        /// </summary>
        private const string NumInfoKey = "NumInfoKey";
        [SerializeField]
        private TielieNum _curTienum;
        private TielieNum _nextTieNum;
        [SerializeField]
        private GameObject Line;

        public Transform Lines;

        private ItemTielineMgr _itemTielineMgr;



        public bool IsPutDown
        {
            get { return _isPutDown; }
        }

        private TieLieController _tieLieController;

        private bool _isPutDown;

        /// <summary>
        /// Input gate. Init sets it at once for a new board or after 1.3 s for a loaded one, and
        /// the clear methods reset it.
        /// </summary>
        public bool _isCanOperate;

        /// <summary>
        /// Indexed [x][y]: x is the column, left to right, and y is the row, growing downward,
        /// since tiles sit at mask y minus 150*y. A value of 0 means empty; other values go to
        /// Utility.GetObjectBallNum for the shown number.
        /// </summary>
        private int[][] NumIndexArray = new int[][]
        {
        new int[5],
        new int[5],
        new int[5],
        new int[5],
        new int[5]};

        /// <summary>
        /// Parallel to NumIndexArray: the tile object in each cell, or null.
        /// </summary>
        private TielieNum[][] NumItemArray = new TielieNum[][]
      {
        new TielieNum[5],
        new TielieNum[5],
        new TielieNum[5],
        new TielieNum[5],
        new TielieNum[5]};

        private string _numPath = "ui/prefabs/tieline/TielieNum.prefab";

        /// <summary>
        /// Chain in drag order. Its last entry is where the merge lands and takes the raised value.
        /// </summary>
        public List<TielieNum> _compoundList = new List<TielieNum>();

        /// <summary>
        /// Pooled line objects of the current chain, one per link plus the trailing one.
        /// </summary>
        public List<GameObject> _lineList = new List<GameObject>();

        /// <summary>
        /// While true, Update ignores input. It starts true and is cleared by ShowAni callbacks
        /// once tiles have appeared. ComponAni and ReDropCreatNum set it again.
        /// </summary>
        bool isCompan = true;
        /// <summary>
        /// Latches after a fail is found so FailCheck does not fire twice; only Restart clears it.
        /// </summary>
        private bool isFail = false;

        void Awake()
        {
            Instance = this;
            //初始化
        }
        void Start()
        {
            _itemTielineMgr = GameController.Instance.TieLieController.ItemTielineMgr;
            _tieLieController = GameController.Instance.TieLieController;
            _isPutDown = false;
            canvas = GameController.Instance.UiMgrBind.GetComponent<UIMgrBind>().View.GetComponent<Canvas>();
        }
        void SetIsCanCheck()
        {
            isCompan = false;
        }

        private int _conmpletedAniCount;

        /// <summary>
        /// Tile prefab kept from Init so CreatMapNum can instantiate without loading again.
        /// </summary>
        private UnityEngine.Object _obj;
        
        /// <summary>
        /// Loads the tile prefab asynchronously, so the board exists only once the callback has
        /// run.
        /// </summary>
        public void Init()
        {
            ResourcesDatabase.Load(_numPath, delegate (UnityEngine.Object obj)
           {
               _obj = obj;
               if (!ObscuredPrefs.HasKey(NumInfoKey))
               {
                   _isCanOperate = true;
                   for (int i = 0; i < 5; i++)
                   {
                       for (int j = 0; j < 5; j++)
                       {
                           GameObject ball = Instantiate(obj) as GameObject;
                           ball.transform.SetParent(this.transform);
                           ball.transform.localScale = Vector3.one;

                           // Grid spacing is 150 units from the mask origin, raised by 600. For
                           // example i=2, j=3 gives (mask.x+300, mask.y+150).
                           ball.transform.localPosition = new Vector3((_mask.transform.localPosition.x + (150) * i), (_mask.transform.localPosition.y - (150) * j) + 600, 0);

                           //刷新图片的数字数字数值
                           //每一个都显示动画
                           int index = RandomNum();

                           ball.transform.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(index).ToString();

                           //记录这个对象
                           var item = ball.GetComponent<TielieNum>();
                           item.NumIndex = index;
                           item.InitX = i;
                           item.InitY = j;
                           item.ShowAni(SetIsCanCheck);
                           NumIndexArray[i][j] = index;
                           NumItemArray[i][j] = item;
                       }
                   }
               }
               else
               {
                   NumIndexArray = JsonMapper.ToObject<int[][]>(ObscuredPrefs.GetString(NumInfoKey));
                   for (int i = 0; i < 5; i++)
                   {
                       for (int j = 0; j < 5; j++)
                       {
                           GameObject ball = Instantiate(obj) as GameObject;
                           ball.transform.SetParent(this.transform);
                           ball.transform.localScale = Vector3.one;

                           ball.transform.localPosition = new Vector3((_mask.transform.localPosition.x + (150) * i), (_mask.transform.localPosition.y - (150) * j) + 600, 0);

                           //刷新图片的数字数字数值
                           //每一个都显示动画

                           int index = NumIndexArray[i][j] == 0 ? 1 : NumIndexArray[i][j];
                           // A saved 0 (empty) is replaced by 1, so a loaded board has a tile in
                           // every cell.
                           NumIndexArray[i][j] = index;

                           ball.transform.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(index).ToString();

                           //记录这个对象
                           var item = ball.GetComponent<TielieNum>();
                           item.NumIndex = index;
                           item.InitX = i;
                           item.InitY = j;
                           item.ShowAni(SetIsCanCheck);
                           NumItemArray[i][j] = item;
                       }
                   }

                   // Loaded boards wait 1.3 s before input is allowed; Restart then clears any
                   // earlier fail latch.
                   StartCoroutine(StartCheck());
               }
           });
        }

        IEnumerator StartCheck()
        {
            yield return new WaitForSeconds(1.3f);
            _isCanOperate = true;
            Restart();
        }

        /// <summary>
        /// Serializes the whole index grid, not the tile objects. Merges, swaps and redrops call
        /// this after changing the grid.
        /// </summary>
        public void Save()
        {
            Debug.Log(JsonMapper.ToJson(NumIndexArray.ToArray()));
            ObscuredPrefs.SetString(NumInfoKey, JsonMapper.ToJson(NumIndexArray.ToArray()));
        }

        /// <summary>
        /// Position of the tile in the chain, or 0 when absent, which is also the value for the
        /// chain's first tile.
        /// </summary>
        public int Getindex(TielieNum tielieNum)
        {
            for (int i = 0; i < _compoundList.Count; i++)
            {
                if (tielieNum == _compoundList[i])
                {
                    //这个index 表示倒数多少，
                    //如果包含，则判断倒数几个，与它相等，以这样的方式删除
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Chain lengths 2 to 12 map to combo1 to combo11; lengths 2 to 8 use AudiosMgr, 9 to 12
        /// use AudiosTielineMgr, and other lengths play nothing.
        /// </summary>
        void PayDrawlineSound()
        {
            int index = _compoundList.Count;
            if (index == 2)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo1);
            }
            else if (index == 3)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo2);
            }
            else if (index == 4)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo3);
            }
            else if (index == 5)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo4);
            }
            else if (index == 6)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo5);
            }
            else if (index == 7)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo6);
            }
            else if (index == 8)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo7);
            }
            else if (index == 9)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo8);
            }
            else if (index == 10)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo9);
            }
            else if (index == 11)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo10);
            }
            else if (index == 12)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo11);
            }
        }

        /// <summary>
        /// Same mapping as PayDrawlineSound, keyed on the count after cutting back; counts below 2
        /// are silent.
        /// </summary>
        void PayCancelLineSound(int count)
        {
            if (count == 2)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo1);
            }
            else if (count == 3)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo2);
            }
            else if (count == 4)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo3);
            }
            else if (count == 5)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo4);
            }
            else if (count == 6)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo5);
            }
            else if (count == 7)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo6);
            }
            else if (count == 8)
            {
                AudiosMgr.Instance().PlaySound(global::SoundName.combo7);
            }
            else if (count == 9)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo8);
            }
            else if (count == 10)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo9);
            }
            else if (count == 11)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo10);
            }
            else if (count == 12)
            {
                AudiosTielineMgr.Instance().PlaySound(SoundName.combo11);
            }
        }


        /// <summary>
        /// Keeps only the first index entries, so the hovered tile itself is dropped, but never
        /// empties the list. Example: chain [A,B,C,D] hovered on B (index 1) becomes [A]; hovered
        /// on A (index 0) it also stays [A].
        /// </summary>
        public void ClearTieLieNumList(int index)
        {
            //清空多余的
            while (_compoundList.Count > index && _compoundList.Count > 1)
            {
                _compoundList.RemoveAt(_compoundList.Count - 1);
            }
        }

        /// <summary>
        /// Width is zeroed before pooling so a reused line starts collapsed.
        /// </summary>
        public void ClearTieLieList(int index)
        {
            //清除多余的线
            while (_lineList.Count > index)
            {
                //x和y都是相同的
                //由于spine动画存在，需要重置一些初始属性变量
                _lineList[_lineList.Count - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(0, _lineList[_lineList.Count - 1].GetComponent<RectTransform>().sizeDelta.y);
                PoolMgr.Instance.PutPoolObj(PoolType.line, _lineList[_lineList.Count - 1]);
                _lineList.RemoveAt(_lineList.Count - 1);
            }
        }

        /// <summary>
        /// The line takes the color of the current tile's ImageIcon_2.
        /// </summary>
        void SetLineColor()
        {
            Line.GetComponent<Image>().color = _curTienum.ImageIcon_2.color;
        }

        /// <summary>
        /// Checks run in order: main view inactive, input off, tiles animating, item in use. Each
        /// returns early, and all but the input-off check also clear the pressed state.
        /// </summary>
        void Update()
        {
            if (!UITielineMainView.Instance.IsActive())
            {
                _isPutDown = false;
                return;
            }

            if (!_isCanOperate)
            {
                return;
            }

            if (isCompan)
            {
                _isPutDown = false;
                return;
            }

            if (_itemTielineMgr.IsUsingItem())
            {
                _isPutDown = false;
                return;
            }

            // Runs before input so a failed board stops the frame's handling through the fail
            // flags.
            FailCheck();

            if (Input.GetMouseButtonDown(0))
            {
                // A second press while one is active is ignored.
                if (_isPutDown)
                {
                    return;
                }

                var hit = GetOverUI(canvas.gameObject);
                var tielieNum = hit != null ? hit.GetComponent<TielieNum>() : null;

                if (tielieNum != null)
                {
                    _isPutDown = true;
                    // Pressing a tile already in the chain starts nothing new.
                    if (!_compoundList.Contains(tielieNum))
                    {
                        SetCurTielieNum(tielieNum);
                        AudiosTielineMgr.Instance().PlaySound(SoundName.click);
                        //没有拖拽的时候，创建新的
                        _compoundList.Add(_curTienum);
                        Line = PoolMgr.Instance.GetPoolObj(PoolType.line, true);
                        Line.transform.SetParent(UITielineMainView.Instance.LineTransform);
                        Line.transform.localScale = Vector3.one;
                        _lineList.Add(Line);
                        SetLineColor();
                        tielieNum.ClickAni();
                    }
                }
            }

            // With no current tile, holding and releasing do nothing; a press off any tile
            // therefore never reaches ComponAni.
            if (_curTienum == null)
            {
                return;
            }
            if (Input.GetMouseButton(0))
            {
                //拖拽的时候也需要创建新的，和原来的x轴坐标比较
                DrawLine(Line.transform, _curTienum.transform.position, Input.mousePosition);
                var hit = GetOverUI(canvas.gameObject);
                if (hit != null)
                {
                    TielieNum _nextTieNum = hit.GetComponent<TielieNum>();
                    //悬浮在已经合成的数字上面
                    if (_nextTieNum != null && _nextTieNum != _curTienum)
                    {
                        // Hovering a tile already in the chain cuts back. Example: chain [A,B,C,D]
                        // over B gives [A]; the current tile becomes A and a fresh trailing line
                        // is added.
                        if (_compoundList.Contains(_nextTieNum))
                        {
                            //得到index
                            //清空数字
                            //清空线
                            //修改鼠标跟新进度
                            int index = Getindex(_nextTieNum);
                            ClearTieLieNumList(index);
                            PayCancelLineSound(index);
                            _curTienum = _compoundList[_compoundList.Count - 1];
                            ClearTieLieList(index);
                            //new
                            Line = PoolMgr.Instance.GetPoolObj(PoolType.line, true);
                            Line.transform.SetParent(UITielineMainView.Instance.LineTransform);
                            Line.transform.localScale = Vector3.one;
                            _lineList.Add(Line);
                            SetLineColor();
                        }
                        else if (CheckIsCanDrawLine(_curTienum, _nextTieNum))
                        {
                            _nextTieNum.ClickAni();
                            _compoundList.Add(_nextTieNum);
                            DrawLine(Line.transform, _curTienum.transform.position, hit.transform.position);
                            PayDrawlineSound();
                            _curTienum = null;
                            Line = PoolMgr.Instance.GetPoolObj(PoolType.line, true);
                            Line.transform.SetParent(UITielineMainView.Instance.LineTransform);
                            Line.transform.localScale = Vector3.one;
                            _curTienum = _nextTieNum;
                            _nextTieNum = null;
                            _lineList.Add(Line);
                            SetLineColor();
                        }
                    }
                }
            }

            // Everything below runs only on the frame the button is released.
            if (!Input.GetMouseButtonUp(0))
            {
                return;
            }


            if (Input.GetMouseButtonUp(0))
            {
                _curTienum = null;
                // Merges or discards the chain and returns all lines to the pool.
                ComponAni();
                Line.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Line.GetComponent<RectTransform>().sizeDelta.y);
                _isPutDown = false;
            }

        }

        /// <summary>
        /// Checks only on every 10th frame. On a fail it raises the item manager's fail flag and
        /// starts the row-by-row bounce.
        /// </summary>
        void FailCheck()
        {
            if (Time.frameCount % 10 == 0)
            {
                if (!isFail)
                {
                    if (CheckIsFail())
                    {
                        isFail = true;
                        _itemTielineMgr.SetFailFlag(true);
                        StartCoroutine(FailAni());
                        _isPutDown = false;
                    }
                }
            }
        }

        public void FailShowAni()
        {
            StartCoroutine(FailAni());
        }

        /// <summary>
        /// Outer i is the row and inner j the column, so rows bounce top to bottom 0.25 s apart.
        /// The fail view shows after 5*0.25+0.8 = 2.05 s.
        /// </summary>
        IEnumerator FailAni()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    //每行依次播放动画
                    if (NumItemArray[j][i] != null)
                    {
                        NumItemArray[j][i].Bounce();
                    }
                }
                yield return new WaitForSeconds(0.25f);
            }
            yield return new WaitForSeconds(0.8f);
            _tieLieController.ShowfailView();
            _itemTielineMgr.SetFailFlag(false);
        }

        public void Restart()
        {
            isFail = false;
        }

        /// <summary>
        /// All lines go back to the pool first. A chain of 0 or 1 tiles is simply cleared.
        /// </summary>
        void ComponAni()
        {
            //删除线
            while (_lineList.Count > 0)
            {
                //x和y都是相同的
                //由于spine动画存在，需要重置一些初始属性变量
                _lineList[0].GetComponent<RectTransform>().sizeDelta = new Vector2(0, _lineList[0].GetComponent<RectTransform>().sizeDelta.y);
                PoolMgr.Instance.PutPoolObj(PoolType.line, _lineList[0]);
                _lineList.RemoveAt(0);
            }
            if (_compoundList.Count <= 1)
            {
                _compoundList.Clear();
                return;
            }
            Debug.Log("合成几个：" + _compoundList.Count);
            // Raises the last tile before the other tiles are removed from the arrays.
            CreatNewNum();
            isCompan = true;
            Vector3 endpos = _compoundList[_compoundList.Count - 1].transform.position;
            // Every chain tile except the last is emptied from both arrays and flies to the last
            // tile's position.
            for (int j = 0; j < _compoundList.Count - 1; j++)
            {
                NumItemArray[_compoundList[j].InitX][_compoundList[j].InitY] = null;
                NumIndexArray[_compoundList[j].InitX][_compoundList[j].InitY] = 0;

                _compoundList[j].Move(endpos, delegate ()
                {
                });

            }

            // The list is cleared and saved after 0.31 s, while CreatMapNum refills the board now,
            // so that save records the refilled grid.
            StartCoroutine(IEClearCompoundList());
            CreatMapNum();

            GameController.Instance.SetMgr.ShortShake();
        }

        IEnumerator IEClearCompoundList()
        {
            yield return new WaitForSeconds(0.31f);
            _compoundList.Clear();

            Save();
        }

        /// <summary>
        /// For each column, the scan goes from the bottom row (4) up, counting empty cells. Each
        /// tile drops by the empties below it, and the column is then topped up with new tiles.
        /// </summary>
        void CreatMapNum()
        {
            for (int i = 0; i < 5; i++)
            {
                //获取每列移除的数量
                var tieNumOffest = 0;
                // Example column by row 0..4 = [3,0,2,0,1]. Row 4 stays; row 2 drops to 3; row 0
                // drops to 2. Two new tiles then fill rows 0 and 1.
                for (int j = 4; j >= 0; j--)
                {
                    if (NumIndexArray[i][j] == 0)
                    {
                        tieNumOffest++;
                    }
                    else
                    {
                        //不给断
                        //x和y都要变化
                        var tienum = NumItemArray[i][j];
                        var curX = NumItemArray[i][j].InitX;
                        // The new row comes from the tile's stored InitY, not from j.
                        var curY = NumItemArray[i][j].InitY + tieNumOffest;
                        tienum.UpdatePos(curX, curY);
                        // Cells that do not move are left as they are; moved ones are emptied
                        // after copying.
                        if (curX != i || curY != j)
                        {
                            NumItemArray[curX][curY] = NumItemArray[i][j];
                            NumIndexArray[curX][curY] = NumIndexArray[i][j];
                            NumItemArray[i][j] = null;
                            NumIndexArray[i][j] = 0;
                        }

                    }
                }
                //生成不足的
                for (int k = 0; k < tieNumOffest; k++)
                {
                    // New tiles are placed like the initial layout and animated with their row k,
                    // whose callback re-enables input.
                    GameObject ball = Instantiate(_obj) as GameObject;
                    ball.name = "Tieline" + k;
                    ball.transform.SetParent(this.transform);
                    ball.transform.localScale = Vector3.one;
                    int index = RandomNum();
                    ball.transform.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(index).ToString();
                    ball.transform.localPosition = new Vector3((_mask.transform.localPosition.x + (150) * i), ((_mask.transform.localPosition.y - (150) * k) + 600), 0);
                    var item = ball.GetComponent<TielieNum>();
                    item.NumIndex = index;
                    item.ShowAni(k, delegate ()
                    {
                        isCompan = false;
                    });
                    NumIndexArray[i][k] = item.NumIndex;
                    NumItemArray[i][k] = item;
                    NumItemArray[i][k].InitX = i;
                    NumItemArray[i][k].InitY = k;
                }
            }
        }

        /// <summary>
        /// Empties both grids and removes tile children without touching the saved data.
        /// </summary>
        public void ClearOnlyNum()
        {
            Line.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Line.GetComponent<RectTransform>().sizeDelta.y);
            _curTienum = null;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    NumItemArray[i][j] = null;
                    NumIndexArray[i][j] = 0;
                }
            }
            // Child 0 is kept. Each pass hides, destroys and detaches child 1, because Destroy is
            // deferred until the end of the frame and detaching is what lowers childCount.
            while (transform.childCount > 1)
            {
                if (transform.GetChild(1).name != "Mark")
                {
                    UIUtility.Setactive(transform.GetChild(1).gameObject, false);
                    Destroy(transform.GetChild(1).gameObject);
                    transform.GetChild(1).SetParent(null);
                }
            }
            _compoundList.Clear();
            _isCanOperate = false;
            _lineList.Clear();
        }

        /// <summary>
        /// Deletes the saved board and removes all tiles. It then writes a new random index grid
        /// and saves it without creating tiles; a later Init builds them from that save.
        /// </summary>
        public void ClearNum()
        {
            Line.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Line.GetComponent<RectTransform>().sizeDelta.y);
            _curTienum = null;
            _isCanOperate = false;
            ObscuredPrefs.DeleteKey(NumInfoKey);
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    NumIndexArray[i][j] = 0;
                    NumItemArray[i][j] = null;
                }
            }
            while (transform.childCount > 1)
            {
                if (transform.GetChild(1).name != "Mark")
                {
                    UIUtility.Setactive(transform.GetChild(1).gameObject, false);
                    Destroy(transform.GetChild(1).gameObject);
                    transform.GetChild(1).SetParent(null);
                }
            }

            //重新生成
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    var index = RandomNum();
                    NumIndexArray[i][j] = index;
                }
            }
            Save();
            _compoundList.Clear();
            _lineList.Clear();
        }

        /// <summary>
        /// Clears the runtime board like ClearOnlyNum, keeping a non-empty board in the save.
        /// </summary>
        public void ClearNumRe()
        {
            Line.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Line.GetComponent<RectTransform>().sizeDelta.y);
            _curTienum = null;
            // The current board is saved before it is wiped, so the saved state matches what was
            // on screen. Home from the fail view closes the main view first (ClearOnlyNum), so a
            // board already cleared to zeros is not saved over the last saved one.
            if (NumIndexArray.Any(column => column.Any(index => index > 0)))
            {
                Save();
            }
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    NumIndexArray[i][j] = 0;
                    NumItemArray[i][j] = null;
                }
            }

            while (transform.childCount > 1)
            {
                if (transform.GetChild(1).name != "Mark")
                {
                    UIUtility.Setactive(transform.GetChild(1).gameObject, false);
                    Destroy(transform.GetChild(1).gameObject);
                    transform.GetChild(1).SetParent(null);
                }
            }
            _lineList.Clear();
            _compoundList.Clear();
            _isCanOperate = false;
        }

        public void SetNumIndex(int x, int y, int index)
        {
        }

        /// <summary>
        /// Raises the landing tile by chain length: 2–3 adds 1, 4–7 adds 2, 8–15 adds 3 and 16–24
        /// adds 4; 25 adds nothing. Example: five tiles of index 2 become one of index 4. The new
        /// index is also added to the score.
        /// </summary>
        private void CreatNewNum()
        {
            int count = _compoundList.Count;
            var index = _compoundList[_compoundList.Count - 1].NumIndex;
            int weight = 0;
            if (count >= 2 && count < 4)
            {
                weight = 1;
            }
            else if (count >= 4 && count < 8)
            {
                weight = 2;
            }
            else if (count >= 8 && count < 16)
            {
                weight = 3;
            }
            else if (count >= 16 && count < 25)
            {
                weight = 4;
            }
            index += weight;
            var item = _compoundList[_compoundList.Count - 1];
            item.NumIndex = index;
            item.UpdateNum();
            item.NewNumAni();
            NumIndexArray[item.InitX][item.InitY] = index;
            NumItemArray[item.InitX][item.InitY] = item;
            GameController.Instance.TieLieController.AddSorce(index);
            AudiosTielineMgr.Instance().PlaySound(SoundName.compound_line);
        }

        /// <summary>
        /// Sets isCompan, reloads the prefab, compacts each column downward, refills the top rows
        /// with new tiles, then saves.
        /// </summary>
        public void ReDropCreatNum()
        {
            isCompan = true;
            ResourcesDatabase.Load(_numPath, delegate (UnityEngine.Object obj)
            {
                for (int i = 0; i < 5; i++)
                {
                    //获取每列移除的数量
                    var tieNumOffest = 0;
                    // startY ends at the lowest empty row, which is where the upward walk begins.
                    int startY = 0;
                    for (int j = 0; j < 5; j++)
                    {
                        if (NumIndexArray[i][j] == 0)
                        {
                            tieNumOffest++;
                            startY = j;
                        }
                    }
                    // Each tile drops by the empty cells below it, counted on the way up.
                    var dropY = 0;
                    // Example column by row 0..4 = [a,b,empty,c,d]. The walk starts at row 2, the
                    // empty cell makes dropY 1, b moves to row 2 and a to row 1, then one new tile
                    // fills row 0.
                    for (int j = startY; j >= 0; j--)
                    {

                        if (NumItemArray[i][j] != null)
                        {
                            //不给断
                            //x和y都要变化
                            var curX = NumItemArray[i][j].InitX;
                            var curY = NumItemArray[i][j].InitY + dropY;
                            // Drops are clamped to the bottom row 4.
                            if (curY >= 5)
                            {
                                curY = 4;
                            }
                            NumItemArray[i][j].UpdatePos(curX, curY);


                            // The source cell is not emptied here. In the example it is
                            // overwritten by the next tile above or by a spawned tile.
                            NumItemArray[curX][curY] = NumItemArray[i][j];
                            NumIndexArray[curX][curY] = NumIndexArray[i][j];
                        }
                        else
                        {
                            dropY++;
                        }

                    }
                    //生成不足的
                    for (int k = 0; k < tieNumOffest; k++)
                    {
                        GameObject ball = Instantiate(obj) as GameObject;
                        ball.transform.SetParent(this.transform);
                        ball.transform.localScale = Vector3.one;
                        int index = RandomNum();
                        ball.transform.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(index).ToString();
                        ball.transform.localPosition = new Vector3((_mask.transform.localPosition.x + (150) * i), ((_mask.transform.localPosition.y - (150) * k) + 600), 0);
                        var item = ball.GetComponent<TielieNum>();
                        item.NumIndex = index;
                        item.ShowAni(k, delegate ()
                        {
                            isCompan = false;
                        });
                        NumIndexArray[i][k] = item.NumIndex;
                        NumItemArray[i][k] = item;
                        NumItemArray[i][k].InitX = i;
                        NumItemArray[i][k].InitY = k;
                    }
                }
                Save();
            });
        }

        /// <summary>
        /// 将数字设置到某个位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tielieNum"></param>
        public void SetNumPos(int x, int y, TielieNum tielieNum)
        {
            // A null tile empties the cell, storing index 0.
            NumIndexArray[x][y] = tielieNum == null ? 0 : tielieNum.NumIndex;
            NumItemArray[x][y] = tielieNum;
        }
        /// <summary>
        /// Empties the cell at (x, y).
        /// </summary>
        public void SetNumPos(int x, int y)
        {
            SetNumPos(x, y, null);
        }

        /// <summary>
        /// Reports a fail only if no two neighbouring cells hold the same non-zero index. The first
        /// loop compares vertical neighbours and the second horizontal ones. A 0 cell never
        /// matches; it only resets the comparison.
        /// </summary>
        public bool CheckIsFail()
        {

            //横竖都没有相等的
            bool isFailX = true;
            bool isFailY = true;

            int tempIndex = 0;
            for (int i = 0; i < 5; i++)
            {
                tempIndex = 0;
                for (int j = 0; j < 5; j++)
                {
                    // After a 0 the next cell becomes the new reference without being compared.
                    if (tempIndex == 0)
                    {
                        tempIndex = NumIndexArray[i][j];
                        continue;
                    }

                    if (tempIndex != NumIndexArray[i][j])
                    {
                        tempIndex = NumIndexArray[i][j];
                        continue;
                    }
                    //两个相等，X轴可以提前退出
                    isFailX = false;
                    break;
                }
            }

            for (int i = 0; i < 5; i++)
            {
                tempIndex = 0;
                for (int j = 0; j < 5; j++)
                {
                    if (tempIndex == 0)
                    {
                        tempIndex = NumIndexArray[j][i];
                        continue;
                    }

                    if (tempIndex != NumIndexArray[j][i])
                    {
                        tempIndex = NumIndexArray[j][i];
                        continue;
                    }
                    isFailY = false;
                    break;
                }
                // A row whose last compared value is 0, for example an empty cell in column 4,
                // also counts as not failed.
                if (tempIndex == 0)
                {
                    isFailX = false;
                }
            }

            if (!isFailX || !isFailY)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only up, down, left or right neighbours at distance 1 with equal NumIndex can link;
        /// diagonals are rejected.
        /// </summary>
        bool CheckIsCanDrawLine(TielieNum start, TielieNum end)
        {
            //方向是四个方向
            // 1， 横坐标相等，纵坐标间隔1
            //多次划同一条线
            if (start.InitX == end.InitX && Mathf.Abs(start.InitY - end.InitY) == 1 && start.NumIndex == end.NumIndex)
            {
                return true;
            }
            // 2 纵坐标相同，横坐标相差1
            if (start.InitY == end.InitY && Mathf.Abs(start.InitX - end.InitX) == 1 && start.NumIndex == end.NumIndex)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        ///可配置
        /// </summary>
        /// <returns></returns>
        private int RandomNum()
        {
            // Weights 40, 40 and 20 over a total of 100. The +1 keeps a zero-based pick away from
            // 0, the empty marker.
            return Utility.RandomIndex(new int[] { 40, 40, 20 }, 100) + 1;


        }

        /// <summary>
        /// 当前选中的TieneNum
        /// </summary>
        /// <param name="tielieNum"></param>
        public void SetCurTielieNum(TielieNum tielieNum)
        {
            // Sets the chain's current end tile; Update calls this on a press.
            _curTienum = tielieNum;
        }

        /// <summary>
        /// 划线
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endpos"></param>
        public void DrawLine(Transform Curtransform, Vector3 startPos, Vector3 endpos)
        {
            // Works out the line's endpoints in canvas space. Overlay canvases use the positions
            // directly; camera canvases go through screen space into the canvas plane.
            var start = Vector3.zero;
            var end = Vector3.zero;

            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                start = startPos;
                end = endpos;
            }
            else if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                var camera = canvas.worldCamera;
                var pos = RectTransformUtility.WorldToScreenPoint(camera, startPos);
                RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), pos, camera, out start);

                var pos2 = RectTransformUtility.WorldToScreenPoint(camera, endpos);
                // A pointer target is already in screen coordinates, so it skips the
                // world-to-screen step.
                if (endpos == Input.mousePosition)
                {
                    pos2 = endpos;
                }
                RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), pos2, camera, out end);
            }
            // The pivot is at the left middle, so the line starts at startPos and grows toward end
            // by width.
            Curtransform.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
            Curtransform.position = startPos;
            Curtransform.eulerAngles = new Vector3(0, 0, GetAngle(start, end));
            Curtransform.GetComponent<RectTransform>().sizeDelta = new Vector2(GetDistance(start, end), Curtransform.GetComponent<RectTransform>().sizeDelta.y);
        }

        /// <summary>
        /// Signed angle from +x. Example: dir (0,-1,0) gives Angle 90 and cross z −1, so −90.
        /// </summary>
        float GetAngle(Vector3 startPos, Vector3 endPos)
        {
            Vector3 dir = endPos - startPos;
            float angle = Vector3.Angle(Vector3.right, dir);//这个方法只能返回0-180°之内的值
            int sign = (Vector3.Cross(Vector3.right, dir).z > 0) ? 1 : -1;//注意这里的Vector3.Cross方法的计算过程，所以才会有正负值的问题
            return angle * sign;
        }

        /// <summary>
        /// Divides by the canvas scale so the width is in canvas units. Example: scale 0.5 and
        /// world distance 100 give a width of 200.
        /// </summary>
        float GetDistance(Vector3 startPos, Vector3 endPos)
        {
            return Vector3.Distance(endPos, startPos) * (1.0f / canvas.transform.localScale.x);
        }

        /// <summary>
        /// Raycasts only against the given canvas's GraphicRaycaster, which must exist, and returns
        /// the first hit or null.
        /// </summary>
        public GameObject GetOverUI(GameObject canvas)
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            canvas.GetComponent<GraphicRaycaster>().Raycast(pointer, raycastResults);
            if (raycastResults.Count > 0)
                return raycastResults[0].gameObject;
            return null;
        }

        #region 道具逻辑

        /// <summary>
        /// Starts UseItemAni_1 on every present tile in the same frame, with no delay between rows.
        /// </summary>
        public void UseItemAni()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    //每行依次播放动画
                    if (NumItemArray[j][i] != null)
                    {
                        NumItemArray[j][i].UseItemAni_1();
                    }
                }
            }
        }

        #endregion
    }
}
