/*
 * Runs a hexagonal merge board of 37 cells in seven rows of 4, 5, 6, 7, 6, 5 and 4, where the
 * player drags a spawned piece from the spawn area onto empty cells; a piece is either a single
 * hexagon or a linked pair. The live state is each cell Grid's Hexagon reference, while numArray
 * mirrors those numbers as the snapshot that is saved to ObscuredPrefs and reloaded by CreatGrid.
 * After a drop, IsCompand flood-fills same-number neighbours through GetBorderGrids. IECompand,
 * AfterCompandAni and IECompand_1 then chain coroutines that pull matching pieces into one cell,
 * raise its number, add score and retry until nothing merges, and CreatHexagonType spawns the next
 * piece. A cell reaching 11 clears its occupied neighbours through Compand2048Ani. A guide mode
 * builds scripted boards and pieces from HexagonGuidMgr steps before the normal board exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using System.Linq;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Threading.Tasks;
using Spine.Unity;
using Spine;
using DG.Tweening.Core;
using CodeStage.AntiCheat.Detectors;

namespace hexagon
{
    /// <summary>
    /// 2048游戏管理
    /// </summary>
    public class HexagonMgr : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler
    {
        /// <summary>
        /// Points at the board manager that most recently ran Awake, so other scripts reach it
        /// without a reference; a second instance awakening would replace it.
        /// </summary>
        public static HexagonMgr Instance;
        /// <summary>
        /// 是否能引导
        /// </summary>
        private bool isCanGuid;
        /// <summary>
        ///  方格的数字数组
        /// </summary>
        private int[] numCount = new int[] { 4, 5, 6, 7, 6, 5, 4 };

        /// <summary>
        /// 当前六边形数字数组 
        /// </summary>
        private int[][] numArray = new int[][]
        {
            new int[4], new int[5], new int[6], new int[7], new int[6], new int[5], new int[4]
        };

        /// <summary>
        /// 方格预制体数组
        /// </summary>
        private Grid[][] numPrefabs = new Grid[][] { new Grid[4], new Grid[5], new Grid[6], new Grid[7], new Grid[6], new Grid[5], new Grid[4] };

        /// <summary>
        /// 生成的六边形数组 
        /// </summary>
        private int[] _creatNum = new int[2] { 1, 1 };
        /// <summary>
        /// 生成的六边形类型
        /// </summary>
        private int numType = 0;
        /// <summary>
        /// 创建的六边形父级
        /// </summary>
        public Transform CreatTrafrom;
        /// <summary>
        /// 创建的六边形的底图
        /// </summary>
        public RectTransform CreatBg;
        /// <summary>
        /// Spawn-area image that the guide fades in and out through ShowGuid, ClsoeGuid,
        /// CreatGuidGrid and EndGuidAction.
        /// </summary>
        public Image CreatImage;
        /// <summary>
        /// Canvas of the UI view, fetched in Start; pointer positions are converted into its local
        /// space so they can be compared with the cell rects and _creatRect.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Spawn area in canvas-local coordinates, computed once in Start from CreatBg;
        /// OnPointerDown starts a drag only when the press lands inside it, so it no longer matches
        /// if CreatBg later moves or resizes.
        /// </summary>
        public Rect _creatRect;
        /// <summary>
        /// 主体父级
        /// </summary>
        public Transform Main;
        /// <summary>
        /// 当前创造的六边形
        /// </summary>
        private Hexagon _curHexagon;
        /// <summary>
        /// 当前炸弹的六边形
        /// </summary>
        private Hexagon _cuBoombrHexagon;
        /// <summary>
        /// 合成总数量
        /// </summary>
        private int _compandCount=0;

        /// <summary>
        /// 相连的相同数字的格子
        /// </summary>
        private List<Grid> gridCurs=new List<Grid>();
        /// <summary>
        /// ObscuredPrefs key for the JSON of numArray; CreatGrid treats the presence of this key as
        /// a saved game to restore.
        /// </summary>
        private string numStrDatekey = "numStrDatekey";
        /// <summary>
        /// Keys for the piece waiting in the spawn area: the JSON of _creatNum and the int numType,
        /// written together so a restore can rebuild the same piece.
        /// </summary>
        private string creatNumDateKey = "creatNumDateKey";
        private string creatNumTypeDateKey = "creatNumTypeDateKey";

        /// <summary>
        /// Set by a press inside the spawn area and cleared by the first OnDrag, so on release it
        /// is still true only for a tap without movement, which OnPointerUp turns into a pair
        /// rotation.
        /// </summary>
        private bool _isClick;
        /// <summary>
        /// True from a press inside the spawn area until release; while it is set, IsCanClickBtn
        /// and IsCanUseItem refuse, so buttons and items can't replace the piece being dragged.
        /// </summary>
        private bool IsDag;
        /// <summary>
        /// Held true while the 0.2 s rotation tween of ExchangHexagonPos runs; every pointer
        /// handler returns early while it is set.
        /// </summary>
        private bool _isRoate;
        /// <summary>
        /// Set by Checkfail when no empty cell is left; the pointer handlers ignore input until
        /// Checkfail, Fail, FailInit or ResStart clears it.
        /// </summary>
        private bool _isfail;

        /// <summary>
        /// Assigned in Awake rather than Start so Instance is already set before any component's
        /// Start runs.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// _canvas must be assigned before GetCurPutDownRect, because the spawn rect is converted
        /// into that canvas's space. While the guide is unfinished the guide manager gets the
        /// current step and CreatGrid is reached through EndGuid instead; otherwise the board is
        /// built or restored right away. The bomb animation pool is primed with three instances for
        /// Compand2048Ani.
        /// </summary>
        void Start()
        {
            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            _creatRect = GetCurPutDownRect();
            if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid == false)
            {
                GameController.Instance.HexagonController.HexagonGuidMgr.StartGuide(GameController.Instance.HexagonController.HexagonGuidMgr.GetStep());
            }
            else
            {
                CreatGrid();
            }
            ResourcesDatabase.Load("ani/anitrecources/prefabs/boomb.prefab", (obj) =>
            {
                SingBase<PoolMgr>.Instance.InitPool(PoolType.hexagonBoombAni, obj as GameObject, 3);
            });
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// 创建格子
        /// </summary>
        private void CreatGrid()
        {
            // A saved snapshot can exist only after the guide is finished, because every write to
            // numStrDatekey is gated on IsCompletedGuid; restoring loads the board numbers, the
            // waiting piece's numbers and its type.
            if (ObscuredPrefs.HasKey(numStrDatekey))
            {
                numArray = JsonMapper.ToObject<int[][]>(ObscuredPrefs.GetString(numStrDatekey));
                _creatNum= JsonMapper.ToObject<int[]>(ObscuredPrefs.GetString(creatNumDateKey));
                numType = ObscuredPrefs.GetInt(creatNumTypeDateKey);
                ResourcesDatabase.Load("ui/prefabs/hexagon/Grid.prefab", (obj) =>
                {
                    GameObject origin = obj as GameObject;
                    for (int i = 0; i < 7; i++)
                    {
                        for (int j = 0; j < numCount[i]; j++)
                        {
                            GameObject gridGameobj = GameObject.Instantiate(origin);
                            gridGameobj.transform.SetParent(Main);
                            gridGameobj.transform.localScale = Vector3.one;
                            // Cells sit 104 units apart, each row is shifted left by 52 for every
                            // cell it has beyond 4 so rows centre on x = 0, and rows step down by
                            // 90. For example row 0 gets x = -156, -52, 52, 156 at y = 403, and
                            // row 3 runs from x = -312 to 312 at y = 403 - 270 = 133.
                            gridGameobj.transform.localPosition = new Vector3(-156 + j * 104 - (numCount[i] - 4) * 52, 403 - i * 90);
                            Grid grid = gridGameobj.GetComponent<Grid>();
                            // IntX is the row and IntY the index within that row; every neighbour
                            // rule in this class depends on this convention.
                            grid.IntX = i;
                            grid.IntY = j;
                            numPrefabs[i][j] = grid;
                            Debug.Log(numArray[i][j]);
                            // Zero marks an empty cell in the snapshot, so only positive numbers
                            // get a hexagon rebuilt.
                            if (numArray[i][j] > 0)
                            {
                                CreatHexagonInMap(numPrefabs[i][j], numArray[i][j]);
                            }
                        }
                    }
                });
                // Checks for a full board one second after the restore, so a saved game that was
                // already lost shows the fail view straight away.
                StartCoroutine(FailInit());
                // Rebuilds the piece that was waiting in the spawn area when the game was saved,
                // with its saved type and numbers.
                CreatHexagon(numType, _creatNum);
            }
            else
            {
                // Fresh game: same cell layout as the restore branch, but every cell starts empty
                // and numArray keeps its zeros.
                ResourcesDatabase.Load("ui/prefabs/hexagon/Grid.prefab", (obj) =>
                {
                    GameObject origin = obj as GameObject;
                    for (int i = 0; i < 7; i++)
                    {
                        for (int j = 0; j < numCount[i]; j++)
                        {
                            GameObject gridGameobj = GameObject.Instantiate(origin);
                            gridGameobj.transform.SetParent(Main);
                            gridGameobj.transform.localScale = Vector3.one;
                            gridGameobj.transform.localPosition = new Vector3(-156 + j * 104 - (numCount[i] - 4) * 52, 403 - i * 90);
                            Grid grid = gridGameobj.GetComponent<Grid>();
                            grid.IntX = i;
                            grid.IntY = j;
                            numPrefabs[i][j] = grid;
                        }
                    }
                });
                // The first piece of a fresh game is always a single hexagon numbered 1.
                CreatHexagon();
            }
        }

        /// <summary>
        /// 使用合成道具
        /// </summary>
        public void UseItemBoombHexagon()
        {
            // Replaces the waiting piece with a single piece numbered 11 that is marked as an
            // item. Dropping a piece numbered 11 is caught in OnPointerUp, which runs
            // Compand2048Ani to clear it together with every occupied neighbour and then spawns a
            // new piece.
            Utility.RemoveAllChild(CreatTrafrom);
            ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
            {
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.SetParent(CreatTrafrom);
                go.transform.localScale = Vector3.one;
                // -346 is the spawn slot's local y used by every spawn path here except
                // CreatHexagon(), which uses -343.
                go.transform.localPosition = new Vector3(0, -346f, 0);
                Hexagon hexagon = go.GetComponent<Hexagon>();
                hexagon.NumIndex = 11;
                hexagon.SetColor();
                hexagon.Type = 0;
                hexagon.CreatAni();
                _curHexagon = hexagon;
                _curHexagon.TypeObj = TypeObj.Item;

            });
        }
        /// <summary>
        /// 使用刷新道具
        /// </summary>
        public void UseItemReshHexagon()
        {
            // Discards the waiting piece and draws a new type through RandomCreatType, so the
            // replacement is a type that still fits somewhere, or a single piece once seven or
            // fewer cells are empty; CreatHexagonType also saves and runs the fail check.
            AudiosHexagonMgr.Instance().PlaySound(SoundName.ponput);
            Utility.RemoveAllChild(CreatTrafrom);
            CreatHexagonType(RandomCreatType());
        }

        /// <summary>
        /// 当前是否可以点击
        /// </summary>
        /// <returns></returns>
        public bool IsCanClickBtn()
        {
            // Buttons are blocked only while a drag is in progress.
            if (IsDag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Items need both no active drag and a non-null _cuBoombrHexagon.
        /// </summary>
        public bool IsCanUseItem()
        {
            if (IsDag)
            {
                return false;
            }

            if (_cuBoombrHexagon == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 创建六边形 
        /// </summary>
        private void CreatHexagon()
        {
            // Skips spawning when the spawn area already holds a piece, so a repeated call can't
            // stack two pieces. Setting isCanGuid here is what lets OnPointerDown accept presses
            // on the new piece.
            ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
            {
                if (CreatTrafrom.childCount > 0)
                {
                    return;
                }
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.SetParent(CreatTrafrom);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(0, -343f, 0);
                Hexagon hexagon = go.GetComponent<Hexagon>();
                var num = 1;
                hexagon.NumIndex = num;
                hexagon.SetColor();
                hexagon.Type = 0;
                _curHexagon = hexagon;
                isCanGuid = true;
            });
        }

        /// <summary>
        /// 创建六边形 
        /// </summary>
        private void CreatHexagon(int type, int[] nums)
        {
            // Used by the restore path to rebuild the saved piece without saving or running the
            // fail check, which CreatHexagonType would do.
            CreatHexagonTypeInt(type, nums);
        }

        private void ReMoveCreatHexagon()
        {
        }

        /// <summary>
        /// Type 0 builds one hexagon from nums[0]; types 1, 2 and 3 load a pair prefab whose two
        /// children take nums[0] and nums[1], so nums must hold two entries for them. Child 0
        /// becomes _curHexagon, and the drag and placement code reaches the pair through it.
        /// </summary>
        private void CreatHexagonTypeInt(int type, int[] nums)
        {
            if (type == 0)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
                {
                    ReMoveCreatHexagon();
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    Hexagon hexagon = go.GetComponent<Hexagon>();
                    var num = nums[0];
                    hexagon.NumIndex = num;
                    hexagon.SetColor();
                    hexagon.Type = 0;
                    hexagon.CreatAni();
                    _curHexagon = hexagon;
                    isCanGuid = true;
                });
            }
            else if (type == 1)
            {
                // Type 1 pair: PutGridIn puts its second hexagon in the cell below-right of the
                // anchor cell.
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_1.prefab", (obj) =>
                {
                    ReMoveCreatHexagon();
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var nums1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = nums1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 1;

                    var nums2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = nums2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 1;

                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();
                    if (nums1 == nums2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }

                    isCanGuid = true;
                });
            }
            else if (type == 2)
            {
                // Type 2 pair: the second hexagon goes to the cell below-left of the anchor cell.
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_2.prefab", (obj) =>
                {
                    ReMoveCreatHexagon();
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var nums1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = nums1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 2;

                    var nums2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = nums2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 2;

                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();

                    if (nums1 == nums2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    } else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                    isCanGuid = true;
                });
            }
            else if (type == 3)
            {
                // Type 3 pair: the second hexagon goes to the next cell to the right in the same
                // row.
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_3.prefab", (obj) =>
                {
                    ReMoveCreatHexagon();
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var nums1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = nums1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 3;

                    var nums2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = nums2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 3;

                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();
                    if (nums1 == nums2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                    isCanGuid = true;
                });
            }
        }

        /// <summary>
        /// 在地图中创建六边形
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="numIndex"></param>
        private void CreatHexagonInMap(Grid grid,int numIndex)
        {
            // Restores one saved number onto a cell: the hexagon is created under the spawn area
            // with the usual scale, then reparented to the cell and registered as grid.Hexagon
            // before SetHexagon. It is never made _curHexagon, so it can't be dragged.
            ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
            {
                ReMoveCreatHexagon();
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.SetParent(CreatTrafrom);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(0, -346f, 0);
                go.GetComponent<Hexagon>().NumIndex = numIndex;
                go.GetComponent<Hexagon>().SetColor();
                go.GetComponent<Hexagon>().Type = 0;
                go.transform.SetParent(grid.transform);
                grid.Hexagon = go.GetComponent<Hexagon>();
                grid.SetHexagon();
            });
        }

        /// <summary>
        /// Returns the spawn area as a rect in canvas-local space. The origin is the bottom-left
        /// world corner (index 0 of GetWorldCorners) converted with WorldToCanvasPos, and the size
        /// is CreatBg's own rect width and height.
        /// </summary>
        public Rect GetCurPutDownRect()
        {

            float width = CreatBg.transform.GetComponent<RectTransform>().rect.width;
            float height = CreatBg.transform.GetComponent<RectTransform>().rect.height;
            Vector3[] corners = new Vector3[4];
            CreatBg.GetComponent<RectTransform>().GetWorldCorners(corners);
            return new Rect(WorldToCanvasPos(_canvas, corners[0]), new Vector2(width, height));
        }
        /// <summary>
        /// Passes the given world position as the screen point and returns the matching local point
        /// in the canvas rect.
        /// </summary>
        private Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
        {
            Vector2 viewPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, canvas.GetComponent<Camera>(), out viewPos);
            return viewPos;
        }

        /// <summary>
        /// 检测当前位置是否在格子内
        /// </summary>
        /// <returns></returns>
        private Grid CheckInGrid()
        {
            // Returns the first cell, scanning row by row, whose Rect contains the probe point, or
            // null when the point lies over no cell. A single piece probes with its own local
            // position. A pair probes with its parent's local position plus a fixed offset per
            // type: (-30, 40) for type 1, (30, 40) for type 2 and (-50, 0) for type 3.
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < numCount[i]; j++)
                {
                    if (_curHexagon.Type == 0)
                    {
                        if (CheckPointIntRect(numPrefabs[i][j].Rect, _curHexagon.transform.localPosition))
                        {
                            return numPrefabs[i][j];
                        }
                    }
                    else
                    {
                        // During a drag a pair moves its parent rather than the child, so the
                        // probe point is taken from the parent.
                        Vector3 pos = Vector3.zero;
                        if (_curHexagon.Type == 1)
                        {
                            pos = _curHexagon.transform.parent.localPosition + new Vector3(-30, 40);
                        } else if (_curHexagon.Type == 2)
                        {
                            pos = _curHexagon.transform.parent.localPosition + new Vector3(30,40);
                        }
                        else if (_curHexagon.Type == 3)
                        {
                            pos = _curHexagon.transform.parent.localPosition + new Vector3(-50, 0);
                        }
                        if (CheckPointIntRect(numPrefabs[i][j].Rect, pos))
                        {
                            return numPrefabs[i][j];
                        }
                    }
                }
            }
            return null;
        }

        

        /// <summary>
        /// Input is ignored while the pair rotates, after a loss, while isCanGuid is false, or when
        /// the spawn area is empty. Only a press inside _creatRect, converted to canvas-local space
        /// with the canvas's world camera, arms both the tap flag and the drag flag; a press
        /// elsewhere leaves both false, so the later drag and release events do nothing.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isRoate)
            {
                return;
            }
            if (_isfail)
            {
                return;
            }
            if (!isCanGuid)
            {
                return;
            }
            if (CreatTrafrom.childCount == 0)
            {
                return;
            }
            Vector2 pos;
            Vector2 Screenpos = eventData.position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.GetComponent<RectTransform>(), Screenpos, _canvas.worldCamera, out pos);
            if (CheckPointIntRect(_creatRect, pos))
            {
                _isClick = true;
                Debug.Log("&&&&&&&&&&");
                IsDag = true;
            }
            else
            {
                Debug.Log("************************");
            }
        }


        /// <summary>
        /// Follows the pointer only while a drag is armed, and each call recomputes the cell
        /// highlight from scratch.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (_isRoate)
            {
                return;
            }
            if (!isCanGuid)
            {
                return;
            }
            if (_isfail)
            {
                return;
            }
            Vector2 pos;
            Vector2 Screenpos = eventData.position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.GetComponent<RectTransform>(), Screenpos, _canvas.worldCamera, out pos);
            if (IsDag)
            {
                // Any movement turns the gesture into a drag, so the release won't rotate the
                // pair.
                _isClick = false;
                if (_curHexagon.Type == 0)
                {
                    // The piece sits 110 units above the pointer, and a pair moves through its
                    // parent so both hexagons stay together. Example: a pointer at (20, -300) puts
                    // the piece at (20, -190).
                    _curHexagon.transform.localPosition = pos + new Vector2(0, 110);
                }
                else
                {
                    _curHexagon.transform.parent.localPosition = pos + new Vector2(0, 110);
                }

                // Cells are highlighted only over an empty cell that fits the whole piece;
                // otherwise every highlight is reset, so no mask is left on the cell from the
                // previous call.
                var mGrid = CheckInGrid();
                if (mGrid != null && mGrid.Hexagon == null)
                {
                    if (IsCanPut(_curHexagon.Type, mGrid))
                    {
                        ShowGridMask(_curHexagon.Type, mGrid);
                    }
                    else
                    {
                        CloseAllGrid();
                    }
                }
                else
                {
                    CloseAllGrid();
                }
            }

        }


        /// <summary>
        /// A tap rotates a pair and ends the gesture. A drop ends the drag, then either places the
        /// piece and starts the merge logic or sends the piece back to the spawn slot.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isRoate)
            {
                return;
            }
            if (_isfail)
            {
                return;
            }
            if (_isClick)
            {
                // The rotation runs only when the tapped piece has a NextHexagon; otherwise the
                // tap just clears both flags.
                if (_curHexagon.NextHexagon != null)
                {
                    ExchangHexagonPos();
                }
                _isClick = false;
                IsDag = false;
                return;
            }
            if (!isCanGuid)
            {
                return;
            }
            if (IsDag)
            {
                IsDag = false;
                // The cell is recomputed from the final position rather than taken from the last
                // OnDrag, so the drop is decided by where the piece actually ends up.
                Grid mGrid = CheckInGrid();

                if (mGrid != null && mGrid.Hexagon == null)
                {

                    if (IsCanPut(_curHexagon.Type, mGrid))
                    {
                        AudiosHexagonMgr.Instance().PlaySound(SoundName.ponput);
                        GameController.Instance.SetMgr.ShortShake();
                        //放置 关闭遮罩 放置到格子中 再生成随机新算子
                        _curHexagon.CloseMask();
                        // Both halves of a pair land on the board, so the partner's mask is closed
                        // as well.
                        if (_curHexagon.NextHexagon != null)
                        {
                            _curHexagon.NextHexagon.GetComponent<Hexagon>().CloseMask();
                        }
                        // type and the pair container are read before reparenting, because
                        // afterwards _curHexagon.transform.parent is the cell; PutGridIn also
                        // resets the anchor's Type to 0.
                        var type = _curHexagon.Type;
                        var parentObj = _curHexagon.transform.parent.gameObject;
                        mGrid.Hexagon = _curHexagon;
                        _curHexagon.transform.SetParent(mGrid.transform);
                        mGrid.SetHexagon();
                        CloseAllGrid();
                        // A piece numbered 11 (the item from UseItemBoombHexagon) doesn't merge:
                        // it clears itself and every occupied neighbour without the prize view,
                        // and a new piece is drawn.
                        if (mGrid.Hexagon.NumIndex==11)
                        {
                            Compand2048Ani(mGrid,false);
                            CreatHexagonType(RandomCreatType());
                        }
                        else
                        {
                            //放置以后  将另一个放置到格子中
                            Grid otherGrid = PutGridIn(type, mGrid);
                            // Cleared only after PutGridIn, which still needs its NextHexagon; no
                            // piece is waiting until CreatHexagonType assigns the next one.
                            _curHexagon = null;


                            //判断这两个六边形哪个可以合成
                            //两个都不能合成 
                            //或者只有一个能合成
                            //两个都能合成 判断哪个数字大 先合成哪个
                            //如果一样大 
                            //判断这两个六边形横竖能不能合成

                            if (otherGrid != null)
                            {
                                Debug.Log(parentObj.name);
                                // Both hexagons have been reparented to cells, so the pair's
                                // container object is destroyed.
                                Destroy(parentObj);
                                Debug.Log("副座标:" + otherGrid.IntX +"&"+ otherGrid.IntY);
                                //能放置
                                //检测地图
                                if (IsCompand(otherGrid) == false && IsCompand(mGrid) == false)
                                {
                                    //都不能合成
                                    CreatHexagonType(RandomCreatType());
                                }
                                else
                                {
                                    // With two placed pieces the lower number is merged first, and
                                    // the other cell is passed on as gridLast so IECompand_1
                                    // retries it when the first chain runs dry. Example: anchor 5
                                    // and partner 3, both mergeable, merge the partner's group
                                    // first and check the anchor afterwards.
                                    if (mGrid.Hexagon.NumIndex > otherGrid.Hexagon.NumIndex)
                                    {
                                        //当前比副大
                                        //检测副的
                                        if (IsCompand(otherGrid))
                                        {
                                            Debug.Log("副的能合成");
                                            //能合成 检测高级数字的 到低级数字的相同数字的格子
                                            StartCoroutine(IECompand(otherGrid, mGrid));
                                        }
                                        else
                                        {
                                            //副的不能合成 检测 当前是否能合成
                                            if (IsCompand(mGrid))
                                            {
                                                StartCoroutine(IECompand(mGrid, otherGrid));
                                            }
                                        }
                                    }
                                    else if (mGrid.Hexagon.NumIndex == otherGrid.Hexagon.NumIndex)
                                    {
                                        //优先合成
                                        if (mGrid.Hexagon.Mask != null)
                                        {
                                            // On equal numbers, the cell whose hexagon has a
                                            // non-null Mask is merged first, with the other cell
                                            // passed as the follow-up.
                                            if (IsCompand(mGrid))
                                            {
                                                StartCoroutine(IECompand(mGrid, otherGrid));
                                            }
                                        }
                                        else if (otherGrid.Hexagon.Mask != null)
                                        {
                                            if (IsCompand(otherGrid))
                                            {
                                                StartCoroutine(IECompand(otherGrid, mGrid));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //检测当前是否能合成
                                        if (IsCompand(mGrid))
                                        {
                                            StartCoroutine(IECompand(mGrid, otherGrid));
                                        }
                                        else
                                        {
                                            //当前的不能合成 检测 副的是否能合成
                                            if (IsCompand(otherGrid))
                                            {
                                                StartCoroutine(IECompand(otherGrid, mGrid));
                                            }
                                        }
                                    }

                                }

                            }
                            else
                            {
                                //不能放置
                                if (!IsCompand(mGrid))
                                {
                                    // A single piece that merges nothing. During the guide, when
                                    // the step doesn't expect a merge next, input is locked and
                                    // ClsoeGuid runs once the next piece has been spawned;
                                    // otherwise play continues with a new piece.
                                    var guidMgr = GameController.Instance.HexagonController.HexagonGuidMgr;
                                    if (guidMgr.IsCompletedGuid == false && guidMgr.GetIsComapdnNext()== false)
                                    {
                                        isCanGuid = false;
                                        CreatHexagonType(RandomCreatType(), () =>
                                        {
                                            ClsoeGuid();
                                        });
                                    } else
                                    {
                                        CreatHexagonType(RandomCreatType());
                                    }
                                }
                                else
                                {
                                    // A single piece with at least two connected same-number cells
                                    // starts the merge chain with no follow-up cell.
                                    StartCoroutine(IECompand(mGrid));
                                }

                            }
                        }
                    }
                    else
                    {
                        // The partner cell is off the board or occupied, so highlights are cleared
                        // and the piece goes back to the spawn slot.
                        CloseAllGrid();
                        ReturnCreatPos(_curHexagon.Type);
                    }
                }
                else
                {
                    // Dropped off the board or onto an occupied cell.
                    CloseAllGrid();
                    ReturnCreatPos(_curHexagon.Type);
                }
            }

        }

        public void OnEndDrag(PointerEventData eventData)
        {


        }

        /// <summary>
        /// 显示可放置的格子遮罩
        /// </summary>
        /// <param name="type"></param>
        /// <param name="grid"></param>
        private void ShowGridMask(int type, Grid grid)
        {
            // Highlights the anchor cell through CloseAllGrid(grid), which resets every other cell
            // in the same pass, then highlights the partner cell using the same offsets as
            // PutGridIn. It indexes numPrefabs without bounds checks, so callers run IsCanPut
            // first, as OnDrag does.
            int X = grid.IntX;
            int Y = grid.IntY;
            if (_curHexagon.Type == 0)
            {
                CloseAllGrid(grid);
               
                Debug.Log("碰上了");

            }
            else if (_curHexagon.Type == 3)
            {
                int X1 = X;
                int Y1 = Y + 1;
                
                CloseAllGrid(grid);
                UIUtility.SetSprite(numPrefabs[X1][Y1].GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
            }
            else if (_curHexagon.Type == 1)
            {
                if (X < 3)
                {
                    int X1 = X + 1;
                    int Y1 = Y + 1;
                    CloseAllGrid(grid);
                    UIUtility.SetSprite(numPrefabs[X1][Y1].GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
                }
                else
                {
                    int X2 = X + 1;
                    int Y2 = Y;
                    CloseAllGrid(grid);
                    UIUtility.SetSprite(numPrefabs[X2][Y2].GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
                }
            }
            else if (_curHexagon.Type == 2)
            {
                if (X < 3)
                {
                    int X1 = X + 1;
                    int Y1 = Y;
                    CloseAllGrid(grid);
                    UIUtility.SetSprite(numPrefabs[X1][Y1].GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
                }
                else
                {
                    int X2 = X + 1;
                    int Y2 = Y - 1;
                    CloseAllGrid(grid);
                    UIUtility.SetSprite(numPrefabs[X2][Y2].GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
                }
            }
        }


        /// <summary>
        /// 关闭所有的格子
        /// </summary>
        /// <param name="grid">除了该格子 其余的都关闭格子遮罩</param>
        private void CloseAllGrid(Grid grid=null)
        {
            // With no argument every cell gets the plain sprite; with a grid, that one cell gets
            // the highlight sprite and all others the plain one, so an earlier highlight is
            // cleared in the same pass.
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numCount[i]; j++)
                {
                    if (grid != null)
                    {
                        if (grid.IntX == i && grid.IntY == j)
                        {
                            UIUtility.SetSprite(grid.GetComponent<Image>(), EImagePath.icon, "Hexagon_p");
                        }
                        else
                        {
                            UIUtility.SetSprite(numPrefabs[i][j].GetComponent<Image>(), EImagePath.icon, "Hexagon");
                        }
                    }
                    else
                    {
                        UIUtility.SetSprite(numPrefabs[i][j].GetComponent<Image>(), EImagePath.icon, "Hexagon");
                    }

                }
            }
        }

        /// <summary>
        /// 如果是横向或者斜向类型的六边形   放完以后需要将 另一个放置带对应格子中
        /// </summary>
        /// <returns></returns>
        private Grid PutGridIn(int type, Grid grid)
        {
            // Returns null for a single piece. For a pair it puts NextHexagon into the partner
            // cell and returns that cell, and the offsets depend on whether the anchor row lies
            // above the middle row, since rows grow longer down to row 3 and shorter after it.
            // Example: type 1 anchored at (1, 2) puts the partner at (2, 3), and anchored at (4,
            // 2) at (5, 2); both are below-right on screen.
            if (type == 0)
            {
                return null;
            }
            int x = grid.IntX;
            int y = grid.IntY;
            int X = x;
            int Y = y;
            if (type == 1)
            {
                if (x < 3)
                {
                    X = x + 1;
                    Y = y + 1;
                }
                else
                {
                    X = x + 1;
                    Y = y;
                }
            }
            else if (type == 2)
            {
                if (x < 3)
                {
                    X = x + 1;
                    Y = y;
                }
                else
                {
                    X = x + 1;
                    Y = y - 1;
                }

            }
            else if (type == 3)
            {
                X = x;
                Y = y + 1;
            }
            numPrefabs[X][Y].Hexagon = _curHexagon.NextHexagon.GetComponent<Hexagon>();
           _curHexagon.NextHexagon.transform.SetParent(numPrefabs[X][Y].transform);
            numPrefabs[X][Y].SetHexagon();
            // Once on the board both hexagons are marked single, since they no longer belong to a
            // pair.
            _curHexagon.Type = 0;
            numPrefabs[X][Y].Hexagon.Type = 0;
            return numPrefabs[X][Y];
        }
        /// <summary>
        /// 没有放置成功 回到创建的位置
        /// </summary>
        /// <param name="type"></param>
        private void ReturnCreatPos(int type)
        {
            // A single piece is moved itself and a pair through its parent container, matching how
            // OnDrag moved it; any other type leaves the piece where it was dropped.
            switch (type)
            {
                case 0:
                    _curHexagon.transform.localPosition = new Vector3(0, -346f, 0);
                    break;
                case 1:
                    _curHexagon.transform.parent.localPosition = new Vector3(0, -346f, 0);
                    break;
                case 2:
                    _curHexagon.transform.parent.localPosition = new Vector3(0, -346f, 0);
                    break;
                case 3:
                    _curHexagon.transform.parent.localPosition = new Vector3(0, -346f, 0);
                    break;
            }
        }


        /// <summary>
        /// Wrapper over Utility.CheckPointIntRect, used for both the cell and the spawn-area hit
        /// tests.
        /// </summary>
        public bool CheckPointIntRect(Rect rect, Vector2 pos)
        {
            if (Utility.CheckPointIntRect(rect, pos))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 当前是否能放置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="grid"></param>
        public bool IsCanPut(int type, Grid grid)
        {
            // A single piece fits any cell; callers check that the cell itself is empty. A pair
            // fits only if its partner cell, found with the same offsets as PutGridIn, exists and
            // is empty. Example: type 3 at (0, 3) needs (0, 4), but row 0 has only 4 cells, so it
            // fails; type 1 at (6, 0) needs a row 7, which doesn't exist.
            if (type == 0)
            {
                return true;
            }
            int x = grid.IntX;
            int y = grid.IntY;
            if (type == 3)
            {
                int X1 = x;
                int Y1 = y + 1;
                if (Y1 < numCount[X1] && numPrefabs[X1][Y1].Hexagon == null)
                {
                    return true;
                }
            }
            else if (type == 1)
            {
                // Above the middle the next row is one cell longer, so index y + 1 always exists
                // there and only occupancy decides.
                if (x < 3)
                {
                    int X2 = x + 1;
                    int Y2 = y + 1;
                    if (X2 < numCount.Length && X2 < numCount.Length && Y2 < numCount[X2] && numPrefabs[X2][Y2].Hexagon == null)
                    {
                        return true;
                    }
                }
                else if (x >= 3)
                {
                    int X3 = x + 1;
                    int Y3 = y;
                    if (X3 < numCount.Length && Y3 < numCount[X3] && numPrefabs[X3][Y3].Hexagon == null)
                    {
                        return true;
                    }
                }

            }
            else if (type == 2)
            {
                if (x < 3)
                {
                    int X4 = x + 1;
                    int Y4 = y;
                    if (X4 < numCount.Length && Y4 < numCount[X4] && numPrefabs[X4][Y4].Hexagon == null)
                    {
                        return true;
                    }
                }
                else if (x >= 3)
                {
                    // Y5 >= 0 rejects the left-most cell of a lower row, which has no below-left
                    // neighbour in the shorter row beneath.
                    int X5 = x + 1;
                    int Y5 = y - 1;
                    if (X5 < numCount.Length && Y5 >= 0 && Y5 < numCount[X5] && numPrefabs[X5][Y5].Hexagon == null)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// 得到地图上最大的数字
        /// </summary>
        /// <returns></returns>
        public int GetMaxNumindex()
        {
            // Starts at 1, so an empty board reports 1.
            int max = 1;
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numPrefabs[i].Length; j++)
                {
                    var hexagon = numPrefabs[i][j].Hexagon;
                    if (hexagon != null && hexagon.NumIndex > max)
                    {
                        max = hexagon.NumIndex;
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// 该格子周围相连的相同数字是否足够合成
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public bool IsCompand(Grid grid)
        {
            // gridCurs is shared with GetBorderGrids and must be cleared first, or cells from the
            // previous search would be counted. The flood fill can reach the start cell again
            // through a neighbour, so it is removed before counting, and more than one other cell
            // means a group of at least three: a 4 next to a lone 4 returns false, while a 4 next
            // to a 4 that touches another 4 returns true.
            gridCurs.Clear();
            List<Grid> borders = GetBorderGrids(grid);
            if (IsContanin(borders, grid))
            {
                borders.Remove(grid);
            }
            return borders.Count > 1;
        }

        /// <summary>
        /// 合成 将相连的相同数字移动到该格子
        /// </summary>
        /// <param name="grid">合成到的格子</param>
        /// <param name="grid1">之后需要检测的格子</param>
        /// <returns></returns>
        public IEnumerator IECompand(Grid grid, Grid grid1 = null)
        {
            // Waits 0.3 s and then recomputes the group from the live board rather than taking it
            // from the caller.
            yield return new WaitForSeconds(0.3f);
            gridCurs.Clear();
            List<Grid> borders = GetBorderGrids(grid);
            if (IsContanin(borders, grid))
            {
                borders.Remove(grid);
            }
            Debug.Log(borders.Count);
            // count is taken before any move callback runs, because each callback empties a cell;
            // it is the number of absorbed pieces and feeds the score in AfterCompandAni.
            int count = borders.Count;
            for (int i = 0; i < borders.Count; i++)
            {
                Hexagon hexagon = borders[i].Hexagon;
                Grid borderGrid = borders[i];
                // Each matching piece animates toward the target cell, and only its completion
                // callback destroys it and clears both the Grid reference and the numArray entry;
                // the target cell keeps its hexagon, which is upgraded later.
                hexagon.CompandMove(grid.transform.position, grid.transform.position, () =>
                {
                    // A destroyed Unity object compares equal to null, so this skips a hexagon
                    // already destroyed before its move finished.
                    if (hexagon != null)
                    {
                        Destroy(hexagon.gameObject);
                    }
                    borderGrid.Hexagon = null;
                    numPrefabs[borderGrid.IntX][borderGrid.IntY].Hexagon = null;
                    numArray[borderGrid.IntX][borderGrid.IntY] = 0;
                });
            }
            // Started without waiting for the moves; its own 0.6 s delay places the upgrade after
            // the moves have had that long to run.
            StartCoroutine(AfterCompandAni(grid, grid1, count));
        }

        /// <summary>
        /// 合成动画之后 升级数字 计算分数 继续检测连锁合成
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridLast"></param>
        /// <param name="count">参与合成的数量</param>
        /// <returns></returns>
        private IEnumerator AfterCompandAni(Grid grid, Grid gridLast, int count)
        {
            // After the delay the target cell's number goes up by one and the merge counter
            // advances; score is added only once the guide is completed.
            yield return new WaitForSeconds(0.6f);
            GameController.Instance.SetMgr.ShortShake();
            grid.Hexagon.NumIndex++;
            grid.Hexagon.SetColor();
            int numIndex = grid.Hexagon.NumIndex;
            grid.SetCompandImage();
            _compandCount++;
            if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
            {
                // Score is GetObjectBallNum of the new number times GetObjectBallNum(count - 1).
                // Example: two pieces pulled into a cell holding 5 raise it to 6, so the score is
                // GetObjectBallNum(6) * GetObjectBallNum(1).
                System.Numerics.BigInteger sorce = Utility.GetObjectBallNum(numIndex) * Utility.GetObjectBallNum(count - 1);
                ShowSorce(grid.transform.localPosition, sorce.ToString());
                GameController.Instance.HexagonController.AddSorce(sorce);
            }
            // _compandCount counts merges since the last spawn; CreatHexagonType resets it to 0.
            GameController.Instance.HexagonController.PayComboSound(_compandCount);
            // Reaching 11 ends the chain: the cell and its occupied neighbours are cleared with
            // the prize view requested, a combo of two or more merges is shown, and a new piece is
            // drawn. Otherwise the new number is reported and the chain continues from the same
            // cell.
            if (numIndex >= 11)
            {
                Debug.Log("合成了2048删除周围的六边形");
                Compand2048Ani(grid, true);
                if (_compandCount >= 2)
                {
                    UIHexagonCombView.Show(_compandCount);
                    _compandCount = 0;
                }
                CreatHexagonType(RandomCreatType());
            }
            else
            {
                GameController.Instance.HexagonController.UpdateTagetNum(numIndex);
                StartCoroutine(IECompand_1(grid, gridLast));
            }
        }

        /// <summary>
        /// 显示得分
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="sorceText"></param>
        private void ShowSorce(Vector3 pos, string sorceText)
        {
            // Takes a pooled score label and places it under this object's parent at the cell's
            // local position.
            GameObject sorceObj = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.sorce, true);
            sorceObj.transform.SetParent(transform.parent);
            sorceObj.transform.localScale = Vector3.one;
            sorceObj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
            sorceObj.GetComponent<Sorce>().ShowText(pos, sorceText, 100, 1f);
        }

        /// <summary>
        /// 合成2048 删除周围的六边形
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="value">是否显示奖励界面</param>
        private void Compand2048Ani(Grid grid, bool value)
        {
            // Collects every occupied neighbour whatever its number, adds the centre cell, and
            // destroys all their hexagons at once while clearing numPrefabs and numArray. The
            // pooled bomb animation is detached from any parent and put at the cell in world
            // space; SetCall receives the same list the centre cell is added to, plus CallCompand
            // and a callback that opens the prize view when value is true.
            AudiosHexagonMgr.Instance().PlaySound(SoundName.fuse);
            GameController.Instance.SetMgr.ShortShake();
            List<Grid> borders = GetBorderNoSameGrids(grid);
            GameObject boomb = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.hexagonBoombAni, true);
            boomb.transform.SetParent(null);
            boomb.transform.localScale = Vector3.one;
            boomb.transform.position = grid.transform.position;
            boomb.GetComponent<BoomAni>().SetCall(CallCompand, borders, () =>
            {
                if (value)
                {
                    StartCoroutine(GameController.Instance.HexagonController.IEShowPrizeView());
                }
            });
            if (!IsContanin(borders, grid))
            {
                borders.Add(grid);
            }
            Debug.Log("这里几个：" + borders.Count);
            for (int i = 0; i < borders.Count; i++)
            {
                Debug.Log("要删除的数字:位置：" + borders[i].IntX + "&" + borders[i].IntY + "数字：" + borders[i].Hexagon.NumIndex);
                if (borders[i].Hexagon != null)
                {
                    // Destroy takes effect at the end of the frame, so the hexagon is hidden first
                    // to disappear at once.
                    UIUtility.Setactive(borders[i].Hexagon.gameObject, false);
                    Destroy(borders[i].Hexagon.gameObject);
                }
                numPrefabs[borders[i].IntX][borders[i].IntY].Hexagon = null;
                numArray[borders[i].IntX][borders[i].IntY] = 0;
            }
        }

        /// <summary>
        /// Callback for the bomb animation: refreshes the merge image on each listed cell, then
        /// runs the follow-up action if there is one.
        /// </summary>
        private void CallCompand(List<Grid> grids, Action action)
        {
            for (int i = 0; i < grids.Count; i++)
            {
                grids[i].SetCompandImage();
            }
            action?.Invoke();
        }

        /// <summary>
        /// 连锁合成
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridLast"></param>
        /// <returns></returns>
        public IEnumerator IECompand_1(Grid grid, Grid gridLast)
        {
            // Continues a chain from a cell that was just upgraded. Unlike IsCompand, a single
            // matching neighbour is enough here: after a 5 becomes 6, one adjacent 6 is pulled in.
            // When nothing matches, gridLast gets one retry with no follow-up cell, and when that
            // is absent or empty too, the chain ends.
            yield return new WaitForSeconds(0.3f);
            gridCurs.Clear();
            List<Grid> borders = GetBorderGrids(grid);
            if (IsContanin(borders, grid))
            {
                borders.Remove(grid);
            }
            int count = borders.Count;
            if (borders.Count > 0)
            {
                for (int i = 0; i < borders.Count; i++)
                {
                    Hexagon hexagon = borders[i].Hexagon;
                    Grid borderGrid = borders[i];
                    hexagon.CompandMove(grid.transform.position, grid.transform.position, () =>
                    {
                        if (hexagon != null)
                        {
                            Destroy(hexagon.gameObject);
                        }
                        borderGrid.Hexagon = null;
                        numPrefabs[borderGrid.IntX][borderGrid.IntY].Hexagon = null;
                        numArray[borderGrid.IntX][borderGrid.IntY] = 0;
                    });
                }
                StartCoroutine(AfterCompandAni(grid, gridLast, count));
            }
            else if (gridLast != null && gridLast.Hexagon != null)
            {
                // gridLast.Hexagon is null when an earlier merge already pulled that piece into
                // another cell, which the condition above excludes.
                StartCoroutine(IECompand_1(gridLast, null));
            }
            else
            {
                // End of the chain: a combo of two or more merges is shown and reset. During the
                // guide input is locked, and ClsoeGuid is queued after the next spawn when the
                // step expects a merge next.
                if (_compandCount >= 2)
                {
                    UIHexagonCombView.Show(_compandCount);
                    _compandCount = 0;
                }
                var guidMgr = GameController.Instance.HexagonController.HexagonGuidMgr;
                if (!guidMgr.IsCompletedGuid)
                {
                    isCanGuid = false;
                }
                Debug.Log("合成完了之后生成:" + guidMgr.GetIsComapdnNext().ToString() + guidMgr.IsCompletedGuid.ToString());
                if (!guidMgr.IsCompletedGuid && guidMgr.GetIsComapdnNext())
                {
                    Debug.Log("合成完了");
                    CreatHexagonType(RandomCreatType(), () =>
                    {
                        ClsoeGuid();
                    });
                }
                else
                {
                    Debug.Log("合成完了");
                    CreatHexagonType(RandomCreatType());
                }
            }
        }

        /// <summary>
        /// 统计分数
        /// </summary>
        /// <param name="numIndex"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private System.Numerics.BigInteger StatisticsSorce(int numIndex, int count)
        {
            return Utility.GetObjectBallNum(numIndex) * Utility.GetObjectBallNum(count - 2);
        }

        /// <summary>
        /// 将每个方向上相连的格子加入列表
        /// </summary>
        /// <param name="grids"></param>
        /// <param name="grid"></param>
        public void AddBroiderGirid(List<Grid> grids, Grid grid)
        {
            // Works on a copy, so cells appended to grids here are not expanded again in the same
            // call. For each copied cell it takes the GetBorderGrids result, drops cells already
            // in the copy or at grid's coordinates, and appends the rest to grids.
            List<Grid> directions = new List<Grid>();
            for (int i = 0; i < grids.Count; i++)
            {
                directions.Add(grids[i]);
            }
            Debug.Log("一共有" + directions.Count + "方向");
            for (int i = 0; i < directions.Count; i++)
            {
                List<Grid> borders = GetBorderGrids(directions[i]);
                int j = 0;
                // j advances only when nothing was removed, so a removal doesn't skip the
                // following cell.
                while (j < borders.Count)
                {
                    if (IsContanin(directions, borders[j]) || (grid.IntX == borders[j].IntX && grid.IntY == borders[j].IntY))
                    {
                        Debug.Log(borders[j].IntX + "&" + borders[j].IntY);
                        borders.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                Debug.Log("当前方向有：" + borders.Count);
                if (borders.Count > 0)
                {
                    for (int k = 0; k < borders.Count; k++)
                    {
                        grids.Add(borders[k]);
                    }
                }
            }
        }

        /// <summary>
        /// 递归查找与该格子相连的相同数字的格子
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public List<Grid> GetBorderGrids(Grid grid)
        {
            // Depth-first flood fill from grid over neighbours holding the same number. It
            // accumulates into gridCurs and returns that shared list, not a copy, so callers clear
            // gridCurs first. A cell is added before it is recursed into, which stops loops, and
            // the start cell is added too if a neighbour leads back to it.
            int x = grid.IntX;
            int y = grid.IntY;
            int[,] offsets;
            // Offsets are (row, index) pairs and depend on the row. Above the middle, the row
            // below is longer, so its neighbours are (x+1, y) and (x+1, y+1); in the middle row
            // both adjacent rows are shorter; below it the row above is longer. Example: (3, 0)
            // tries (3, -1), (3, 1), (2, -1), (2, 0), (4, -1) and (4, 0), and the three out of
            // range are skipped.
            if (x < 3)
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, -1 }, { -1, 0 }, { 1, 0 }, { 1, 1 } };
            }
            else if (x == 3)
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, -1 }, { -1, 0 }, { 1, -1 }, { 1, 0 } };
            }
            else
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, 0 }, { -1, 1 }, { 1, -1 }, { 1, 0 } };
            }
            for (int i = 0; i < offsets.GetLength(0); i++)
            {
                int X = x + offsets[i, 0];
                int Y = y + offsets[i, 1];
                // Skips coordinates outside the board, which covers the edge rows and both ends of
                // every row.
                if (X < 0 || X >= numCount.Length || Y < 0 || Y >= numCount[X])
                {
                    continue;
                }
                Grid border = numPrefabs[X][Y];
                // grid.Hexagon is read here, so the start cell has to be occupied, as it is at
                // every call in this class.
                if (border.Hexagon != null && border.Hexagon.NumIndex == grid.Hexagon.NumIndex && !IsContanin(gridCurs, border))
                {
                    gridCurs.Add(border);
                    GetBorderGrids(border);
                }
            }
            return gridCurs;
        }

        /// <summary>
        /// 得到该格子周围所有有六边形的格子
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public List<Grid> GetBorderNoSameGrids(Grid grid)
        {
            // Same neighbour offsets as GetBorderGrids, but one ring only, no recursion and any
            // number, collected in a fresh list so gridCurs is untouched; grid itself is never
            // included because no offset is (0, 0).
            List<Grid> borders = new List<Grid>();
            int x = grid.IntX;
            int y = grid.IntY;
            int[,] offsets;
            if (x < 3)
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, -1 }, { -1, 0 }, { 1, 0 }, { 1, 1 } };
            }
            else if (x == 3)
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, -1 }, { -1, 0 }, { 1, -1 }, { 1, 0 } };
            }
            else
            {
                offsets = new int[,] { { 0, -1 }, { 0, 1 }, { -1, 0 }, { -1, 1 }, { 1, -1 }, { 1, 0 } };
            }
            for (int i = 0; i < offsets.GetLength(0); i++)
            {
                int X = x + offsets[i, 0];
                int Y = y + offsets[i, 1];
                if (X < 0 || X >= numCount.Length || Y < 0 || Y >= numCount[X])
                {
                    continue;
                }
                if (numPrefabs[X][Y].Hexagon != null && !IsContanin(borders, numPrefabs[X][Y]))
                {
                    borders.Add(numPrefabs[X][Y]);
                }
            }
            return borders;
        }

        /// <summary>
        /// 列表中是否包含该位置的格子
        /// </summary>
        /// <param name="grids"></param>
        /// <param name="grid"></param>
        /// <returns></returns>
        private bool IsContanin(List<Grid> grids, Grid grid)
        {
            // Matches by coordinates, not by reference.
            for (int i = 0; i < grids.Count; i++)
            {
                if (grids[i].IntX == grid.IntX && grids[i].IntY == grid.IntY)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 随机得到可以放置的六边形类型
        /// </summary>
        /// <returns></returns>
        private int RandomCreatType()
        {
            // With seven or fewer empty cells the piece is always single. Otherwise each type is
            // kept only if IsSCanPut finds an empty cell that fits it, and the choice is uniform
            // over what remains; type 0 always stays, since more than seven cells are empty, so
            // the list is never empty. Example: a board with no two empty cells side by side in
            // the same row drops type 3.
            if (IsResidueCount())
            {

                return 0;
            }
            List<int> Random = new int[] {0,1,2,3}.ToList();
            // i advances only when nothing was removed, so removing a type doesn't skip the next
            // one.
            for (int i = 0; i < Random.Count; )
            {
                if (IsSCanPut(Random[i])== false)
                {
                    Debug.Log("这个类型 不能放进去：" + Random[i]);
                    Random.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            for (int i = 0; i < Random.Count; i++)
            {
                Debug.Log("类型：" + Random[i]);
            }

            // Integer Random.Range excludes its maximum, so every index from 0 to Count - 1 can be
            // chosen.
            return Random[UnityEngine.Random.Range(0, Random.Count)];
        }

        /// <summary>
        /// 创建六边形类型
        /// </summary>
        /// <param name="type"></param>
        /// <param name="action"></param>
        private void CreatHexagonType(int type,Action action=null)
        {
            // Draws the numbers for the next piece and spawns it in the spawn area. After the
            // guide it first syncs and saves the board and runs the fail check, so that check sees
            // the board as the last move left it, before the new piece exists.
            Debug.Log("创建");
            _compandCount = 0;
            if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
            {
                SaveGridDate();
                // Fail reads numArray, so SaveGridDate has to run first to copy the live board
                // into it.
                Fail();
            } 

            int[] randoms = new int[] { };
            // Near the end of a game only a single piece is offered, carrying the most common
            // number on the board. Example: board numbers 2, 2, 2, 3, 3 give a single piece
            // numbered 2.
            if (IsResidueCount())
            {
                Debug.Log("只剩下小于等于7个格子了");
                 randoms = new int[] { GetNumCounMax() };
            }
            else
            {
                 randoms = RandomNum();
            }
           
            // numType and _creatNum are updated before the prefab load, so SaveCreatHexagonDate in
            // the load callback writes the piece being built.
            numType = type;
            _creatNum=randoms;
            if (type == 0)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    go.GetComponent<Hexagon>().NumIndex = randoms[0];
                    go.GetComponent<Hexagon>().SetColor();
                    go.GetComponent<Hexagon>().Type = 0;
                    _curHexagon = go.GetComponent<Hexagon>();
                    go.GetComponent<Hexagon>().CreatAni();
                    if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
                    {
                        SaveCreatHexagonDate();
                    } else
                    {
                        // The action runs only during the guide; after it, the piece data is saved
                        // instead.
                        action?.Invoke();
                    }
                });

            }
            else if (type == 1)
            {
                // Pair branches read randoms[1]; every caller here passes the result of
                // RandomCreatType, which returns a pair type only when IsResidueCount is false, so
                // randoms came from RandomNum and has two entries.
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_1.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = randoms[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 1;
                    var num2 = randoms[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 1;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
                    {
                        SaveCreatHexagonDate();
                    }
                    else
                    {
                        action?.Invoke();
                    }
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    } else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                });
            }
            else if (type == 2)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_2.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = randoms[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 2;
                    var num2 = randoms[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
                    {
                        SaveCreatHexagonDate();
                    }
                    else
                    {
                        action?.Invoke();
                    }
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                });
            }
            else if (type == 3)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_3.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = randoms[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 3;
                    var num2 = randoms[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 3;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatAni();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatAni();
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
                    {
                        SaveCreatHexagonDate();
                    }
                    else
                    {
                        action?.Invoke();
                    }
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    } else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                });
            }
        }

        /// <summary>
        /// 根据目标数 生成上下的随机数
        /// </summary>
        /// <returns></returns>
        private int[] RandomNum()
        {
            //根据当前目标数字 随机生成上下的数字 最大到达当前目标数字
            var num = GameController.Instance.HexagonController.HexagoTagetNum.GetDecrypted();
            // The target number is capped at 9 before drawing.
            if (num > 9)
            {
                num = 9;
            }
            // Integer Random.Range excludes the maximum, so each number falls in 1 to target - 1:
            // a target of 6 gives 1 to 5, and a target of 12 gives 1 to 8. The two numbers are
            // drawn independently and can be equal.
            var num1 = UnityEngine.Random.Range(1, num);
            var num2 = UnityEngine.Random.Range(1, num);
            return new int[] { num1, num2 };
        }

        /// <summary>
        /// 转到中心位置
        /// </summary>
        private async void ExchangHexagonPos()
        {
            // Swaps the pair's roles: the current anchor moves to the last sibling, so the other
            // hexagon becomes child 0 and the new _curHexagon, with the former anchor as its
            // NextHexagon. Both children get +180 on local z while the parent tweens by -180 over
            // 0.2 s, so pieces that started at the same angle end with the same on-screen angle
            // they had before.
            var mParent = _curHexagon.transform.parent;
            _curHexagon.transform.SetAsLastSibling();
            _curHexagon.NextHexagon = null;
            _curHexagon = mParent.GetChild(0).GetComponent<Hexagon>();
            _curHexagon.NextHexagon = mParent.GetChild(1).gameObject;
            var eulnerP = _curHexagon.transform.parent.localEulerAngles;
            //旋转
            var eulnerc = _curHexagon.transform.localEulerAngles;
            _curHexagon.transform.localEulerAngles = new Vector3(0, 0, eulnerc.z + 180);
            _curHexagon.transform.parent.GetChild(1).localEulerAngles = new Vector3(0, 0, eulnerc.z +180);
            // The tween starts only after GetReplyAsync completes; _isRoate blocks input from then
            // until the sequence's onComplete.
            if (await GetReplyAsync())
            {
                _isRoate = true;
                var mseq = DOTween.Sequence();
                mseq.Append(_curHexagon.transform.parent.DOLocalRotate(new Vector3(0, 0, eulnerP.z - 180), 0.2f)).SetEase(Ease.InOutQuad);
                mseq.onComplete = () =>
                {
                    _isRoate = false;
                };
            }
        }
        /// <summary>
        /// 是否只剩下设定数量的方格数
        /// </summary>
        /// <returns></returns>
        private bool IsResidueCount()
        {
            // Counts empty cells. isN stays true only while no Grid exists yet, and then false is
            // returned so a board that isn't built isn't treated as nearly full. Example: 30
            // filled cells leave 7 empty, so it returns true.
            var count = 0;
            var isN = true;
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numPrefabs[i].Length; j++)
                {
                    if (numPrefabs[i][j]!=null&&numPrefabs[i][j].Hexagon == null)
                    {
                        count++;
                    }

                    if (numPrefabs[i][j]!=null)
                    {
                        isN = false;
                    }
                }
            }
            if (isN)
            {
                return false;
            }
            return count <= 7;
        }

        /// <summary>
        /// 得到地图上数量最多的数字
        /// </summary>
        /// <returns></returns>
        public int GetNumCounMax()
        {
            // Tallies how many placed hexagons carry each number and returns the most frequent; on
            // a tie the strictly-greater test keeps the number met first while enumerating the
            // dictionary. An empty board returns 1. Example: numbers 3, 3, 5, 5, 5 give 5.
            Dictionary<int, int> ints = new Dictionary<int,int> ();
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numPrefabs[i].Length; j++)
                {
                    if (numPrefabs[i][j] != null&&numPrefabs[i][j].Hexagon!=null)
                    {
                        if (!ints.ContainsKey(numPrefabs[i][j].Hexagon.NumIndex))
                        {
                            ints.Add(numPrefabs[i][j].Hexagon.NumIndex, 1);
                        } else
                        {
                            ints[numPrefabs[i][j].Hexagon.NumIndex] += 1;
                        }
                    } 
                }
            }
            if (ints.Count == 0)
            {
                return 1;
            }
            int mMax = ints.Keys.ToList()[0];
            int mCount = ints[mMax];
            foreach (var item in ints)
            {
                if (item.Value > mCount)
                {
                    mMax = item.Key;
                    mCount = item.Value;
                }
            }
            return mMax;
        }
        /// <summary>
        /// 当前是否可以放置
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public bool IsSCanPut(int Type)
        {
            // True if any empty cell can take the given type as its anchor, as tested by IsCanPut.
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numPrefabs[i].Length; j++)
                {
                    if (numPrefabs[i][j].Hexagon == null)
                    {
                        if (IsCanPut(Type, numPrefabs[i][j]))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 转到中心回调
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetReplyAsync()
        {
            // Completes with true after a trivial Task.Run, so ExchangHexagonPos awaits once
            // before starting the tween.
            return await Task<bool>.Run(() =>
            {
                return true;
            });

        }

        bool isReplied;
        bool replyResult;
        public async Task<bool> GetReplyAsysnc()
        {     
            return await Task<bool>.Run(() =>
            {
                do
                {

                } while (!isReplied);
                return replyResult;
            });

        }

        /// <summary>
        /// 保存数据 退出时进行保存
        /// </summary>
        public void Save()
        {
            // Nothing is stored during the guide, so a guide board is never restored.
            if (GameController.Instance.HexagonController.HexagonGuidMgr.IsCompletedGuid)
            {
                SaveGridDate();
                SaveCreatHexagonDate();
            }
        }

        /// <summary>
        /// Copies the live board into numArray first, with 0 for empty cells, because placements
        /// never write numArray and merges only zero it. Then it saves the board, the waiting
        /// piece's numbers and its type.
        /// </summary>
        private void SaveGridDate()
        {
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numPrefabs[i].Length; j++)
                {
                    if (numPrefabs[i][j] != null && numPrefabs[i][j].Hexagon != null)
                    {
                        numArray[i][j] = numPrefabs[i][j].Hexagon.NumIndex;
                    }
                    else
                    {
                        numArray[i][j] = 0;
                    }
                }
            }
            Debug.Log(JsonMapper.ToJson(numArray));
            ObscuredPrefs.SetString(numStrDatekey, JsonMapper.ToJson(numArray));
            ObscuredPrefs.SetString(creatNumDateKey, JsonMapper.ToJson(_creatNum));
            ObscuredPrefs.SetInt(creatNumTypeDateKey, numType);

        }

        /// <summary>
        /// Writes only the waiting piece; CreatHexagonType calls it after a spawn, when the board
        /// snapshot has just been saved.
        /// </summary>
        private void SaveCreatHexagonDate()
        {
            ObscuredPrefs.SetString(creatNumDateKey, JsonMapper.ToJson(_creatNum));
            ObscuredPrefs.SetInt(creatNumTypeDateKey, numType);
        }

        /// <summary>
        /// 检查是否失败
        /// </summary>
        /// <returns></returns>
        private bool Checkfail()
        {
            // Returns false at the first existing cell whose numArray entry is 0, so a loss needs
            // every cell filled. falg stays true only when numPrefabs holds no grids, and then no
            // loss is reported. The result is also stored in _isfail, which gates input.
            bool falg = true;
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numArray[i].Length; j++)
                {
                    if (numPrefabs[i][j]!=null&&numArray[i][j] == 0)
                    {
                        _isfail = false;
                        return false;
                    }
                    if (numPrefabs[i][j] != null)
                    {
                        falg = false;
                    }
                }
            }
            if (falg)
            {
                return false;
            }
            else
            {
                _isfail = true;
                return true;
            }
        }

        public bool IsFail()
        {
            return _isfail;
        }

        public void Fail()
        {
            // Shows the fail view with the best and the current score when Checkfail finds the
            // board full; otherwise it keeps input unblocked.
            if (Checkfail())
            {
                UIFailView.Show(GameController.Instance.HexagonController.HexagoHistorySorce.ToString(), GameController.Instance.HexagonController.HxagoSorce.ToString(), UI2048HexagonMainView.Instance);
            }
            else
            {
                _isfail = false;
            }
        }

        public IEnumerator FailInit()
        {
            // Same check as Fail, but after a 1 s wait; the restore path in CreatGrid starts it.
            yield return new WaitForSeconds(1f);
            if (Checkfail())
            {
                UIFailView.Show(GameController.Instance.HexagonController.HexagoHistorySorce.ToString(), GameController.Instance.HexagonController.HxagoSorce.ToString(), UI2048HexagonMainView.Instance);
            }
            else
            {
                _isfail = false;
            }
        }

        /// <summary>
        ///重新开始
        /// </summary>
        public void ResStart()
        {
            // Destroys every placed hexagon, zeroes numArray and the cell references, clears the
            // loss flag, hides the children of CreatBg, empties the spawn area and spawns a fresh
            // piece. Once the guide is done, CreatHexagonType then saves this empty board.
            for (int i = 0; i < numCount.Length; i++)
            {
                for (int j = 0; j < numArray[i].Length; j++)
                {
                    if (numPrefabs[i][j].Hexagon != null)
                    {
                        UIUtility.Setactive(numPrefabs[i][j].Hexagon.gameObject, false);
                        Destroy(numPrefabs[i][j].Hexagon.gameObject);
                    }
                    numArray[i][j] = 0;
                    numPrefabs[i][j].Hexagon = null;
                }
            }
            _isfail = false;
            for (int i = 0; i < CreatBg.childCount; i++)
            {
                UIUtility.Setactive(CreatBg.GetChild(i).gameObject, false);
            }
            Utility.RemoveAllChild(CreatTrafrom);
            CreatHexagonType(RandomCreatType());
        }
        #region GUID

        /// <summary>
        /// 开始引导
        /// </summary>
        /// <param name="step"></param>
        public void StartGuid(int step)
        {
            // Loads the step's scripted board numbers into numArray, then builds the guide piece
            // and the guide board; nothing here is saved.
            HexagonGuidMgr guidMgr = GameController.Instance.HexagonController.HexagonGuidMgr;
            numArray = guidMgr.GetGridNums(step);
            CreatGuidHexagon(step);
            CreatGuidGrid(step);
        }
        /// <summary>
        /// 开启引导
        /// </summary>
        public void ShowGuid()
        {
            // Fades the spawn image, the cells and the placed hexagons back in over 0.5 s.
            CreatImage.DOFade(1, 0.5f);
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < numCount[i]; j++)
                {
                    numPrefabs[i][j].GuidShowAni(0.5f);
                    if (numPrefabs[i][j].Hexagon != null)
                    {
                        numPrefabs[i][j].Hexagon.CreatGuidShowAction();
                    }
                }
            }
        }
        /// <summary>
        /// 关闭引导
        /// </summary>
        public void ClsoeGuid()
        {
       
            // Fades out the spawn image, every cell, the board hexagons and the spawn-area images
            // over 0.5 s. ReMove then waits 0.6 s, just past the fades, before destroying them and
            // handing control back to the guide manager.
            Debug.Log("关闭当前引导");
            CreatImage.DOFade(0, 0.5f);
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < numCount[i]; j++)
                {
                    numPrefabs[i][j].GuidCloseAni(0.5f);
                    if (numPrefabs[i][j].Hexagon != null)
                    {
                        numPrefabs[i][j].Hexagon.CreatGuidCloseAni(0.5f);
                    }
                }
            }
            var imges = CreatTrafrom.GetComponentsInChildren<Image>();
            foreach (var item in imges)
            {
                item.DOFade(0, 0.5f);
            }
            if (_curHexagon != null)
            {
                _curHexagon.CreatGuidCloseAni(0.5f);
            }
            StartCoroutine(ReMove());
        }
        /// <summary>
        /// 移除当前的格子 六边形
        /// </summary>
        /// <returns></returns>
        private IEnumerator ReMove()
        {
            yield return new WaitForSeconds(0.6f);
            Debug.Log("移除当前引导");
            Utility.RemoveAllChild(CreatTrafrom);
            Utility.RemoveAllChild(Main);
            GameController.Instance.HexagonController.HexagonGuidMgr.OnGuideAction();
        }
        /// <summary>
        /// 引导移动的手指的起点位置
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public Vector3 GetfingerStartPos(int step)
        {
            // Every step starts the finger at the spawn area's world position.
            return CreatBg.transform.position;
        }
        /// <summary>
        /// 引导移动的手指的终点位置
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public Vector3 GetfingerEndPos(int step)
        {
            // The target cell comes from the guide data as (row, index) and is returned in world
            // space.
            var endNUms = GameController.Instance.HexagonController.HexagonGuidMgr.GetFingerNums(step);
            Debug.Log(endNUms[0] + "&" + endNUms[1]);
            return numPrefabs[endNUms[0]][endNUms[1]].transform.position;
        }
        /// <summary>
        /// Locks input, shows the spawn image, removes the guide's pieces and cells, and after 0.5
        /// s builds the real board through CreatGrid, whose spawned piece sets isCanGuid again.
        /// </summary>
        private IEnumerator EndGuidAction()
        {
            isCanGuid = false;
            CreatImage.DOFade(1, 0.1f);
            Utility.RemoveAllChild(CreatTrafrom);
            Utility.RemoveAllChild(Main);
            yield return new WaitForSeconds(0.5f);
            CreatGrid();
        }

        /// <summary>
        /// 结束引导
        /// </summary>
        public void EndGuid()
        {
            StartCoroutine(EndGuidAction());
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        /// <returns></returns>
        public IEnumerator StartGame()
        {
            // Spawns the first single piece after 0.5 s; CreatHexagon returns early if a piece is
            // already waiting.
            yield return  new WaitForSeconds(0.5f);
            CreatHexagon();
        }

        /// <summary>
        /// 创建引导需要Grid
        /// </summary>
        private void CreatGuidGrid(int step)
        {
            // The spawn image and every new cell start transparent and fade in over 0.5 s. Cells
            // use the same layout as CreatGrid and hexagons come from the step's numArray; the
            // finger path is set only after all cells exist, because its end point is read from
            // numPrefabs.
            CreatImage.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            CreatImage.DOFade(1, 0.5f);

            ResourcesDatabase.Load("ui/prefabs/hexagon/Grid.prefab", (obj) =>
            {
                GameObject origin = obj as GameObject;
                for (int i = 0; i < 7; i++)
                {
                    for (int j = 0; j < numCount[i]; j++)
                    {
                        GameObject gridGameobj = GameObject.Instantiate(origin);
                        gridGameobj.transform.SetParent(Main);
                        gridGameobj.transform.localScale = Vector3.one;
                        gridGameobj.transform.localPosition = new Vector3(-156 + j * 104 - (numCount[i] - 4) * 52, 403 - i * 90);
                        Grid grid = gridGameobj.GetComponent<Grid>();
                        grid.IntX = i;
                        grid.IntY = j;
                        numPrefabs[i][j] = grid;
                        numPrefabs[i][j].GetComponent<Image>().color = new Color(1, 1, 1, 0);
                        numPrefabs[i][j].GuidShowAni(0.5f);
                        if (numArray[i][j] > 0)
                        {
                            CreatHexagonInGuid(numPrefabs[i][j], numArray[i][j]);
                        }
                    }
                }
                UIHexagonGuidView.Instance.SetFingerMovePath(GetfingerStartPos(step), GetfingerEndPos(step));
            });
        }

        /// <summary>
        /// 引导需要创造
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="numIndex"></param>
        private void CreatHexagonInGuid(Grid grid, int numIndex)
        {
            // Like CreatHexagonInMap, but the hexagon also plays the guide show animation.
            ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
            {
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.SetParent(CreatTrafrom);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(0, -346f, 0);
                go.GetComponent<Hexagon>().NumIndex = numIndex;
                go.GetComponent<Hexagon>().SetColor();
                go.GetComponent<Hexagon>().Type = 0;
                go.transform.SetParent(grid.transform);
                grid.Hexagon = go.GetComponent<Hexagon>();
                grid.SetHexagon();

                go.GetComponent<Hexagon>().CreatGuidShowAction();
                go.GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
            });
        }


        /// <summary>
        /// 引导模式需要创造
        /// </summary>
        /// <param name="step"></param>
        public void CreatGuidHexagon(int step)
        {
            // Builds the step's scripted piece with the same prefabs and child layout as
            // CreatHexagonType, but with the guide show animations and no saving; isCanGuid is set
            // once the piece exists so it can be dragged.
            var type = GameController.Instance.HexagonController.HexagonGuidMgr.GetCreatType(step);
            var nums = GameController.Instance.HexagonController.HexagonGuidMgr.GetNums(step);
            if (type == 0)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    go.GetComponent<Hexagon>().NumIndex = nums[0];
                    go.GetComponent<Hexagon>().SetColor();
                    go.GetComponent<Hexagon>().Type = 0;
                    _curHexagon = go.GetComponent<Hexagon>();
                    go.GetComponent<Hexagon>().CreatGuidShowAction();
                    go.GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                    isCanGuid = true;
                });
            }
            else if (type == 1)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_1.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 1;
                    var num2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 1;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                   
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                    isCanGuid = true;
                });
            }
            else if (type == 2)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_2.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 2;
                    var num2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                   
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                    isCanGuid = true;
                });
            }
            else if (type == 3)
            {
                ResourcesDatabase.Load("ui/prefabs/hexagon/hexagon_3.prefab", (obj) =>
                {
                    GameObject go = Instantiate(obj) as GameObject;
                    go.transform.SetParent(CreatTrafrom);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(0, -346f, 0);
                    var num1 = nums[0];
                    go.transform.GetChild(0).GetComponent<Hexagon>().NumIndex = num1;
                    go.transform.GetChild(0).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(0).GetComponent<Hexagon>().Type = 3;
                    var num2 = nums[1];
                    go.transform.GetChild(1).GetComponent<Hexagon>().NumIndex = num2;
                    go.transform.GetChild(1).GetComponent<Hexagon>().SetColor();
                    go.transform.GetChild(1).GetComponent<Hexagon>().Type = 3;
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAction();
                    go.transform.GetChild(1).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                    go.transform.GetChild(0).GetComponent<Hexagon>().CreatGuidShowAni(0.5f);
                   
                    _curHexagon = go.transform.GetChild(0).GetComponent<Hexagon>();
                    if (num1 == num2)
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().ShowMask();
                    }
                    else
                    {
                        go.transform.GetChild(0).GetComponent<Hexagon>().CloseMask();
                    }
                    isCanGuid = true;
                });
            }
        }
        #endregion
    }
}
