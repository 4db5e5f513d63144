/*
 * Runs the Tieline tutorial on a 2x2 board of number tiles. SetNumArry applies a step's
 * TielineGuidConfig row and fills the cell values that CreatNum spawns tiles for. Update then
 * tracks a press-and-drag that links equal, orthogonally adjacent tiles into _compoundList,
 * drawing one pooled line segment per tile. On release, ComponAni merges the chain into its last
 * tile and raises that tile's NumIndex. A second later, OnNEXT checks the result against the
 * step's target and merge count, and either advances the step, finishes the tutorial or plays a
 * failure animation and reopens the step. isCompan locks input from a merge until OnNEXT or the
 * failure animation releases it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tieline
{
    /// <summary>
    /// 新手引导
    /// </summary>
    public class NewGuidMgr : MonoBehaviour
    {

        /// <summary>
        /// Anchor for the board: tile positions are offsets from its local position.
        /// </summary>
        [SerializeField]
        public Transform _mask;

        /// <summary>
        /// 主画布
        /// </summary>
        public Canvas canvas;

        /// <summary>
        /// 数字容器
        /// </summary>
        public Transform NumParent;

        /// <summary>
        /// 线容器
        /// </summary>
        public Transform Linetranform;

        /// <summary>
        /// Step
        /// </summary>
        private int _step = 0;

        /// <summary>
        /// 数字物体
        /// </summary>
        string _numPath = "ui/prefabs/tieline/TielieNum.prefab";
        /// <summary>
        /// 数字2维数组
        /// </summary>
        int[][] _numArryindex = new int[][] { new int[2], new int[2] };
        /// <summary>
        /// Tile objects parallel to the cell values in _numArryindex; both are indexed
        /// [column][row], and a value of 0 marks an empty cell.
        /// </summary>
        TielieNum[][] _numArryTienum = new TielieNum[][] { new TielieNum[2], new TielieNum[2] };

        /// <summary>
        /// 线列表
        /// </summary>
        public List<TielieNum> _compoundList = new List<TielieNum>();
        /// <summary>
        /// Holds one segment per chain tile, and the last entry is the segment following the
        /// pointer, so during a drag its count equals _compoundList's.
        /// </summary>
        public List<GameObject> _lineList = new List<GameObject>();

        /// <summary>
        /// Tail of the chain while the pointer is held; null when no drag is active, which makes
        /// Update skip the hold and release handling.
        /// </summary>
        private TielieNum _curTienum;

        /// <summary>
        /// The segment currently being stretched. It is replaced with a fresh pooled object each
        /// time the chain grows or is cut back.
        /// </summary>
        [SerializeField]
        GameObject Line;

        /// <summary>
        /// 目标值
        /// </summary>
        int TagetNum = 4;

        /// <summary>
        /// 步数
        /// </summary>
        int _stepCount = 0;

        /// <summary>
        /// Guide config rows, looked up by _step for IsCanDrop and NextStepId.
        /// </summary>
        TableT<TielineGuidConfig> _tables;

        /// <summary>
        /// Merges done in the current step. OnNEXT compares it with _stepCount, and it is reset
        /// when a step restarts or advances.
        /// </summary>
        int _CurStepCount;

        /// <summary>
        /// Input lock: set when a merge starts, so Update ignores the pointer until the result is
        /// handled.
        /// </summary>
        bool isCompan;

        int _conmpletedAniCount;

        /// <summary>
        /// Replaces any inspector-assigned canvas with the dialog canvas from UIMgrBind; both
        /// raycasting and line geometry use this canvas.
        /// </summary>
        void Start()
        {
            canvas = GameController.Instance.UiMgrBind.GetComponent<UIMgrBind>().Dialog.GetComponent<Canvas>();
            _step = 1;

            _tables = TableDatabase.Load<TielineGuidConfig>("TielineGuidConfig");
        }
        #region 创建数字
        /// <summary>
        /// 创建引导数字
        /// </summary>
        /// <param name="tielineGuidConfig"></param>
        public void SetNumArry(TielineGuidConfig tielineGuidConfig)
        {
            // _step takes the row's Id, so later _tables.GetSection(_step) calls read this same
            // row.
            _step = tielineGuidConfig.Id;

            TagetNum = tielineGuidConfig.TagetNum;
            _stepCount = tielineGuidConfig.StepCount;

            if (tielineGuidConfig != null)
            {
                string strNumary = tielineGuidConfig.NumArry;
                // The string is split on '[', ',' and ']', and tokens 1 to 4 become the cells. For
                // "[1,2,3,4]" the tokens are "",1,2,3,4,"" and the cells are [0][0]=1, [1][0]=2,
                // [0][1]=3, [1][1]=4, so values are listed row by row, left to right.
                string[] strs = strNumary.Split(new char[] { '[', ',', ']' });
                _numArryindex = new int[2][]{
                    new int[]{ System.Convert.ToInt32(strs[1]),System.Convert.ToInt32(strs[3]) },
                    new int[]{ System.Convert.ToInt32(strs[2]),System.Convert.ToInt32(strs[4]) }
                };
            }
        }

        /// <summary>
        /// Loads the tile prefab asynchronously and, in the callback, spawns a tile for every
        /// non-zero cell. Each tile sits 150 units right per column and 150 down per row from the
        /// mask, so cell [1][1] is at mask +150, -150. InitX and InitY record the cell so that
        /// merges and drops can update the grids.
        /// </summary>
        public void CreatNum()
        {
            ResourcesDatabase.Load(_numPath, (obj) =>
            {
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        int numindex = _numArryindex[i][j];
                        if (numindex > 0)
                        {
                            GameObject connect = Instantiate(obj) as GameObject;
                            connect.transform.SetParent(NumParent);
                            connect.transform.localScale = Vector3.one;
                            connect.transform.localPosition = new Vector3(_mask.transform.localPosition.x + 150 * i, _mask.transform.localPosition.y - 150 * j, 0);
                            TielieNum tielie = connect.GetComponent<TielieNum>();
                            tielie.NumIndex = numindex;
                            tielie.UpdateNum();
                            tielie.Setlucency();
                            tielie.InitX = i;
                            tielie.InitY = j;
                            _numArryTienum[i][j] = tielie;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Bounces the tiles one row at a time, 0.25 s apart, since the [j][i] index puts rows in
        /// the outer loop. It then waits 0.8 s, clears the board, unlocks input, resets the merge
        /// count and reopens the guide view on the same step.
        /// </summary>
        IEnumerator FailAni()
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (_numArryTienum[j][i] != null)
                    {
                        _numArryTienum[j][i].Bounce();
                    }
                }

                yield return new WaitForSeconds(0.25f);
            }
            yield return new WaitForSeconds(0.8f);
            ClearNum();
            isCompan = false;
            _CurStepCount = 0;
            UIMgr.TryGetInstance<UITielieNewGuidView>()?.OnClose();
            UITielieNewGuidView.Show(null, _step, 0, 0);
        }

        /// <summary>
        /// After 0.4 s, moves tiles down within each column to fill cells emptied by a merge. For
        /// column j, FailCount is the number of empty cells and LastokIndex is the lowest empty
        /// row; tiles from that row upward move down by FailCount. A column with a tile in row 0
        /// and an empty row 1 gives FailCount 1 and LastokIndex 1, so the tile moves to row 1 and
        /// row 0 is cleared.
        /// </summary>
        IEnumerator CreatMapNum()
        {
            yield return new WaitForSeconds(0.4f);
            for (int j = 0; j < 2; j++)
            {
                int FailCount = 0;
                int LastokIndex = 0;
                for (int i = 0; i < 2; i++)
                {
                    if (_numArryindex[j][i] == 0)
                    {
                        FailCount++;
                        LastokIndex = i;
                    }
                }

                for (int i = LastokIndex; i >= 0; i--)
                {
                    if (_numArryTienum[j][i] != null)
                    {
                        int x = _numArryTienum[j][i].InitX;
                        int oldy = _numArryTienum[j][i].InitY;
                        int newy = oldy + FailCount;
                        _numArryTienum[j][i].UpdatePos(x, newy, null);
                        _numArryTienum[x][newy] = _numArryTienum[j][i];
                        _numArryindex[x][newy] = _numArryindex[j][i];
                        // The source cell is cleared only when the tile changed rows. In a full
                        // column FailCount is 0, so each tile is written back onto its own cell
                        // and kept.
                        if (newy != i)
                        {
                            _numArryTienum[j][i] = null;
                            _numArryindex[j][i] = 0;
                        }
                    }

                }

            }
        }
        #endregion

        public void SetCurTielieNum(TielieNum tielieNum)
        {

            this._curTienum = tielieNum;
        }

        void SetLineColor()
        {
            Line.GetComponent<Image>().color = _curTienum.ImageIcon_2.color;
        }

        /// <summary>
        /// Returns a tile's position in the chain, or 0 when it is absent; Update calls it only for
        /// tiles already in the chain.
        /// </summary>
        public int Getindex(TielieNum tielieNum)
        {
            for (int i = 0; i < _compoundList.Count; i++)
            {
                if (tielieNum == _compoundList[i])
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Cuts the chain down to index tiles but always keeps the first one. Backtracking from
        /// chain [A,B,C] onto B gives index 1 and leaves [A], so the drag resumes from A;
        /// backtracking onto A gives index 0 and also leaves [A].
        /// </summary>
        public void ClearTieLieNumList(int index)
        {

            while (_compoundList.Count > index && _compoundList.Count > 1)
            {
                _compoundList.RemoveAt(_compoundList.Count - 1);

            }
        }

        /// <summary>
        /// Removes the segments beyond index. Each is collapsed to zero width before it goes back
        /// to the pool, so a reused segment does not show a stale line.
        /// </summary>
        public void ClearTieLieList(int index)
        {

            while (_lineList.Count > index)
            {
                _lineList[_lineList.Count - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(0, _lineList[_lineList.Count - 1].GetComponent<RectTransform>().sizeDelta.y);
                SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.line, _lineList[_lineList.Count - 1]);
                _lineList.RemoveAt(_lineList.Count - 1);

            }
        }

        /// <summary>
        /// Linking needs an equal NumIndex and cells exactly one step apart horizontally or
        /// vertically; diagonal neighbours fail both tests.
        /// </summary>
        bool CheckIsCanDrawLine(TielieNum start, TielieNum end)
        {
            if (start.InitX == end.InitX && Mathf.Abs(start.InitY - end.InitY) == 1 && start.NumIndex == end.NumIndex) return true;
            if (start.InitY == end.InitY && Mathf.Abs(start.InitX - end.InitX) == 1 && start.NumIndex == end.NumIndex) return true;
            return false;
        }

        private void Update()
        {
            if (isCompan)
                return;

            // Press: a tile not yet in the chain starts one, with its own stretching segment.
            // Pressing empty space or a tile already in the chain changes nothing.
            if (Input.GetMouseButtonDown(0))
            {
                GameObject overUI = GetOverUI(canvas.gameObject);
                TielieNum tielie = overUI != null ? overUI.GetComponent<TielieNum>() : null;
                if (tielie != null)
                {
                    if (!_compoundList.Contains(tielie))
                    {
                        SetCurTielieNum(tielie);
                        AudiosTielineMgr.Instance().PlaySound(SoundName.click);
                        _compoundList.Add(_curTienum);
                        Line = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.line);
                        Line.transform.SetParent(Linetranform);
                        Line.transform.localScale = Vector3.one;
                        _lineList.Add(Line);
                        SetLineColor();
                        tielie.ClickAni();
                    }
                }
            }

            // Hold and release are handled only while a chain is active.
            if (_curTienum == null) return;

            // Hold: the current segment follows the pointer. Moving onto a tile already in the
            // chain cuts the chain back. Moving onto a linkable neighbour appends it, fixes the
            // segment between the two tile centres and starts a new segment from the neighbour.
            if (Input.GetMouseButton(0))
            {
                DrawLine(Line.transform, _curTienum.transform.position, Input.mousePosition);
                GameObject overUI = GetOverUI(canvas.gameObject);
                if (overUI != null)
                {
                    TielieNum tielie = overUI.GetComponent<TielieNum>();
                    if (tielie != null && tielie != _curTienum)
                    {
                        if (_compoundList.Contains(tielie))
                        {
                            int index = Getindex(tielie);
                            ClearTieLieNumList(index);
                            _curTienum = _compoundList[_compoundList.Count - 1];
                            // Segments are trimmed to the same index as the chain, and then one
                            // new segment is added, which keeps one segment per chain tile.
                            ClearTieLieList(index);
                            Line = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.line);
                            Line.transform.SetParent(Linetranform);
                            Line.transform.localScale = Vector3.one;
                            _lineList.Add(Line);
                            SetLineColor();
                        }
                        else if (CheckIsCanDrawLine(_curTienum, tielie))
                        {
                            tielie.ClickAni();
                            _compoundList.Add(tielie);
                            DrawLine(Line.transform, _curTienum.transform.position, overUI.transform.position);
                            _curTienum = null;
                            Line = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.line);
                            Line.transform.SetParent(Linetranform);
                            Line.transform.localScale = Vector3.one;
                            _curTienum = tielie;
                            tielie = null;
                            _lineList.Add(Line);
                            SetLineColor();
                            PayDrawlineSound();
                        }
                    }
                }
            }

            // Release: merges whatever chain was built, then collapses the segment that was
            // following the pointer.
            if (Input.GetMouseButtonUp(0))
            {
                _curTienum = null;
                ComponAni();
                Line.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Line.GetComponent<RectTransform>().sizeDelta.y);
            }
        }

        /// <summary>
        /// Raises the last tile's NumIndex by chain length: +1 for 2 to 3 tiles, +2 for 4 to 7, +3
        /// for 8 to 15, +4 for 16 to 24, and 0 otherwise. A chain of three tiles with NumIndex 2
        /// leaves the last tile at 3. The tile is written back to its cell in both grids, the
        /// step's merge count grows by one, and OnNEXT starts with the new value.
        /// </summary>
        private void CreatNewNum()
        {
            int count = _compoundList.Count;
            int oldIndex = _compoundList[_compoundList.Count - 1].NumIndex;
            int addNum = 0;
            if (count >= 2 && count < 4)
            { addNum = 1; }
            else if (count >= 4 && count < 8)
            {
                addNum = 2;
            }
            else if (count >= 8 && count < 16)
            {
                addNum = 3;
            }
            else if (count >= 16 && count < 25)
            {
                addNum = 4;
            }

            oldIndex += addNum;
            TielieNum tielie = _compoundList[_compoundList.Count - 1];
            tielie.NumIndex = oldIndex;
            tielie.UpdateNum();
            _numArryindex[tielie.InitX][tielie.InitY] = oldIndex;
            _numArryTienum[tielie.InitX][tielie.InitY] = tielie;
            _CurStepCount++;
            StartCoroutine(OnNEXT(oldIndex));
            AudiosTielineMgr.Instance().PlaySound(SoundName.compound_line);
        }

        /// <summary>
        /// Plays a combo sound chosen by chain length. Lengths 2 to 8 use combo1 to combo7 of the
        /// global AudiosMgr, lengths 9 to 12 use combo8 to combo11 of AudiosTielineMgr, and other
        /// lengths play nothing.
        /// </summary>
        private void PayDrawlineSound()
        {
            int count = _compoundList.Count;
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
        /// One second after a merge, decides the step. Success needs
        /// Utility.GetObjectBallNum(index) to equal TagetNum and exactly _stepCount merges; failure
        /// needs a different value once the merges reach _stepCount; any other case only unlocks
        /// input. With _stepCount 2, a wrong value after the first merge unlocks input, a wrong
        /// value after the second fails the step, and the target value after the first merge also
        /// only unlocks input.
        /// </summary>
        IEnumerator OnNEXT(int index)
        {
            yield return new WaitForSeconds(1.0f);

            if (Utility.GetObjectBallNum(index) == TagetNum && _stepCount == _CurStepCount)
            {
                isCompan = false;
                ClearNum();
                UIMgr.TryGetInstance<UITielieNewGuidView>()?.OnClose();

                // A positive NextStepId moves _step up by one and opens the next guide view;
                // otherwise the guide object is deactivated and the controller is told the
                // tutorial is complete.
                if (_tables.GetSection(_step).NextStepId > 0)
                {
                    _step++;
                    UITielieNewGuidView.Show(null, _step, 0, 0);
                    _CurStepCount = 0;
                }
                else
                {
                    this.gameObject.SetActive(false);
                    GameController.Instance.TieLieController.CompletedNewGuid();
                }
            }
            else if (Utility.GetObjectBallNum(index) != TagetNum && _stepCount <= _CurStepCount)
            {
                StartCoroutine(FailAni());
            }
            else
            {
                isCompan = false;
            }
        }

        /// <summary>
        /// Destroys every tile object on the board and zeroes every cell value.
        /// </summary>
        void ClearNum()
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (_numArryTienum[i][j] != null)
                    {
                        GameObject.Destroy(_numArryTienum[i][j].gameObject);
                    }
                    _numArryindex[i][j] = 0;

                }
            }
        }

        /// <summary>
        /// Sets a cell's value and drops its tile reference.
        /// </summary>
        public void SetNumIndex(int x, int y, int index)
        {
            _numArryindex[x][y] = index;
            _numArryTienum[x][y] = null;
        }

        /// <summary>
        /// Returns every segment to the pool first, and a chain of one tile or none counts as a tap
        /// and is discarded. Otherwise input is locked, and CreatNewNum updates the last tile while
        /// the list is still intact. Every other chain tile then leaves both grids and moves to the
        /// last tile's position.
        /// </summary>
        void ComponAni()
        {
            while (_lineList.Count > 0)
            {
                _lineList[0].GetComponent<RectTransform>().sizeDelta = new Vector2(0, _lineList[0].GetComponent<RectTransform>().sizeDelta.y);
                SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.line, _lineList[0]);
                _lineList.RemoveAt(0);
            }

            if (_compoundList.Count <= 1)
            {
                _compoundList.Clear();
                return;
            }

            isCompan = true;
            CreatNewNum();

            Vector3 pos = _compoundList[_compoundList.Count - 1].transform.position;
            for (int i = 0; i < _compoundList.Count - 1; i++)
            {
                _numArryTienum[_compoundList[i].InitX][_compoundList[i].InitY] = null;
                _numArryindex[_compoundList[i].InitX][_compoundList[i].InitY] = 0;
                _compoundList[i].Move(pos, () =>
                {
                });
            }


            // The chain list is emptied 0.31 s later. The drop pass, when the step allows it, runs
            // at 0.4 s on grids that were already cleared above.
            StartCoroutine( IEClearCompoundList() );

            if (_tables.GetSection(_step).IsCanDrop == 1)
            {
                StartCoroutine(CreatMapNum());
            }
        }

        IEnumerator IEClearCompoundList()
        {
            yield return new WaitForSeconds(0.31f);
            _compoundList.Clear();

        }

        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="Curtransform"></param>
        /// <param name="startPos"></param>
        /// <param name="endpos"></param>
        public void DrawLine(Transform Curtransform, Vector3 startPos, Vector3 endpos)
        {
            // Angle and length are measured in canvas coordinates. An overlay canvas uses the
            // screen positions as given, and a camera canvas converts each point to screen space
            // and back into the canvas plane. Any other render mode leaves both points at zero,
            // which gives a zero-length segment.
            Vector3 startLocalPos = Vector3.zero;
            Vector3 endLocalPos = Vector3.zero;
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                startLocalPos = startPos;
                endLocalPos = endpos;
            }
            else if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                Camera camera = canvas.worldCamera;  //计算出UI camera
                Vector2 tmpStart = RectTransformUtility.WorldToScreenPoint(camera, startPos);
                RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), tmpStart, camera, out startLocalPos);
                Vector2 tmpEnd = RectTransformUtility.WorldToScreenPoint(camera, endpos);
                // The pointer position is already in screen space, so it is used directly instead
                // of being projected again.
                if (endpos == Input.mousePosition)
                {
                    tmpEnd = endpos;
                }
                RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), tmpEnd, camera, out endLocalPos);
            }

            // A pivot at the left middle makes the segment grow from startPos toward the end point
            // as its width changes.
            Curtransform.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            Curtransform.position = startPos;
            Curtransform.eulerAngles = new Vector3(0, 0, GetAngle(startLocalPos, endLocalPos));
            Curtransform.GetComponent<RectTransform>().sizeDelta = new Vector2(GetDistance(startLocalPos, endLocalPos), Curtransform.GetComponent<RectTransform>().sizeDelta.y);
        }

        //获取角度
        private float GetAngle(Vector3 startPos, Vector3 endPos)
        {
            // The unsigned angle from the x axis is signed by the cross product's z: a target
            // straight up gives +90, and one straight down gives -90.
            Vector3 tempVec = endPos - startPos;
            float tempAngle = Vector3.Angle(Vector3.right, tempVec);
            int flag = Vector3.Cross(Vector3.right, tempVec).z > 0 ? 1 : -1;
            return tempAngle * flag;
        }

        //获取两个点的距离
        private float GetDistance(Vector3 startPos, Vector3 endPos)
        {
            // Dividing by the canvas scale turns a canvas-space distance into the RectTransform
            // width; with scale 0.5, a distance of 300 becomes a width of 600.
            return Vector3.Distance(endPos, startPos) * 1f / canvas.transform.localScale.x;
        }

        /// <summary>
        /// 获取UI
        /// </summary>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public GameObject GetOverUI(GameObject canvas)
        {
            // Raycasts only against the given canvas's GraphicRaycaster at the pointer and returns
            // the first result, or null when nothing is hit; the canvas must carry a
            // GraphicRaycaster.
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;
            GraphicRaycaster graphicRaycaster = canvas.GetComponent<GraphicRaycaster>();
            List<RaycastResult> list = new List<RaycastResult>();//UGUI射线
            graphicRaycaster.Raycast(pointer, list);
            if (list.Count != 0)
            {
                return list[0].gameObject;
            }
            else
            {
                return null;
            }
        }
    }
}
