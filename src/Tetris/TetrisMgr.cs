/*
 * Runs a five-column, eight-row merge-drop board: the player taps a column, the waiting tile falls
 * to the lowest free cell, and tiles with equal numbers that touch orthogonally merge into the
 * landed tile, raising its number by one and adding score. Two parallel jagged grids indexed
 * [column][row], with row 0 at the top, hold the numbers and the tile components, and every
 * placement, merge, bomb or hammer removal updates both. A landing goes from OnTrackButton to
 * StartCompand and AfterCompandMove for chained merges, then to Drop for gravity and
 * StartlistCompand. StartlistCompand repeats drops and merges until the board is still, then
 * resets the combo, saves and checks for failure. The flags _isCanDrop, _isMove, _isCompand and
 * _isFail gate input during this chain, and the board and the next tile's number persist in
 * ObscuredPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;

namespace Tetris
{
    public class TetrisMgr : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened manager.
        /// </summary>
        public static TetrisMgr Instance;
        /// <summary>
        /// Number on each cell, indexed [column][row] over 5 columns and 8 rows, row 0 being the
        /// top; 0 marks an empty cell. Save serialises this array and LoadCub reads it back, so its
        /// shape is the saved format.
        /// </summary>
        int[][] NumIndexArray = new int[][] { new int[8] , new int[8], new int[8], new int[8] , new int[8] };
        /// <summary>
        /// Tile component on each cell, kept in step with NumIndexArray; null marks an empty cell.
        /// IsOnceDrop compares its count of tiles with the children of MainTranfrom.
        /// </summary>
        TetrisCub[][] NumAssemblyArray = new TetrisCub[][] { new TetrisCub[8], new TetrisCub[8], new TetrisCub[8], new TetrisCub[8], new TetrisCub[8] };
        /// <summary>
        /// ObscuredPrefs key for the number of the waiting tile, so Init can recreate the same next
        /// tile after a reload.
        /// </summary>
        string creatNumKey = "creatNumKey";
        private int _creatNum;
        /// <summary>
        /// Cell pitch in local units: column i sits at _firstPos.x + 112 * i and row j at
        /// _firstPos.y - 108 * j, so column 4 is at x 224 and row 7 at y -360.
        /// </summary>
        float _spacingDisX = 112.0f;
        float _spacingDisY = 108.0f;
        /// <summary>
        /// Local position of the top-left cell, column 0 row 0.
        /// </summary>
        private Vector3 _firstPos = new Vector3(-224, 396);
        /// <summary>
        /// Sentinel returned by GetMovePos when the tile settles in row 0 and so has no distance to
        /// fall.
        /// </summary>
        private Vector3 _invalidLocation = new Vector3(-100000, -100000);
        /// <summary>
        /// Tile waiting above the board for the next tap; the bomb and universal items rewrite its
        /// number to -2 or -1.
        /// </summary>
        private TetrisCub _curTetrisCub;

        /// <summary>
        /// Input gates checked by OnTrackButton. _isFail starts true, so taps are ignored until
        /// Checkfail finds the top row clear, or ContinueGame or Restart clears it.
        /// </summary>
        bool _isCanDrop = true;
        bool _isFail = true;

        /// <summary>
        /// CreatTranfrom parents the waiting tile; MainTranfrom parents placed tiles, and its child
        /// count is compared with the occupied cells by IsOnceDrop.
        /// </summary>
        public Transform CreatTranfrom;
        public Transform MainTranfrom;
        bool _isMove;
        bool _isCompand;

        /// <summary>
        /// Applied to every tile by FailAni and cleared again by GiveRestart.
        /// </summary>
        public Material RemoveColorMat;
        public GameObject EffectBoomb;
        /// <summary>
        /// Merge count in the current settle chain; StartCompand raises it, it multiplies the score
        /// and picks the combo sound, and StartlistCompand resets it to 0 once the board is still.
        /// </summary>
        int countComapnd = 0;
        int _dropCount;

        /// <summary>
        /// Waits one second, then either plays the fail sequence or opens input by clearing
        /// _isFail; it does not set _isFail to true itself, since the field starts true.
        /// </summary>
        public IEnumerator Checkfail()
        {
            yield return new WaitForSeconds(1.0f);
            if(IsCheckFail())
            {
                StartCoroutine(FailAni());
            }
            else
            {
                _isFail = false;
            }
        }

        public bool IsFail
        {
            get { return _isFail; }
        }

        public void PlayFailAni()
        {
            StartCoroutine(FailAni());
        }

        /// <summary>
        /// The board has lost when any column has a tile in row 0, the top row.
        /// </summary>
        public bool IsCheckFail()
        {
            for(int i=0;i< 5;i++)
            {
                if (NumIndexArray[i][0] != 0)
                {
                    return true;
                }
            }
            return false;
        }
       


        void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // The bomb effect is instantiated once here and moved and shown by every BombClear.
            ResourcesDatabase.Load("effect/Boomb.prefab", (obj) =>
            {
                EffectBoomb = GameObject.Instantiate(obj) as GameObject;
            });
            // With the tutorial unfinished, guide step 1 starts instead of loading the saved
            // board; Start calls Init only when the guide is complete.
            if (!GameController.Instance.TetrisController.TetrisNewGuidMgr.IsCompeleteGuid)
            {
                GameController.Instance.TetrisController.TetrisNewGuidMgr.StartGuid(1);
            }
            else
            {
                Init();
            }
        }

        /// <summary>
        /// Rebuilds the saved board, then recreates the waiting tile from the stored number; 0, the
        /// default when nothing is stored, makes CreatTetrisCub pick a random one. Input opens only
        /// inside the callback, after the tile exists.
        /// </summary>
        public  void Init()
        {
            LoadCub();
            CreatTetrisCub(() =>
            {
                _isCanDrop = true;
            },ObscuredPrefs.GetInt(creatNumKey, 0));
        }

        /// <summary>
        /// Debug hook: the 1 key logs the number grid.
        /// </summary>
        void Update()
        {
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                ShowNum();
            }
        }

        /// <summary>
        /// With no saved board the grid stays empty. Each saved inner array is one column, top row
        /// first, matching the [column][row] layout Save writes; each nonzero entry becomes a tile
        /// at its cell position with InitX/InitY set to that cell, so later grid lookups from the
        /// tile find it.
        /// </summary>
        void LoadCub()
        {
            if (!ObscuredPrefs.HasKey(NumCubDataKey))
            {
                return;
            }
          
            List<int[]> nums = JsonMapper.ToObject<List<int[]>>(ObscuredPrefs.GetString(NumCubDataKey));
            ResourcesDatabase.Load("ui/prefabs/tetris/cub.prefab", (obj) =>
            {
                for(int i=0;i<nums.Count;i++)
                {
                    for(int j=0;j<nums[i].Length;j++)
                    {
                        NumIndexArray[i][j] = nums[i][j];
                        if (NumIndexArray[i][j] != 0)
                        {
                            GameObject cub = GameObject.Instantiate(obj) as GameObject;
                            cub.transform.SetParent(MainTranfrom);
                            cub.transform.localScale = Vector3.one;
                            cub.transform.localPosition = new Vector3(_firstPos.x + i * _spacingDisX, _firstPos.y - _spacingDisY * j, 0);
                            cub.GetComponent<TetrisCub>().SetNumIndex(nums[i][j]);
                            cub.GetComponent<TetrisCub>().SetNumImage();
                            UIUtility.Setactive(cub, true);
                            cub.GetComponent<TetrisCub>().InitX = i;
                            cub.GetComponent<TetrisCub>().InitY = j;
                            NumAssemblyArray[i][j] = cub.GetComponent<TetrisCub>();
                        }
                    }
                }
            });
        }

      

        /// <summary>
        /// After half a second plays the guide highlight on every placed tile and on the waiting
        /// tile; _curTetrisCub must already exist by then.
        /// </summary>
        public IEnumerator ShowGuidAni()
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        NumAssemblyArray[i][j].ShowGuidAni();
                    }
                }
            }
            _curTetrisCub.ShowGuidAni();
        }

        /// <summary>
        /// Zeroes the number of each placed tile while leaving its component in NumAssemblyArray,
        /// then hides the waiting tile's highlight.
        /// </summary>
        public IEnumerator HideGuidAni()
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        NumAssemblyArray[i][j].HideGuidAni();
                        NumIndexArray[i][j] = 0;
                    }
                }
            }
            _curTetrisCub.HideGuidAni();
        }

        public void SetIsCanDrop(bool value)
        {
            _isCanDrop = value;
        }

        /// <summary>
        /// Ends a guide step: blocks taps, hides the guide visuals and advances the guide after 0.7
        /// seconds via NextGuid.
        /// </summary>
        public void StopDrop()
        {
            _isCanDrop = false;
            StartCoroutine(HideGuidAni());
            StartCoroutine(UINewTetrisGuidView.Instance.HideAni());
            StartCoroutine(NextGuid());
        }

        public void StartDrop()
        {
            _isCanDrop = true;
        }

        IEnumerator NextGuid()
        {
            yield return new WaitForSeconds(0.7f);
            GameController.Instance.TetrisController.TetrisNewGuidMgr.NextGuid();
        }

        /// <summary>
        /// Builds a tutorial board from the guide manager's text. Splitting on both bracket
        /// characters leaves the number lists; each piece that is neither empty nor a lone double
        /// quote fills the next column from row 0, one comma-separated integer per row, and
        /// Convert.ToInt32 throws on a piece that is not a number.
        /// </summary>
        public void LoadGuidnum(int step)
        {
            string numstr = GameController.Instance.TetrisController.TetrisNewGuidMgr.GetNumStr();
            string[] nStr = numstr.Split(new char[] { '[',']'});
            int indexx = 0;
            int indexXCount = 0;
            for (int i=0;i< nStr.Length;i++)
            {
                if(!string.IsNullOrEmpty(nStr[i]) && nStr[i]!= string.Format("{0}", '"'))
                {
                    string[] xStr = nStr[i].Split(new char[] { ',' });
                    indexXCount = 0;
                    for (int j=0;j< xStr.Length;j++)
                    {
                        NumIndexArray[indexx][indexXCount] =Convert.ToInt32(xStr[j]);
                        indexXCount++;
                    }
                    indexx++;
                }
            }

            // The waiting tile and every board tile start fully transparent, images and texts
            // alike; taps open only after UINewTetrisGuidView.Show has been called for the step.
            ResourcesDatabase.Load("ui/prefabs/tetris/cub.prefab", (obj) =>
            {     
                GameObject cub = GameObject.Instantiate(obj) as GameObject;
                cub.transform.SetParent(CreatTranfrom);
                cub.transform.localScale = Vector3.one;
                cub.transform.localPosition = new Vector3(0, 520, 0);
                cub.GetComponent<TetrisCub>().SetNumIndex(GameController.Instance.TetrisController.TetrisNewGuidMgr.GetCreatNum());
                cub.GetComponent<TetrisCub>().SetNumImage();
                Image[] images0 = cub.GetComponentsInChildren<Image>();
                foreach(Image image in images0)
                {
                    image.color = new Color(1, 1, 1, 0);
                }
                var texts0 = cub.GetComponentsInChildren<Text>();
                foreach (var text in texts0)
                {
                    text.color = new Color(1, 1, 1, 0);
                }
                _curTetrisCub = cub.GetComponent<TetrisCub>();
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (NumIndexArray[i][j] != 0)
                        {
                            GameObject tileCub = GameObject.Instantiate(obj) as GameObject;
                            Image[] images = tileCub.GetComponentsInChildren<Image>();
                            foreach (Image image in images)
                            {
                                image.color = new Color(1, 1, 1, 0);
                            }
                            var texts = tileCub.GetComponentsInChildren<Text>();
                            foreach (var text in texts)
                            {
                                text.color = new Color(1, 1, 1, 0);
                            }
                            tileCub.transform.SetParent(MainTranfrom);
                            tileCub.transform.localScale = Vector3.one;
                            tileCub.transform.localPosition = new Vector3(_firstPos.x + i * _spacingDisX, _firstPos.y - _spacingDisY * j, 0);
                            tileCub.GetComponent<TetrisCub>().SetNumIndex(NumIndexArray[i][j]);
                            tileCub.GetComponent<TetrisCub>().SetNumImage();
                            UIUtility.Setactive(tileCub, true);
                            tileCub.GetComponent<TetrisCub>().InitX = i;
                            tileCub.GetComponent<TetrisCub>().InitY = j;
                            NumAssemblyArray[i][j] = tileCub.GetComponent<TetrisCub>();
                        }
                    }
                }

                UINewTetrisGuidView.Show(step);
                StartDrop();
            });
        }

        /// <summary>
        /// Hammer and universal items need at least one placed tile; with an empty board the
        /// matching tip shows and false is returned. Other item types get no tip but are refused
        /// the same way on an empty board.
        /// </summary>
        public bool IsCanuseIteml(ItemType itemType)
        {
            int num = 0;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        num++;
                    }
                }
            }
            if (num <= 0)
            {
                if (itemType == ItemType.UniversalTetrisItem) { 
                    SingBase<TipsMgr>.Instance.ShowTip("方块数量小于1,无法使用万能道具", 2.0f, 90.0f);
                }
                if (itemType == ItemType.HammerItem)
                {
                    SingBase<TipsMgr>.Instance.ShowTip("方块数量小于1,无法使用锤子道具", 2.0f, 90.0f);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// -2 is the bomb number: a landed tile with it goes to BombClear instead of the merge
        /// check.
        /// </summary>
        public void UseBoombItem()
        {
            _curTetrisCub.NumIndex = -2;
            _curTetrisCub.SetNumImage();
        }

        /// <summary>
        /// -1 is the universal number: OnTrackButton lets it land only on an occupied column, and
        /// IsCompand rewrites it to the number of the tile below.
        /// </summary>
        public void UseUnivalitem()
        {
            _curTetrisCub.NumIndex = -1;
            _curTetrisCub.SetNumImage();
        }

        /// <summary>
        /// Makes every placed tile clickable so the player can choose one to hammer.
        /// EndUseHammerItem turns this off again, and so does closing the item view (false).
        /// </summary>
        public void UseHammerItem(bool clickable = true)
        {
            // The outer loop runs over rows and the inner over columns, so the grid is indexed
            // [j][i] here.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].GetComponent<Button>().interactable = clickable;
                        NumAssemblyArray[j][i].GetComponent<Image>().raycastTarget = clickable;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the tile the player picked; clickability is switched off for every tile before the
        /// pick is removed.
        /// </summary>
        public void EndUseHammerItem(TetrisCub tetrisCub)
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (NumAssemblyArray[j][i] != null)
                    {
                        NumAssemblyArray[j][i].GetComponent<Button>().interactable = false;
                        NumAssemblyArray[j][i].GetComponent<Image>().raycastTarget = false;
                    }
                }
            }
            Debug.Log(tetrisCub.InitX + "&" + tetrisCub.InitY + ":" +tetrisCub.NumIndex);
            // Both grids are cleared at the picked cell before Drop, so gravity sees the gap.
            // Unparenting first takes the tile out of MainTranfrom's child count at once, because
            // Destroy only takes effect after the current frame and IsOnceDrop would otherwise
            // still count it.
            NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY] = null;
            NumIndexArray[tetrisCub.InitX][tetrisCub.InitY] = 0;
            tetrisCub.transform.SetParent(null);
            Destroy(tetrisCub.gameObject);
            Drop();
        }

        /// <summary>
        /// Logs the grid row by row, top row first, with the five columns across.
        /// </summary>
        void ShowNum()
        {
            string key = "";
            for (int j = 0; j < 8; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    key += NumIndexArray[i][j] + "   ";
                }
                key += "\r\n";
            }
            Debug.Log(key);
        }

        /// <summary>
        /// Spawns the waiting tile above the board at (0, 520). num 0 picks a random number with
        /// Random.Range(1, 7), which for ints gives 1 to 6; any other value is used as given. The
        /// number is stored under creatNumKey at once, so a reload shows the same tile.
        /// </summary>
        void CreatTetrisCub(Action action = null,int num = 0)
        {
            ResourcesDatabase.Load("ui/prefabs/tetris/cub.prefab", (obj) =>
            {
                GameObject cub = GameObject.Instantiate(obj) as GameObject;
                cub.transform.SetParent(CreatTranfrom);
                cub.transform.localScale = Vector3.one;
                cub.transform.localPosition = new Vector3(0, 520, 0);
                if(num == 0)
                {
                    cub.GetComponent<TetrisCub>().SetNumIndex(UnityEngine.Random.Range(1,7));
                }
                else
                {
                    cub.GetComponent<TetrisCub>().SetNumIndex(num);
                }
                cub.GetComponent<TetrisCub>().SetNumImage();
                UIUtility.Setactive(cub, true);
                _curTetrisCub = cub.GetComponent<TetrisCub>();
                _creatNum = _curTetrisCub.NumIndex;
                ObscuredPrefs.SetInt(creatNumKey, _creatNum);
                _curTetrisCub.CreatAni();
                action?.Invoke();
            });
        }

        /// <summary>
        /// True while the count of tiles in the grid differs from MainTranfrom's child count;
        /// StartlistCompand then runs another Drop instead of ending the chain.
        /// </summary>
        public bool IsOnceDrop()
        {
            int num = 0;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        num++;
                    }
                }
            }
            if (num != MainTranfrom.childCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// First occupied row in the column, searching from row 1; 7 when none is found.
        /// OnTrackButton only tests for 1, meaning the tile stops in row 0 with no fall. Row 0 is
        /// not searched because Isfull has already refused a column whose top cell is taken.
        /// </summary>
        int GetIndexEnmpty(int indexX)
        {
            for(int i=1;i< NumAssemblyArray[indexX].Length;i++)
            {
                if(NumAssemblyArray[indexX][i] != null)
                {
                    return i;
                }
            }
            return 7;
        }

        /// <summary>
        /// A column is full once its top cell, row 0, holds a tile.
        /// </summary>
        bool Isfull(int index)
        {
            if(NumAssemblyArray[index][0]!=null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the waiting tile into column index once the input, full-column and universal-item
        /// checks pass.
        /// </summary>
        public void OnTrackButton(int index)
        {
            Debug.Log(!_isCanDrop+"&"+_isMove+"&"+_isCompand+"&"+_isFail);
            //开局断定
            if (!_isCanDrop || _isMove || _isCompand || _isFail)
            {
                return;
            }
            //满列断定
            if (Isfull(index))
            {
                SingBase<TipsMgr>.Instance.ShowTip("这里没有空余的位置了", 2.0f, 90.0f);
                return;
            }
            // Kept as a local because CreatTetrisCub's callback assigns the next tile to
            // _curTetrisCub.
            var cub = _curTetrisCub;
            int num = cub.NumIndex;
            //物品断定
            if(num == -1 && NumAssemblyArray[index][7] == null)
            {
                SingBase<TipsMgr>.Instance.ShowTip("此处无法下落哦, 换个位置试试吧", 2.0f, 90.0f);
                return;
            }
            // Taps stay blocked after the next tile appears, since its callback does nothing;
            // WaitSatrtDrop, the end of StartlistCompand or StartDrop reopens them.
            _isCanDrop = false;
            CreatTetrisCub(() => { });
          
            // GetMovePos also records _curTetrisCub in the column's grids and sets its
            // InitX/InitY, so the landing cell is claimed before the fall animation. Example: in
            // column 2 with tiles in rows 5 to 7, movetime is 5 and the tile goes to row 4 at y
            // -144 + 108 = -36.
            int movetime = GetIndexEnmpty(index);
            var movePos = GetMovePos(index);
            cub.transform.SetParent(MainTranfrom);
            // The tile starts over the column at row 0's height and falls from there.
            cub.transform.localPosition = GetStartPos(index);
            // The sentinel means the landing cell is row 0. If the tile below has a different
            // number and the landed tile is neither universal nor bomb, the game fails at once:
            // the tile is recorded in row 0 and FailAni starts.
            if (movePos == _invalidLocation)
            {
                if(movetime == 1 && NumAssemblyArray[index][1].NumIndex!= cub.NumIndex && cub.NumIndex != -1 && cub.NumIndex != -2)
                {
                    AudiosTetrisMgr.Instance().PlaySound(SoundName.ponput);
                    _isFail = true;
                    NumAssemblyArray[index][0] = cub;
                    NumIndexArray[index][0] = cub.NumIndex;
                    StartCoroutine(FailAni());
                    return;
                }
                // Otherwise a row-0 landing has no distance to animate, so the target is the start
                // position.
                movePos = cub.transform.localPosition;
            }
            _isMove = true;
            Debug.Log(movetime);
            // A row-0 landing skips the fall animation and goes straight to bomb, merge or wait;
            // other landings run the same steps in the DropMove callback, adding a short shake.
            if(movetime == 1)
            {
                if (cub.NumIndex == -2)
                {
                    // Bombs never merge; BombClear removes the 3x3 block around the bomb, the bomb
                    // included.
                    StartCoroutine(BombClear(cub));
                    return;
                }
                // The universal tile gets its own sound from IsCompand, so the landing sound is
                // skipped for it.
                if(num != -1)
                { 
                    AudiosTetrisMgr.Instance().PlaySound(SoundName.ponput);
                }
                // IsCompand also turns a universal tile into the number below it before looking
                // for matching neighbours.
                if (IsCompand(cub))
                {
                    _isCompand = true;
                    _isCanDrop = false;
                    StartCoroutine(StartCompand(cub));
                }
                else
                {
                    StartCoroutine(WaitSatrtDrop());
                }
            }
            else
            {
                cub.DropMove(movePos, () =>
                {
                    _isMove = false;
                    GameController.Instance.SetMgr.ShortShake();
                    if (cub.NumIndex == -2)
                    {
                        StartCoroutine(BombClear(cub));
                        return;
                    }
                    if (num != -1)
                    {
                        AudiosTetrisMgr.Instance().PlaySound(SoundName.ponput);
                    }
                    if (IsCompand(cub))
                    {
                        _isCompand = true;
                        _isCanDrop = false;
                        StartCoroutine(StartCompand(cub));
                    }
                    else
                    {
                        StartCoroutine(WaitSatrtDrop());
                    }
                });
            }
        }


        /// <summary>
        /// Collects the tiles in the 3x3 block centred on the given cell, clipped to the 5 by 8
        /// grid; the centre tile is included when it is registered there, which a landed bomb is.
        /// </summary>
        List<TetrisCub> GetNearbyTetrisCublists(TetrisCub tetrisCub)
        {
            List<TetrisCub> cublists = new List<TetrisCub>();
            int indexX = tetrisCub.InitX;
            int indexY = tetrisCub.InitY;
            for(int x = indexX - 1;x<=indexX+1;x++)
            {
                for(int y = indexY-1;y<=indexY+1;y++)
                {
                    if (x >= 0 && x <= 4 && y>=0 && y<= 7)
                    {
                        if(NumAssemblyArray[x][y] != null && !cublists.Contains(NumAssemblyArray[x][y]))
                        {
                            cublists.Add(NumAssemblyArray[x][y]);
                        }
                    }
                }
            }
            return cublists;
        }

        /// <summary>
        /// The effect is moved and shown right away and the tiles go after 0.2 seconds. Each is
        /// cleared from both grids, hidden and unparented before Destroy so the child count stays
        /// in step; BombDrop then settles the columns.
        /// </summary>
        IEnumerator BombClear(TetrisCub tetrisCub)
        {
            AudiosTetrisMgr.Instance().PlaySound(SoundName.bomb);
            EffectBoomb.transform.position = tetrisCub.transform.position;
            UIUtility.Setactive(EffectBoomb.gameObject, true);
            List<TetrisCub> tetrisCublists = GetNearbyTetrisCublists(tetrisCub);
            yield return new WaitForSeconds(0.2f);
            while (tetrisCublists.Count>0)
            {
                NumAssemblyArray[tetrisCublists[0].InitX][tetrisCublists[0].InitY] = null;
                NumIndexArray[tetrisCublists[0].InitX][tetrisCublists[0].InitY] = 0;
                UIUtility.Setactive(tetrisCublists[0].gameObject, false);
                tetrisCublists[0].transform.SetParent(null);
                Destroy(tetrisCublists[0].gameObject);
                tetrisCublists.RemoveAt(0);
            }
            StartCoroutine(BombDrop());
        }

        /// <summary>
        /// Greys out the tiles one by one, top row first and left to right, pausing per tile and
        /// per row, then opens the fail view with the best and current scores.
        /// </summary>
        IEnumerator FailAni()
        {
            GameController.Instance.SetMgr.Shake();
            yield return  new WaitForSeconds(0.1f);
            for (int j = 0; j < 8; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        NumAssemblyArray[i][j].GetComponent<Image>().material = RemoveColorMat;
                        yield return new WaitForSeconds(0.03f);
                    }
                }
                yield return new WaitForSeconds(0.15f);
            }
            UIFailView.Show((GameController.Instance.TetrisController.TetrisHistorySorce).ToString(), (GameController.Instance.TetrisController.TetrisSorce).ToString(), UITetrisView.Instance);
            Debug.Log("游戏失败了");
            yield return null;
        }

        /// <summary>
        /// Ends a landing that merged nothing: after 0.15 seconds taps reopen, and the board is
        /// saved, or the current guide step ends during the tutorial.
        /// </summary>
        IEnumerator WaitSatrtDrop()
        {
            yield return new WaitForSeconds(0.15f);
            _isCanDrop = true;
            if (!GameController.Instance.TetrisController.TetrisNewGuidMgr.IsCompeleteGuid)
            {
                GameController.Instance.TetrisController.TetrisNewGuidMgr.EndCurGuid();
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// Row-0 position of a column.
        /// </summary>
        Vector3 GetStartPos(int index)
        {
            return new Vector3(_firstPos.x + _spacingDisX * index, _firstPos.y);
        }

        /// <summary>
        /// Scans the column from the top for its first tile and claims the cell above it for
        /// _curTetrisCub in both grids. A first tile in row 0 or row 1 yields _invalidLocation; row
        /// 0 claims nothing, while row 1 still claims row 0. An empty column claims row 7 and
        /// returns its position.
        /// </summary>
        Vector3 GetMovePos(int index)
        {
            for (int i = 0; i < NumAssemblyArray[index].Length; i++)
            {
                if (NumAssemblyArray[index][i] != null)
                {
                    if(i ==0)
                    {
                        return _invalidLocation;
                    }
                    NumAssemblyArray[index][i - 1] = _curTetrisCub;
                    NumIndexArray[index][i-1] = _curTetrisCub.NumIndex;
                    _curTetrisCub.InitX = index;
                    _curTetrisCub.InitY = i - 1;
                    if(i==0||i==1)
                    {
                        return _invalidLocation;
                    }
                    return NumAssemblyArray[index][i].transform.localPosition + new Vector3(0, _spacingDisY, 0);
                }
            }
            NumAssemblyArray[index][7] = _curTetrisCub;
            NumIndexArray[index][7] = _curTetrisCub.NumIndex;
            _curTetrisCub.InitX = index;
            _curTetrisCub.InitY = 7;
            return new Vector3(_firstPos.x + _spacingDisX * index, _firstPos.y - _spacingDisY * 7);
        }

        /// <summary>
        /// Matching neighbours: up to four orthogonally adjacent tiles with the same number,
        /// bounds-checked against columns 0 to 4 and rows 0 to 7. Diagonal tiles never count.
        /// </summary>
        List<TetrisCub> CompandList(TetrisCub tetrisCub)
        {
            List<TetrisCub> cubList = new List<TetrisCub>();
            int indexX = tetrisCub.InitX;
            int index = tetrisCub.InitY;
            int indexXL = indexX - 1;
            int indexXR = indexX + 1;
            int indexYT = index - 1;
            int indexYB = index + 1;
            if (indexXL >= 0 && NumAssemblyArray[indexXL][index] != null && NumAssemblyArray[indexXL][index].NumIndex == tetrisCub.NumIndex && !cubList.Contains(NumAssemblyArray[indexXL][index]))
            {
                cubList.Add(NumAssemblyArray[indexXL][index]);
            }
            if (indexXR <= 4 && NumAssemblyArray[indexXR][index] != null && NumAssemblyArray[indexXR][index].NumIndex == tetrisCub.NumIndex&&!cubList.Contains(NumAssemblyArray[indexXR][index]))
            {
                cubList.Add(NumAssemblyArray[indexXR][index]);
            }
            if(indexYT >=0 && NumAssemblyArray[indexX][indexYT] != null && NumAssemblyArray[indexX][indexYT].NumIndex == tetrisCub.NumIndex && !cubList.Contains(NumAssemblyArray[indexX][indexYT]))
            {
                cubList.Add(NumAssemblyArray[indexX][indexYT]);
            }
            if (indexYB <= 7 && NumAssemblyArray[indexX][indexYB] != null && NumAssemblyArray[indexX][indexYB].NumIndex == tetrisCub.NumIndex && !cubList.Contains(NumAssemblyArray[indexX][indexYB]))
            {
                cubList.Add(NumAssemblyArray[indexX][indexYB]);
            }

            return cubList;
        }

        /// <summary>
        /// True when the tile has at least one matching neighbour. A universal tile first takes the
        /// number of the tile directly below it, so this call changes the tile and later calls see
        /// the new number; with its column's bottom cell empty it shows a tip and returns false.
        /// </summary>
        public bool IsCompand(TetrisCub tetrisCub)
        {
            if(tetrisCub == null)
            {
                return false;
            }
            
            if (tetrisCub.NumIndex == -1)
            {
                if (NumAssemblyArray[tetrisCub.InitX][7] == null)
                {
                    SingBase<TipsMgr>.Instance.ShowTip("这里没有可合成的方块", 2.0f, 90.0f);
                    return false;
                }
                AudiosTetrisMgr.Instance().PlaySound(SoundName.universal);
                tetrisCub.NumIndex = NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY + 1].NumIndex;
            }

            if (CompandList(tetrisCub).Count == 0)
            {
                Debug.Log("不能合成");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 0 when no waiting tile exists yet.
        /// </summary>
        public int  CurTetrisCubNumindex()
        {
            if(_curTetrisCub == null)
            {
                return 0;
            }
            return _curTetrisCub.NumIndex;
        }

        /// <summary>
        /// Merges the matching neighbours into the given tile, which stays in place. The combo
        /// counter rises first, so chained merges score more: combo * GetObjectBallNum(number + 1)
        /// * GetObjectBallNum(neighbours - 1). For a second merge in a chain with three neighbours
        /// the factors are 2, GetObjectBallNum(number + 1) and GetObjectBallNum(2).
        /// </summary>
        IEnumerator StartCompand(TetrisCub tetrisCub)
        {
            _isCanDrop = false;
            yield return new WaitForSeconds(0.1f);
            List<TetrisCub> cubList = CompandList(tetrisCub);
           
            countComapnd++;
            GameController.Instance.TetrisController.PayComboSound(countComapnd);

            BigInteger sorce = (BigInteger)countComapnd * Utility.GetObjectBallNum(tetrisCub.NumIndex + 1) * Utility.GetObjectBallNum(cubList.Count-1);
            _isCanDrop = false;
            for (int i=0;i<cubList.Count;i++)
            {
                _isMove = true;
                var cub = cubList[i];
                // Moving tiles go to last sibling so they draw over the others as they slide into
                // the centre tile; each gets the new number and the formatted score to show.
                cub.transform.SetAsLastSibling();
                cub.CompandMove(tetrisCub.transform.localPosition, () =>
                {
                    _isMove = false;
                    _isCanDrop = false;
                    tetrisCub.GetComponentInChildren<Text>().enabled = false;
                },
                tetrisCub.NumIndex + 1,
                Utility.SwitchUnit(sorce)
                );
            }

            // Started without waiting for the move callbacks; it runs after its own 0.1-second
            // delay.
            StartCoroutine(AfterCompandMove(tetrisCub,sorce));
        }

        /// <summary>
        /// Empties the tile's cell in both grids at once, then fades it and shows the score text
        /// where it stood once the fade ends; index is passed on to FadeEffect.
        /// </summary>
        public void ClearCub(TetrisCub tetrisCub,int index,string num)
        {
            NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY] = null;
            NumIndexArray[tetrisCub.InitX][tetrisCub.InitY] = 0;

            Vector3 pos = tetrisCub.transform.localPosition;
            tetrisCub.FadeEffect(()=> {
                ShowSorce(pos,num);
            },index);
        }

        /// <summary>
        /// Takes a score label from the pool and places it under this object's parent at the given
        /// local position.
        /// </summary>
        void ShowSorce(Vector3 pos,string sorceText)
        {
            var sorceobj = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.sorce, true);
            sorceobj.transform.SetParent(this.transform.parent);
            sorceobj.transform.localScale = Vector3.one;
            sorceobj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
            sorceobj.GetComponent<Sorce>().ShowText(pos, sorceText, 50, 1.0f);
        }

        /// <summary>
        /// After a merge the centre tile's number goes up by one, it is re-registered in both grids
        /// and the score is added. It then chains: another merge if it now matches a neighbour,
        /// else a one-row fall if the cell below is empty, checked for a merge on landing, else a
        /// full Drop.
        /// </summary>
        IEnumerator AfterCompandMove(TetrisCub tetrisCub,BigInteger sorce)
        {
            yield return new WaitForSeconds(0.1f);
            tetrisCub.NumIndex++;
            GameController.Instance.TetrisController.UpdateTagetNum(tetrisCub.NumIndex);
            tetrisCub.SetNumImage();
            tetrisCub.GetComponentInChildren<Text>().enabled = true;

            NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY] = tetrisCub;
            NumIndexArray[tetrisCub.InitX][tetrisCub.InitY] = tetrisCub.NumIndex;

            GameController.Instance.TetrisController.AddSorce(sorce);

            GameController.Instance.SetMgr.ShortShake();
            if (IsCompand(tetrisCub))
            {
                _isCompand = true;
                StartCoroutine(StartCompand(tetrisCub));
            }
            else if (tetrisCub.InitY < 7 && NumIndexArray[tetrisCub.InitX][tetrisCub.InitY + 1] == 0)
            {
                _isMove = false;
                // The grids move the tile down one row before its animation starts, so later
                // lookups already see the new cell.
                tetrisCub.InitY += 1;

                NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY] = tetrisCub;
                NumIndexArray[tetrisCub.InitX][tetrisCub.InitY] = tetrisCub.NumIndex;

                NumAssemblyArray[tetrisCub.InitX][tetrisCub.InitY - 1] = null;
                NumIndexArray[tetrisCub.InitX][tetrisCub.InitY - 1] = 0;
                _isMove = true;
                AudiosTetrisMgr.Instance().PlaySound(SoundName.ponput);
                Vector3 targetpos = tetrisCub.transform.localPosition + new Vector3(0, -_spacingDisY, 0);
                tetrisCub.DropCurCubMove(targetpos, () =>
                {
                    if (IsCompand(tetrisCub))
                    {
                        _isCompand = true;
                        _isCanDrop = false;
                        StartCoroutine(StartCompand(tetrisCub));
                    }
                    else
                    {
                        Drop();
                    }
                });
            }
            else
            {
                Drop();
            }
        }

        IEnumerator BombDrop()
        {
            yield return new WaitForSeconds(0.03f);
            Drop();
        }


        /// <summary>
        /// Applies gravity to every column, then checks merges after 0.1 seconds in
        /// StartlistCompand; the queue is cleared first so only tiles queued during this pass
        /// count. Scanning each column from the bottom, an empty cell moves every tile above it
        /// down by DropTimes, and later empty cells in the same scan repeat this, so several gaps
        /// close in one pass. Example: tiles in rows 7, 6, 3 and 2 give a gap of 2 at row 5, and
        /// rows 3 and 2 move to 5 and 4.
        /// </summary>
        void Drop()
        {
            _isMove = true;
            tetrisCublist.Clear();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 7; j >= 0; j--)
                {
                    if (NumAssemblyArray[i][j] == null)
                    {
                        int tiems = DropTimes(i);
                        for (int k = j; k >= 0; k--)
                        {
                            if (NumAssemblyArray[i][k] != null)
                            {
                                TetrisCub cub = NumAssemblyArray[i][k];
                                cub.InitY += tiems;

                                NumAssemblyArray[i][k + tiems] = cub;
                                NumIndexArray[i][k + tiems] = cub.NumIndex;

                                NumAssemblyArray[i][k] = null;
                                NumIndexArray[i][k] = 0;
                                cub.DropMove(_spacingDisY * tiems,()=> { });
                            }
                        }
                    }
                }
            }
            StartCoroutine(StartlistCompand());
        }

        /// <summary>
        /// Size of the gap to close in a column. With row 7 occupied it counts the empty cells
        /// above the bottom stack and stops at the next tile; with row 7 empty it counts empty
        /// cells from the bottom up to the first tile. Example: rows 7 and 6 full, 5 and 4 empty, 3
        /// full gives 2; a column with no tiles gives 8.
        /// </summary>
        int DropTimes(int index)
        {
            int times = 0;
            TetrisCub tetrisCub = NumAssemblyArray[index][7];
           
            if (tetrisCub != null)
            {
                for (int i = 7; i >= 0; i--)
                {
                    if (NumAssemblyArray[index][i] == null)
                    {
                        times++;
                        tetrisCub = NumAssemblyArray[index][i];
                    }
                    else if (tetrisCub == null)
                    {
                        return times;
                    }
                }

            }
            else
            {
                for (int i = 7; i >= 0; i--)
                {
                    if (NumAssemblyArray[index][i] == null)
                    {
                        times++;
                    }
                    else
                    {
                        return times;
                    }
                }
            }

            return times;
        }


        /// <summary>
        /// True when any column has a gap; a column with no tiles counts too, since DropTimes
        /// returns 8 for it.
        /// </summary>
        bool IsCanDrop()
        {
            for (int i = 0; i < 5; i++)
            {
                if (DropTimes(i) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans column by column, top row first, and starts a merge on the first tile that can
        /// merge, returning true. IsCompand converts any universal tile it meets along the way.
        /// </summary>
        public  bool IsDropOnceCompand()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        if (IsCompand(NumAssemblyArray[i][j]))
                        {
                            StartCoroutine(StartCompand(NumAssemblyArray[i][j]));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Queues a tile for StartlistCompand when it has a matching neighbour; each Drop clears
        /// the queue when it starts.
        /// </summary>
        public void DropComPand(TetrisCub tetrisCub)
        {
            if (IsCompand(tetrisCub))
            {
                tetrisCublist.Add(tetrisCub);
            }
        }

        /// <summary>
        /// Runs after each Drop. With nothing queued it drops again while the tile count and
        /// MainTranfrom's child count differ, or starts any merge left on the board, or ends the
        /// turn: tiles snap to their cells, the combo and flags reset, taps reopen, and outside the
        /// tutorial the board is saved and tested for failure.
        /// </summary>
        IEnumerator StartlistCompand()
        {
            yield return new WaitForSeconds(0.1f);
            _isMove = false;
            if (tetrisCublist.Count == 0)
            {
                if (IsOnceDrop())
                {
                    Debug.Log("先下落后结束");
                    Drop();
                }
                else if (!IsDropOnceCompand())
                {
                    Homing();
                    Debug.Log("结束");
                    _dropCount = 0;
                    _isCompand = false;
                    countComapnd = 0;
                    _isCanDrop = true;
                    if (!GameController.Instance.TetrisController.TetrisNewGuidMgr.IsCompeleteGuid)
                    {
                        GameController.Instance.TetrisController.TetrisNewGuidMgr.EndCurGuid();
                    }
                    else
                    {
                        Save();
                        if (IsCheckFail())
                        {
                            _isFail = true;
                            StartCoroutine(FailAni());
                        }
                    }
                }
            }
            else
            {
                AudiosTetrisMgr.Instance().PlaySound(SoundName.ponput);
                // Merges the first queued tile; the merge settles the board again, and that Drop
                // clears the remaining queued tiles.
                StartCoroutine(StartCompand(tetrisCublist[0]));
            }
        }

        /// <summary>
        /// ObscuredPrefs key for the JSON board that Save writes and LoadCub reads.
        /// </summary>
        string NumCubDataKey = "NumCubDataKey";

        /// <summary>
        /// Writes NumIndexArray as a JSON array of five eight-entry columns, together with the
        /// waiting tile's number.
        /// </summary>
        public  void Save()
        {
            string data = JsonMapper.ToJson(NumIndexArray);
            Debug.Log(data);
            ObscuredPrefs.SetString(NumCubDataKey, data);
            ObscuredPrefs.SetInt(creatNumKey, _creatNum);
        }

        /// <summary>
        /// Reopens taps after a fail; the board and the grey material stay until GiveRestart.
        /// </summary>
        public  void ContinueGame()
        {
            _isFail = false;
        }

        /// <summary>
        /// Clears the placed tiles and both grids and reopens taps; the waiting tile under
        /// CreatTranfrom is not removed.
        /// </summary>
        public void Restart()
        {
            Utility.RemoveAllChild(MainTranfrom);
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    NumAssemblyArray[i][j] = null;
                    NumIndexArray[i][j] = 0;
                }
            }
            _isCanDrop = true;
            _isCompand = false;
            _isMove = false;
            _isFail = false;
        }

        /// <summary>
        /// Removes the fail material from every tile, undoing FailAni's grey-out without touching
        /// the grids.
        /// </summary>
        public void GiveRestart()
        {
            for (int j = 0; j < 8; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (NumAssemblyArray[i][j] != null)
                    {
                        NumAssemblyArray[i][j].GetComponent<Image>().material = null;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps back any tile whose local position differs from its cell's position, passing the
        /// grid origin and pitch to HomingMove.
        /// </summary>
        public void Homing()
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (NumAssemblyArray[i][j] != null && NumAssemblyArray[i][j].transform.localPosition != new Vector3(_firstPos.x + _spacingDisX * i, _firstPos.y - _spacingDisY * j))
                    {
                        NumAssemblyArray[i][j].HomingMove(_firstPos,_spacingDisX,_spacingDisY, null);
                    }
                }
            }
        }

        /// <summary>
        /// Tiles queued by DropComPand during a Drop; StartlistCompand merges the first one.
        /// </summary>
        List<TetrisCub> tetrisCublist = new List<TetrisCub>();
    }
}
