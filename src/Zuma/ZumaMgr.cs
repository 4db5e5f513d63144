/*
 * Runs a ring-merge puzzle: numbered balls sit evenly spaced on a circle under `tra`, and a centre
 * ball (MainBall) is aimed by dragging from the outer circle and released into the ring. Start
 * loads the prefabs, builds ring layouts for each size up to maxCount and asks the server for
 * start data; the reply either starts a guide or builds a normal ring through CreatBall. Update
 * turns press, drag and release into a shot: a plain ball is inserted between two balls and
 * Compand merges equal neighbours in a chain of delayed coroutines, while NumIndex -1 (bomb) and
 * -2 (universal) hit an existing ball instead. IsFail, IsMove and IsCompand gate input and item
 * use. Each release snapshots the ring for the undo item, and Save and CreatBall keep the ring in
 * ObscuredPrefs across sessions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening; 
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using LitJson;
using System.Text;
using UnityEngine.EventSystems;

namespace Zuma
{
    /// <summary>
    /// Singleton reached through Instance; as an IMsgSender it is the sender passed to
    /// CMsgDispatcher when a ball at NumIndex 10 or more merges.
    /// </summary>
    public class ZumaMgr : MonoBehaviour, IMsgSender, IMsgReceiver
    {
        /// <summary>
        /// Ring size that counts as full: AddposList builds layouts for 0..20 balls, a full ring
        /// with no match ends the game, and undo is refused at this size.
        /// </summary>
        private const int maxCount = 20;
        public static ZumaMgr Instance;

        #region Field

        int[] nums= new int[] {1,2,3,2,1,3,2,3,1,2 };
        public Vector2 _mallPos = new Vector2(0, 0.96f);//中间小球位置
        public GameObject MainBall;//中间小球
        GameObject _obj;//小球模型
        public Transform tra;//小球的父节点 
        /// <summary>
        /// Key is a ball count n, value the n slot positions for that count. Lookups use
        /// tra.childCount, or childCount + 1 while a ball is being inserted.
        /// </summary>
        Dictionary<int, List<Vector2>> BallposList = new Dictionary<int, List<Vector2>>();//小球创建位置
        /// <summary>
        /// NumIndex of each ring ball, filled when a ring is built and rebuilt from the children by
        /// Save.
        /// </summary>
        List<int> _ballIndexList = new List<int>();
        /// <summary>
        /// Ring values just before the last shot, for the undo item; empty means there is nothing
        /// to undo.
        /// </summary>
        List<int> _LastballIndexList = new List<int>();
        /// <summary>
        /// View and Dialog canvases, set in Start, which GetOverUI raycasts so that presses on UI
        /// do not start aiming.
        /// </summary>
        GameObject[] _canvas = new GameObject[2];
        [SerializeField]
        GameObject _arrow;

        string MainIndexkey = "MainIndexkey";
        string BallIndexListKey = "BallIndexListKey";

        /// <summary>
        /// Name of the collider a press must hit before the arrow is shown and a shot can be aimed.
        /// </summary>
        string ZumaBgCircleBgName = "ZumaCircle";
        #endregion
        public Material CompandMaterial;//合成光效
        public Material OutLightMaterial;//墙上光效
        public Material SpriteOutMaterial;

        public GameObject EffectBoomb;//爆炸特效
        public GameObject EffectCompand;//合成特效
        /// <summary>
        /// Set while a merge chain runs; Update, the item checks and Save all wait while IsCompand
        /// or IsMove is set.
        /// </summary>
        bool IsCompand = false ;//判断是否正在合成
        bool  IsMove = false;//判断是否能发射小球
        bool IsCilckCilcle;//是否点击到了外围圆

        /// <summary>
        /// NumIndex of the current centre ball; Save stores it under MainIndexkey.
        /// </summary>
        int  _mainindex;
        /// <summary>
        /// Centre ball value before the last shot; 0 means no snapshot, which IsCanWithdraItem and
        /// HasWithdrawShot treat as nothing to undo.
        /// </summary>
        int _LastMainBallIndex;
        /// <summary>
        /// Merges in the current chain; reset when Compand finds no match, and a count of exactly 3
        /// triggers a reward dialog in CompandTwo.
        /// </summary>
        int comPandCount;


        #region guid

        /// <summary>
        /// Loaded in Awake; GetSection(id) gives the guide step's centre value (MainIndex) and ring
        /// values (NumsIndex).
        /// </summary>
        TableT<ZumaGuidConfig> _zumaTables;

        #endregion
        #region 初始化


/// <summary>
/// 生成圆圈的位置
/// </summary>
/// <param name="iconCount"></param>
void AddposList(int iconCount) {
            // Runs for i = 0 through iconCount inclusive, so with maxCount 20 the table holds 21
            // entries; for i = 0 no position is made. Radius is 2 below 10 balls, then 1 + 0.1i,
            // so 10 gives 2.0 and 20 gives 3.0. Slots start at the top and go clockwise (sin on x,
            // cos on y), lifted by 0.96 so the ring centres on _mallPos. With 4 balls the step is
            // 90°: (0, 2.96), (2, 0.96), (0, -1.04), (-2, 0.96).
            for (int i = 0; i <= iconCount; i++)
            {
                float offset = 360f / i;
                float width = (i)*0.1f + 1f;
                if (i < 10)
                {
                    width = 2;
                }
                List<Vector2> vs = new List<Vector2>();
                for (int j = 0; j < i; j++)
            {
                    float offsetx = width * Mathf.Sin(offset * (j) * Mathf.Deg2Rad);
                float offsety = width * Mathf.Cos(offset * (j) * Mathf.Deg2Rad);
                Vector2 pos;
                pos = new Vector3(offsetx, offsety+0.96f,0);
                vs.Add(pos);
            }
                // Dictionary.Add throws on a repeated key, so this table can be built only once;
                // Start does it in the Ball prefab callback.
                BallposList.Add(i, vs);
              }
        }
        public bool  CheckFail() {
            return IsFail;
        }
        /// <summary>
        /// 随机数列
        /// </summary>
        List<int> RandomNums() {
            // Builds 10 values in 1..4 with no two neighbours equal, the last and first included,
            // because the ring wraps.
            List<int> NumList = new List<int>();
            List<int> vs = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                vs.Clear();
                //加入数字:
                for (int k = 1; k < 5; k++)
                {
                    vs.Add(k);
                }
                if (i < 9 && i > 0)
                {
                    vs.Remove(NumList[i - 1]);
                    int x = UnityEngine.Random.Range(0, vs.Count);
                    NumList.Add(vs[x]);
                }
                else if (i == 0)
                {
                    // Random.Range with ints excludes the upper bound, so the first value is 1..4.
                    int y = UnityEngine.Random.Range(1, 5);
                    NumList.Add(y);
                }
                else if (i == 9)
                {
                    // The last value avoids both its left neighbour and the first value. If those
                    // are the same number one option is removed, otherwise two: first 2 and ninth
                    // 3 leave {1, 4}.
                    vs.Remove(NumList[i - 1]);
                    vs.Remove(NumList[0]);
                    int x = UnityEngine.Random.Range(0, vs.Count);
                    NumList.Add(vs[x]);
                }

            }
            return NumList;
        }


/// <summary>
/// A true flag takes the ring stored by Save, or a fresh random one; false takes the values of the
/// current guide step. Slots come from the layout for the list's length, so more than 20 values
/// would have no layout.
/// </summary>
void CreatCircle(bool isGuid) {
    _ballIndexList.Clear();
    if (isGuid)
    {
        // Written by Save as a JSON list of the ring's NumIndex values.
        if (ObscuredPrefs.HasKey(BallIndexListKey))
        {
            _ballIndexList = JsonMapper.ToObject<List<int>>(ObscuredPrefs.GetString(BallIndexListKey));
        }
        else
        {
            _ballIndexList = RandomNums();
        }
    }

    else
    {
        _ballIndexList = GetGuidNums(GameController.Instance.ZumaController.ZumaGuideMgr.Step);
    }
                 
            for (int i = 0; i < _ballIndexList.Count; i++)
            {
                GameObject go = Instantiate(_obj) as GameObject;
                go.transform.SetParent(tra, false);
                // Ball i goes to slot i of the layout whose key is the ring size.
                go.transform.localPosition = BallposList[_ballIndexList.Count][i];
                go.name = i.ToString();
                go.tag = "Ball";
                go.AddComponent<Ball>();
                Ball ball = go.GetComponent<Ball>();
                ball.Index = i;
                ball.NumIndex = _ballIndexList[i];
        // Child 1 is shown on ring balls; the centre ball keeps child 0 as its arrow until it
        // joins the ring in Update.
        go.transform. GetChild(1).gameObject.Setactive(true);
        go.GetComponent<Ball>().SetBallNum();
    }

}
        /// <summary>
        /// Builds a fresh random ring the same way CreatCircle does, ignoring saved and guide
        /// values; only ReStart calls it.
        /// </summary>
        void RestCreat() {
            Debug.LogError("RestCreat()");
            _ballIndexList.Clear();
            _ballIndexList = RandomNums();
            for (int i = 0; i < _ballIndexList.Count; i++)
            {
                GameObject go = Instantiate(_obj) as GameObject;
                go.transform.SetParent(tra,false);
                go.transform. localPosition = BallposList[_ballIndexList.Count][i];
                go.name = i.ToString();
                go.tag = "Ball";
                go.AddComponent<Ball>();
                Ball ball = go.GetComponent<Ball>();
                ball.Index=i;
                ball.NumIndex = _ballIndexList[i];
                go.transform.GetChild(1).gameObject.Setactive(true);
                go.GetComponent<Ball>().SetBallNum();
               
            }
        }
        private void Awake()
        {
            Instance = this;
            // The guide table has to be ready before the server reply can start a guide.
            _zumaTables = TableDatabase.Load<ZumaGuidConfig>("ZumaGuidConfig");
        }

        /// <summary>
        /// The three loads finish in callbacks. Ring layouts and the server request wait for the
        /// Ball prefab because every ring and centre ball is instantiated from _obj.
        /// </summary>
        void Start()
        {
            _canvas[0] = GameController.Instance.UiMgrBind.View.gameObject;
            _canvas[1] = GameController.Instance.UiMgrBind.Dialog.gameObject;
            ResourcesDatabase.Load("effect/Boomb.prefab", obj =>
            {
                EffectBoomb = Instantiate(obj) as GameObject;
            });

            ResourcesDatabase.Load("entity/prefabs/EffectCompand.prefab", obj =>
            {
                EffectCompand = Instantiate(obj) as GameObject;
            });

            ResourcesDatabase.Load("entity/prefabs/Ball.prefab", obj =>
            {
                _obj = obj as GameObject;

                AddposList(maxCount);

                // The reply goes to shouyeOK, or to shouyeFail on error; both can end in
                // CreatBall.
                SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.首页数据,shouyeOK, shouyeFail);
            });

        }

        /// <summary>
        /// Back in Zuma with the guide begun and unfinished (its view closed with the Zuma view):
        /// the guide starts again as at the start.
        /// </summary>
        void OnEnable()
        {
            // _obj is null until Start's prefab load has finished, so the first enable sends
            // nothing and Start makes the request instead.
            if (_obj != null && ZumaGuideMgr.isNewPlayer && !GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid)
            {
                SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.首页数据, shouyeOK, shouyeFail);
            }
        }

        private void shouyeFail(string errorJson)
        {
            // Guide steps hide these sprites by alpha, so they are shown fully again before a
            // normal ring is built.
            SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();

            foreach (var bgItem in bgs)
            {
                bgItem.color = new Color(1, 1, 1, 1f);
            }
            CreatBall();
        }

        private void shouyeOK(string jsonData)
        {
            // Enum.Parse throws on a name that is not in HB_enum.
            N_MainData.Hb_configItem[] experienceHbData = new N_MainData.Handle().GetObj(jsonData).data.hb_config.ToArray();

            foreach (var item in experienceHbData)
            {//目前仅仅是是新手红包
                if ((int)Enum.Parse(typeof(HB_enum),item.name) == (int)HB_enum.新手红包 && item.is_open == 1)
                {
                    // An open entry of that kind starts guide step 2 and builds no ring here; with
                    // none, the empty-string call below builds a normal ring.
                    GameController.Instance.ZumaController.ZumaGuideMgr.StartGuid(2);
                    return;
                }
            }
            shouyeFail("");
        }

        IEnumerator IECreatBall() {

            // Waits longer than the 0.5 s fade in CloseGuidBall so the alpha reset below is not
            // overwritten by it.
            yield return new WaitForSeconds(.7f);
            
            SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();
            foreach (var bgItem in bgs)
            {
                bgItem.color = new Color(1, 1, 1, 1f);
            }
            UIZumaMainView.Instance.EndGuid();
            CreatBall();
        }

        /// <summary>
        /// IsMove stays set through the fade and the wait; CreatBall clears it once the new ring is
        /// built.
        /// </summary>
        public void EndGuid() {
            Debug.LogError("进到这个历来!!!!!!!!!!!!!!!");
            IsMove = true;
            CloseGuidBall();
            StartCoroutine(IECreatBall());
        }

        void CreatBall() {
            // A ring is rebuilt from scratch each time, so the old balls and the old undo snapshot
            // go first.
            tra.RemoveAllChild();
            // A shot kept from an earlier ring (the tutorial's) is not one to undo on this ring.
            _LastballIndexList.Clear();
            _LastMainBallIndex = 0;
            if (MainBall != null)
            {
                MainBall.gameObject.Setactive(false);
                Destroy(MainBall);//移除基础球
            }
            //-------------创建基础球
            int index = 1;
            #region
            // A value saved under MainIndexkey wins over a random one, so a saved game returns
            // with its centre ball.
            if (ObscuredPrefs.HasKey(MainIndexkey))
            {
                index = ObscuredPrefs.GetInt(MainIndexkey);
                Debug.LogError(index);
            }
            else
            {
                int[] rams = RandRoamd();
                // With RandRoamd's default {1, 5} this gives 1..4.
                index = UnityEngine.Random.Range(rams[0], rams[1]);
                Debug.LogError(index);
            }

            #endregion
            MainBall = Instantiate(_obj)as GameObject;
            // The centre ball sits above tra, not inside it, so tra.childCount counts only ring
            // balls until a shot inserts it.
            MainBall.transform.SetParent(tra.parent.parent);
            _arrow = MainBall.transform.GetChild(0).gameObject;
            MainBall.AddComponent<Ball>();
            MainBall.transform.localPosition = _mallPos;
            MainBall.GetComponent<Ball>().NumIndex = index;
            MainBall.GetComponent<Ball>(). SetBallNum();
            CreatCircle(true);
            _mainindex = MainBall.GetComponent<Ball>().NumIndex;

            // A stored ring of 20 or more balls is a loss at once; the return leaves IsMove and
            // IsCompand as they were.
            if (tra.childCount >= maxCount)
            {
                IsFail = true;
                UIFailView.Show(GameController.Instance.ZumaController.ZumaHistorySorce.ToString().UnitConverSionThreeNum(), GameController.Instance.ZumaController.ZumaSorce.ToString().UnitConverSionThreeNum(),UIZumaMainView.Instance);
                Debug.Log("游戏失败");
                return;
            }

            IsMove = false;
            IsCompand = false;
            
        }

        /// <summary>
        /// Ids above 1 fade the sprites out over 0.5 s; id 1 or less hides them at once. The ring
        /// is rebuilt 0.7 s later in IECreatGuidBall.
        /// </summary>
        public void CreatGuidBall(int id)
        {
            Debug.LogError(Type.GetType(ToString())+"CreatGuidBall"+id);
            IsMove = true;
            if (id >1)
            {
                CloseGuidBall();
            }
           
            else
            {
                SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();

                foreach (var bgItem in bgs)
                {
                    bgItem.color = new Color(1, 1, 1, 0f);
                }
            }
           
            UIZumaGuidView.Instance?.CloseAni();
            StartCoroutine(IECreatGuidBall(id));
        }

        /// <summary>
        /// Fades each active SpriteRenderer under tra.parent.parent, which covers the ring and
        /// centre ball as well as the background.
        /// </summary>
        public void ShowGuidBall()
        {
            SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();

            foreach (var bgItem in bgs)
            {
                Sequence lab_sequence = DOTween.Sequence();
                lab_sequence.Append(bgItem.DOFade(1, 0.5f));
            }
        }
        public void CloseGuidBall()
        {
            SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();

            foreach (var bgItem in bgs)
            {
                Sequence lab_sequence = DOTween.Sequence();
                lab_sequence.Append(bgItem.DOFade(0, 0.5f));
            }
        }


        /// <summary>
        /// The centre value comes from table section id, while CreatCircle(false) reads the ring
        /// from ZumaGuideMgr.Step.
        /// </summary>
        IEnumerator IECreatGuidBall(int id) {
            Debug.LogError("IECreatGuidBall" + id);
            yield return new WaitForSeconds(.7f);
        
            tra.RemoveAllChild();
            if (MainBall != null)
            {
                MainBall.gameObject.Setactive(false);
                Destroy(MainBall);//移除基础球
                MainBall = null;
            }
            //-------------创建基础球
            MainBall = Instantiate(_obj) as GameObject;
            MainBall.transform.SetParent(tra.parent.parent);
            _arrow = MainBall.transform.GetChild(0).gameObject;
            MainBall.AddComponent<Ball>();
            MainBall.transform.localPosition = _mallPos;

            MainBall.GetComponent<Ball>().NumIndex = _zumaTables.GetSection(id).MainIndex;
            MainBall.GetComponent<Ball>().SetBallNum();
            CreatCircle(false);
            _mainindex = MainBall.GetComponent<Ball>().NumIndex;
          
            SpriteRenderer[] bgs = tra.parent.parent.GetComponentsInChildren<SpriteRenderer>();

            foreach (var bgItem in bgs)
            {
                // The new ring starts invisible and fades in with the rest through ShowGuidBall.
                bgItem.color =new Color(1,1,1,0f);
            }
            ShowGuidBall();
            UIZumaGuidView.Show(id);
            // Opening input last keeps shots out while the guide ring is being replaced.
            IsMove = false;
        }

        /// <summary>
        /// Turns the step's NumsIndex text into ring values; a missing section gives an empty list.
        /// </summary>
        List<int> GetGuidNums(int id)
        {
            Debug.LogError("GetGuidNums"+id);
            ZumaGuidConfig zumaGuidData = _zumaTables.GetSection(id);
            List<int> list = new List<int>();
            if (zumaGuidData != null)
            {
                // "[1,2,3]" splits into "", "1", "2", "3", "", so the loop below skips the first
                // and last pieces; Convert.ToInt32 throws on any other non-numeric piece.
                string[] temp = zumaGuidData.NumsIndex.Split('[', ',',']');
                for (int i = 1; i < temp.Length-1; i++)
                {
                    list.Add( Convert.ToInt32(temp[i]));
                }
            }
            return list;


        }

        public GameObject Mainball() {
            Debug.LogError("Mainball()");
            return MainBall;
        }

        public Transform Tra() {
            return tra;
        }
        /// <summary>
        /// 保存上次结果
        /// </summary>
        void SaveLastBallDate() {
            _LastMainBallIndex = MainBall.GetComponent<Ball>().NumIndex;
            _LastballIndexList.Clear();
            for (int i = 0; i < tra.childCount; i++)
            {
                _LastballIndexList.Add(tra.GetChild(i).GetComponent<Ball>().NumIndex);
            }
        }




        /// <summary>
        /// Returns a Random.Range span (upper bound excluded) for new centre values: 1..4 until the
        /// target reaches 13, then 1 to target - 10. A target of 15 gives {1, 6}, so 1..5.
        /// </summary>
        private int[] RandRoamd()
        {
            int[] nums = new int[] { 1, 5 };

            int _tagetNum = GameController.Instance.ZumaController.ZumaTagetNum.GetDecrypted();
            if (_tagetNum >= 13)
            {
                nums = new int[] { 1, _tagetNum - 9 };
            }
            return nums;
        }
        #endregion

        /// <summary>
        /// A press starts aiming only on the outer circle and not over UI; holding turns the arrow;
        /// release fires. IsCilckCilcle carries the press through to the release.
        /// </summary>
        private void Update()
        {
            if (IsFail)
            { return; }

            if (IsCompand || IsMove) { return; }

            if (MainBall == null)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A press on UI also cancels an aim already running.
                if (GetOverUI() != null)
                {
                    IsCilckCilcle = false;//不合法发射
                    _arrow.Setactive(false);
                    return;
                }
                
                if (!IsClickOnCircle(Input.mousePosition))
                {
                    return;//每合法发射
                }

                IsCilckCilcle = true;//合法发射
                _arrow.Setactive(true);

            }
            if (Input.GetMouseButton(0) && IsCilckCilcle)
            {

                SetArrowDirection();

                // Only special balls, which have negative NumIndex, highlight the nearest ring
                // ball while aiming.
                if (IsShowOutLight())
                {
                    int index = GetbestDistance();
                       Debug.Log(index+"最近");
                    // A bomb (-1) marks its target with OutLightMaterial and a universal ball (-2)
                    // with SpriteOutMaterial; every other ring ball is reset to the shared sprite
                    // material.
                    tra.GetChild(index).GetChild(2).GetComponent<SpriteRenderer>().material = MainBall.GetComponent<Ball>().NumIndex ==-1 ? OutLightMaterial : SpriteOutMaterial;
                    for (int i = 0; i < tra.childCount; i++)
                    {
                       
                        if (index != i)
                        {
                            tra.GetChild(i).GetChild(2).GetComponent<SpriteRenderer>(). material = GameController.Instance.UiMgrBind.SpriteMaterial;
                        }
                    }
                }
            }

            if (Input.GetMouseButtonUp(0) && IsCilckCilcle)
            {
                AudiosZumaMgr.Instance ().PlaySound(SoundName.shoot);
                IsCilckCilcle = false;
                // Closes input for the flight; each branch's callback or the merge chain opens it
                // again.
                IsMove = true;
                _arrow.Setactive(false);
                SaveLastBallDate();
                if (IsShowOutLight())
                {
                    int index = GetbestDistance();
                    // Universal ball: flies to the nearest ball, which gains one level unless it
                    // is above MaxCompandNum.
                    if (MainBall.GetComponent<Ball>().NumIndex == -2)
                    {
                        MainBall.GetComponent<Ball>().MoveNewPos(tra.GetChild(index).transform.localPosition, () =>
                        {
                            Ball ballOld = tra.GetChild(index).GetComponent<Ball>();
                            ballOld.transform.GetChild(2).GetComponent<SpriteRenderer>().material = GameController.Instance.UiMgrBind.SpriteMaterial;
                            IsMove = false;
                            IsCompand = false;
                            AudiosZumaMgr.Instance().PlaySound(SoundName.universal);

                            // With a target of 12 or less the cap is 8, so a ball at 8 still goes
                            // up to 9 and a ball at 9 is refused.
                            if (ballOld.NumIndex <=MaxCompandNum())
                            {
                                ballOld.NumIndex++;
                                ballOld.SetBallNum();
                                GameController.Instance.ZumaController.AddSorce(ballOld.NumIndex);
                                GameController.Instance.ZumaController.UpdateTagetNum(ballOld.NumIndex);
                                CreatBallAfterUseItem();
                                // Input stays closed until this merge check ends the chain.
                                IsCompand = true;
                                // 0.1 s later Compand checks the raised ball against its
                                // neighbours.
                                StartCoroutine(CompandAfterUserItem(index, 0.1f));

                                GameController.Instance.SetMgr.ShortShake();
                            }
                            else
                            {

                                // On refusal the ball returns to the centre still set to -2, and
                                // input is already open, so it can be aimed again.
                                MainBall.transform.localPosition = _mallPos;
                                int number = GameController.Instance.ZumaController.ZumaTagetNum;
                                SingBase<TipsMgr>.Instance.ShowTip(string.Format("最大只能与{0}合成哦~", (number <= 12 ? 256.ToString() : Utility.GetObjectBallNum(number - 4).SwitchUnit())), 2f, 90f);

                            }


                        });
                    }
                    // Bomb: the nearest ball is removed, the others close up, and a merge check
                    // runs where the hole was.
                    if (MainBall.GetComponent<Ball>().NumIndex == -1)
                    {
                        MainBall.GetComponent<Ball>().MoveNewPos(tra.GetChild(index).transform.localPosition, () =>
                        {
                            var go = tra.GetChild(index).gameObject;

                            go.Setactive(false);
                            EffectBoomb.transform.position = go.transform.position;
                            EffectBoomb.Setactive(true);
                            // Destroy is deferred to the end of the frame, so the ball is moved
                            // out of tra first; the loop below then sees the smaller count.
                            go.transform.SetParent(tra.parent);
                            Destroy(go);
                            AudiosZumaMgr.Instance().PlaySound(SoundName.bomb);
                            GameController.Instance.SetMgr.ShortShake();
                            for (int i = 0; i < tra.childCount; i++)
                            {
                                tra.GetChild(i).GetComponent<Ball>().Index = i;
                                // Indexes are renumbered to sibling order and each ball moves to
                                // the layout for the new size.
                                tra.GetChild(i).GetComponent<Ball>().MoveNewPos(BallposList[tra.childCount][i], null);
                            }
                            // Input stays closed until the delayed merge check below; Compand opens
                            // it when the chain ends.
                            IsMove = false;
                            IsCompand = true;
                            CreatBallAfterUseItem();
                            // When the last slot was bombed the index equals the new count: 10
                            // balls, slot 9 bombed, leaves 9 balls and index 8. An empty ring
                            // gives -1, which Compand never reads because it stops at one ball or
                            // fewer.
                            if (index >= tra.childCount)
                            {
                                index = tra.childCount - 1;
                            }
                            StartCoroutine(CompandAfterUserItem(index, 0.6f));
                        });
                    }
                }
                else
                {
                    // Plain ball: GetlatelyDistance picks a slot in the (n+1)-ball layout and
                    // already moves the other balls aside.
                    int index = GetlatelyDistance();

                    // In guide step 2, while IsZumaGuid is false, the slot is fixed at 5 whatever
                    // the aim.
                    if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid==false&&GameController.Instance.ZumaController.ZumaGuideMgr.Step ==2)
                    {
                       index = GetlatelyDistanceTELRAVIK5();
                    }
                    Vector2 pos = BallposList[tra.childCount + 1][index];

                    MainBall.GetComponent<Ball>().MoveNewPos(pos, () =>
                    {
                        GameController.Instance.SetMgr.ShortShake();
                        MainBall.transform.GetChild(0).gameObject.Setactive(false);
                        MainBall.transform.GetChild(1).gameObject.Setactive(true);
                        // The shot ball becomes a ring child at its slot so sibling order matches
                        // positions, and SetIndexBall renumbers every Index from that order.
                        MainBall.transform.SetParent(tra);
                        MainBall.transform.SetSiblingIndex(index);
                        MainBall.tag = "Ball";
                        CreatNewMainball();
                        SetIndexBall();
                        // A full ring is a loss only if the new ball matches neither neighbour;
                        // otherwise the merge below can shrink it.
                        if (IsFAIL(index))
                        {
                            IsFail = true;
                            UIFailView.Show(GameController.Instance.ZumaController.ZumaHistorySorce.ToString().UnitConverSionThreeNum(), GameController.Instance.ZumaController.ZumaSorce.ToString().UnitConverSionThreeNum(), UIZumaMainView.Instance);
                            Debug.Log("游戏失败");
                        }
                        else
                        {
                            Compand(index);
                        }
                    });
                }
            }
        }

    

        /// <summary>
        /// Reuses the same centre ball object after a special ball hits, giving it a new random
        /// value; its scale is zeroed before CreatAni.
        /// </summary>
        void CreatBallAfterUseItem()
        {
            MainBall.transform.localScale = Vector3.zero;
            MainBall.transform.localPosition = _mallPos;
            int[] rams = RandRoamd();
            int index = UnityEngine.Random.Range(rams[0], rams[1]);
            MainBall.GetComponent<Ball>().NumIndex = index;
            MainBall. GetComponent<Ball>().CreatAni();
            MainBall.GetComponent<Ball>().SetBallNum();
            _mainindex = index;
        }


        #region 小球发射方向

        /// <summary>
        /// 判断是否点击的是外围圆
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool IsClickOnCircle(Vector2 position)
        {
            // A zero-length raycast from the current mouse position hits only colliders under that
            // point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null
                && hit.collider.name == ZumaBgCircleBgName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first UI object under the pointer on the View canvas, then the Dialog
        /// canvas, or null. Each canvas needs a GraphicRaycaster.
        /// </summary>
        public GameObject GetOverUI()
        { 

            for (int i = 0; i < _canvas.Length; i++)
            {
                PointerEventData e = new PointerEventData(EventSystem.current);
                e.position = Input.mousePosition;
                GraphicRaycaster gr = _canvas[i].GetComponent<GraphicRaycaster>();
                List<RaycastResult> results = new List<RaycastResult>();
                gr.Raycast(e, results);

     

                if (results.Count != 0)
                {

                    return results[0].gameObject;
                }
            }
            return null;
        }


        /// <summary>
        /// A new object is needed because the previous centre ball has just become a ring child.
        /// </summary>
        void CreatNewMainball()
        {
            MainBall = Instantiate(_obj) as GameObject;
            MainBall.transform.SetParent(tra.parent.parent);
            MainBall.transform.localPosition = _mallPos;
            _arrow = MainBall.transform.GetChild(0).gameObject;
            MainBall.AddComponent<Ball>();
            int[] rams = RandRoamd();
            int index = UnityEngine.Random.Range(rams[0], rams[1]);
            MainBall.GetComponent<Ball>().NumIndex = index;
            MainBall.GetComponent<Ball>().SetBallNum();
            _mainindex = MainBall.GetComponent<Ball>().NumIndex;
        }
        /// <summary>
        /// 调整方向
        /// </summary>
        void SetArrowDirection()
        {
            Vector3 boardCenter = Input.mousePosition;
            Vector3 arrowCenter = Camera.main.WorldToScreenPoint(_arrow.transform.position);
            Vector3 pointCenter = boardCenter - arrowCenter;
            pointCenter.z = 0;
            pointCenter = pointCenter.normalized;
            _arrow.transform.up = pointCenter;
        }




        #endregion





        #region 调整球位置

        /// <summary>
        /// 重组
        /// </summary>
        void ChangeTrailoffCircle()
        {
            // BallposList[n + 1].Count - 1 equals n, so each of the n ring balls moves to its slot
            // in the n-ball layout; used after a merge takes a ball out.
            for (int i = 0; i < BallposList[tra.childCount + 1].Count - 1; i++)
            {
                tra.GetChild(i).GetComponent<Ball>().MoveNewPos(new Vector3(BallposList[tra.childCount][i].x, BallposList[tra.childCount][i].y, 0), null);
            }
        }
        /// <summary>
        /// Same respacing as ChangeTrailoffCircle, but through a 0.5 s DOLocalMove tween.
        /// </summary>
        void ChangeFilloutCircle()
        {
            for (int i = 0; i <BallposList[tra.childCount + 1].Count - 1; i++)
            {
                Sequence lab_sequence = DOTween.Sequence();
                lab_sequence.Append(tra.GetChild(i).transform.DOLocalMove(new Vector3(BallposList[tra.childCount][i].x, BallposList[tra.childCount][i].y, 0), 0.5f, false));
            }
        }
        /// <summary>
        /// 获取最近球
        /// </summary>
        /// <returns></returns>
        int GetlatelyDistance()
        {
            // Aim point is one unit along the arrow from the centre ball; the nearest slot of the
            // (n+1)-ball layout to it is chosen.
            Vector2 pos = MainBall.transform.localPosition + _arrow.transform.up * 1f;
            int count = tra.transform.childCount;
            int mIndex = 0;
            float distance = Vector2.Distance(pos, BallposList[count + 1][0]);
            for (int i = 0; i < BallposList[count + 1].Count; ++i)
            {
                var distNew = Vector2.Distance(pos, BallposList[count + 1][i]);
                if (Mathf.Abs(distance) > Mathf.Abs(distNew))
                {
                    distance = distNew;
                    mIndex = i;
                }
            }
            MainBall.GetComponent<Ball>().Index = mIndex;//获得相应索引
            for (int i = 0; i < BallposList[count + 1].Count - 1; i++)
            {
                GameObject go = GetIndexBall(i);
                if (go == null) continue;
                Ball ball = go.GetComponent<Ball>();
                // Balls at or after the chosen slot shift one slot along and earlier ones keep
                // theirs: with 4 balls and slot 2, balls 0 and 1 stay in slots 0 and 1, balls 2
                // and 3 move to 3 and 4.
                if (ball.Index >= mIndex)
                {
                    ball.MoveNewPos(new Vector3(BallposList[count + 1][ball.Index + 1].x, BallposList[count + 1][ball.Index + 1].y), null);
                }
                else 
                {
                    ball.MoveNewPos(new Vector3(BallposList[count + 1][ball.Index ].x, BallposList[count + 1][ball.Index].y), null);
                }

            }
            return mIndex;
        }
        /// <summary>
        /// Same shifting as GetlatelyDistance with the slot fixed at 5, used by guide step 2.
        /// </summary>
        int GetlatelyDistanceTELRAVIK5()
        {
            int count = tra.transform.childCount;
            int mIndex = 5;
            
            MainBall.GetComponent<Ball>().Index = mIndex;//获得相应索引
            for (int i = 0; i < BallposList[count + 1].Count - 1; i++)
            {
                GameObject go = GetIndexBall(i);
                if (go == null) continue;
                Ball ball = go.GetComponent<Ball>();
                if (ball.Index >= mIndex)
                {
                    ball.MoveNewPos(new Vector3(BallposList[count + 1][ball.Index + 1].x, BallposList[count + 1][ball.Index + 1].y), null);
                }
                else
                {
                    ball.MoveNewPos(new Vector3(BallposList[count + 1][ball.Index].x, BallposList[count + 1][ball.Index].y), null);
                }

            }
            return mIndex;
        }

        /// <summary>
        /// Nearest existing ball in the n-ball layout; special balls hit a ball instead of a gap,
        /// so the layout is not grown.
        /// </summary>
        int GetbestDistance()
        {
            Vector2 pos = MainBall.transform.localPosition + _arrow.transform.up * 1f;
            int count = tra.transform.childCount;
            int mIndex = 0;
            float distance = Vector2.Distance(pos, BallposList[count ][0]);
            for (int i = 0; i < BallposList[count ].Count; ++i)
            {
                var distNew = Vector2.Distance(pos, BallposList[count ][i]);
                if (Mathf.Abs(distance) > Mathf.Abs(distNew))
                {
                    distance = distNew;
                    mIndex = i;
                }
            }
            return mIndex;
        }




   


        /// <summary>
        /// Searches ring children by Ball.Index rather than sibling order; returns null when none
        /// matches.
        /// </summary>
        GameObject GetIndexBall(int index)
        {
            for (int i = 0; i < tra.transform.childCount; ++i)
            {
                if (tra.GetChild(i).GetComponent<Ball>().Index == index)
                {
                    return tra.GetChild(i).gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Highest level a universal ball may raise: 8 while the target is 12 or less, then target
        /// - 4 (a target of 16 gives 12).
        /// </summary>
        int MaxCompandNum() {
            int  _tagetNum =GameController.Instance.ZumaController.ZumaTagetNum;
            if (_tagetNum <= 12)
            {

                return 8;
            }
            return _tagetNum - 4;
        }

        /// <summary>
        /// Renumbers Index to sibling order; it always returns null.
        /// </summary>
        GameObject SetIndexBall()
        {
            for (int i = 0; i < tra.transform.childCount; ++i)
            {
                tra.GetChild(i).GetComponent<Ball>().Index = i;
            }
            return null;
        }
        #endregion
        #region 判断失败合成
        /// <summary>
        /// 是否失败
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        bool IsFAIL(int index)
        {
            if (tra.childCount < maxCount)
            {
                return false;
            }

            Ball ball = tra.GetChild(index).GetComponent<Ball>();
            Ball ball2;
            if (index == tra.childCount - 1)
            {
                ball2 = tra.GetChild(0).GetComponent<Ball>();
            }
            else
            {
                ball2 = tra.GetChild(index + 1).GetComponent<Ball>();
            }
            if (ball.NumIndex == ball2.NumIndex)
            {
                return false;
            }
            Ball ball3 = null;
            if (index == 0)
            {
                ball3 = tra.GetChild(tra.childCount - 1).GetComponent<Ball>();
            }
            else
            {
                ball3 = tra.GetChild(index - 1).GetComponent<Ball>();
            }
                if (ball.NumIndex == ball3.NumIndex)
                {
                return false;
                }
                return true;
        }

        void FailAni() {
            Sequence lab_sequence = DOTween.Sequence();
            lab_sequence.Append(tra.parent.transform.DOLocalRotate(new Vector3(0, 0, -360) * 2, 2, RotateMode.Fast)).SetEase(Ease.InOutQuint);
        }

        /// <summary>
        ///合成
        /// </summary>
        /// <param name="index"></param>
        void Compand(int index)
        {
            // With one ball or none there is no pair, so the chain ends here; comPandCount is left
            // as it is.
            if (tra.childCount <= 1)
            {
                IsMove = false;
                IsCompand = false;
                return;
            }
            Ball _oneBall = tra.GetChild(index).GetComponent<Ball>();
            Ball _twoBall = null;
            if (index == tra.childCount - 1)
            {
                _twoBall = tra.GetChild(0).GetComponent<Ball>();
            }
            else
            {
                _twoBall = tra.GetChild(index + 1).GetComponent<Ball>();
            }

            if (_oneBall.NumIndex == _twoBall.NumIndex)
            {


                IsCompand = true;
                _oneBall.MoveCompand(_twoBall.transform.localPosition, () =>
                {
                    _twoBall.gameObject.Setactive(false);
                    _twoBall.transform.SetParent(tra.parent.parent);
                    // The absorbed ball has already left tra, so each ball from its old index on
                    // moves down one Index: removing index 3 of 6 makes balls 4 and 5 into 3 and
                    // 4.
                    SetBallindex(_twoBall.Index);
            
                    CompandindexChange(_oneBall);
                    Destroy(_twoBall.gameObject);
                    ChangeTrailoffCircle();
                    comPandCount++;
                    GameController.Instance.ZumaController.PayComboSound(comPandCount);
               
                    HeChengSeed(_oneBall.NumIndex);
                    // The +1 from CompandindexChange arrives 0.2 s later, so this reads the level
                    // before the merge: a pair at 10 or more goes to IS2048.
                    if (_oneBall.NumIndex >= 10 )
                    {
                
                        IS2048(_oneBall);
                    }
                    else
                    {
                        StartCoroutine(CompandTwo(_oneBall.Index));
                    }
                });

            }
            else
            {
                Ball _threeBall = null;
                if (index == 0)
                {
                    _threeBall = tra.GetChild(tra.childCount - 1).GetComponent<Ball>();
                }
                else
                {
                    _threeBall = tra.GetChild(index - 1).GetComponent<Ball>();
                }

                // The previous neighbour moves onto the ball at index, so the merged ball keeps
                // its place.
                if (_oneBall.NumIndex == _threeBall.NumIndex)
                {
                    Debug.Log("合成"+ Math.Pow(2, _oneBall.Index));
                    IsCompand = true;
                    _threeBall.MoveCompand(_oneBall.transform.localPosition, () =>
                    {
                        _threeBall.gameObject.Setactive(false);
                        _threeBall.transform.SetParent(tra.parent.parent);
                        SetBallindex(_threeBall.Index);

                        CompandindexChange(_oneBall);
                        Destroy(_threeBall.gameObject);
                        comPandCount++;
                        GameController.Instance.ZumaController.PayComboSound(comPandCount);

                        ChangeTrailoffCircle();
                        HeChengSeed(_oneBall.NumIndex);
                        if (_oneBall.NumIndex >= 10 )
                        {
                       
                            IS2048(_oneBall);
                        }
                        else
                        {
                            StartCoroutine(CompandTwo(_oneBall.Index));
                        }
                    });
                }
                else
                {
                    // No match ends the chain: input opens, the combo resets, and a full ring
                    // counts as a loss.
                    IsMove = false;
                    IsCompand = false;
                    comPandCount = 0;
                    if (tra.childCount >= maxCount)
                    {
                        IsFail = true;
                       
                        UIFailView.Show(GameController.Instance.ZumaController.ZumaHistorySorce.ToString().UnitConverSionThreeNum(), GameController.Instance.ZumaController.ZumaSorce.ToString().UnitConverSionThreeNum(), UIZumaMainView.Instance);
                    }

                    // Outside the main game (IsZumaGuid false) the end of a chain moves the guide
                    // on.
                    if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid == false)
                    {
                        Debug.LogError("二号位置");
                        GameController.Instance.ZumaController.ZumaGuideMgr.NextGuid();
                    }
                }
            }


        }
        /// <summary>
        /// 埋点数据
        /// </summary>
        /// <param name="numIndex"></param>
        private void HeChengSeed(int numIndex)
        {
            // Only merges from level 4 up are reported, as the pre-merge level plus 5.
            if (numIndex >= 4)
            {
                StatesLog<int, int> info = new StatesLog<int, int>(StatesGame.id, numIndex + 5);
                SingBase<NetMgr>.Instance.GameToPost(info, JieKouEnum.埋点数据接口, null, null);
            }
        }
        /// <summary>
        /// 合成2048后的爆炸效果
        /// </summary>
        void IS2048(Ball ball) {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.has2048);
            int index = ball.Index;
            var go = ball.gameObject;
            go.Setactive(false);

            go.transform.SetParent(tra.parent);
            // EffectCompand is detached from the ring before the ball goes.
            EffectCompand.transform.parent = null;

            Destroy(go);
            AudiosZumaMgr.Instance().PlaySound(SoundName.bomb);
            GameController.Instance.SetMgr.ShortShake();
            for (int i = 0; i < tra.childCount; i++)
            {
                tra.GetChild(i).GetComponent<Ball>().Index = i;
                tra.GetChild(i).GetComponent<Ball>().MoveNewPos(BallposList[tra.childCount][i], null);
            }
            // As after a bomb, input stays closed until the delayed merge check ends the chain.
            IsMove = false;
            IsCompand = true;
            CreatBallAfterUseItem();
            if (index >= tra.childCount)
            {
                index = tra.childCount - 1;
            }
            StartCoroutine(CompandAfterUserItem(index, 0.6f));
        }

        IEnumerator CompandTwo(int index)
        {
            // Exactly three merges in one chain open a reward dialog; the chain carries on either
            // way.
            if (comPandCount ==3)
            {

                //直接出红包
                if (HB_state.hb_dic[HB_enum.新手红包].isOpne)
                {
                    //新手红包开启
                    UIXsHBDiolog.Show();
                  
                }
                else if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid)
                {//有V0的红包
                    UILuckyHBDiolog.Show();
                    ZumaGuideMgr.isNewPlayer = false;
                }
                else
                {
                    Debug.LogError("3连击给红包异常了");
                }

            }
            yield return new WaitForSeconds(.5f);
            // Index is the merged ball's Index read before the wait; Compand reads the ring as it
            // is after it.
            Compand(index);
        }

        void CompandindexChange(Ball ball)
        {
            // The effect sits on the ring's parent, not on the merged ball, so the bomb, undo and
            // ring rebuilds that destroy balls leave it alive for the next merge.
            EffectCompand.transform.SetParent(tra.parent);
            EffectCompand.transform.position = ball.transform.position;
            EffectCompand.Setactive(true);
            StartCoroutine(CompandindexChangeMatertial(ball));
        }

        IEnumerator CompandindexChangeMatertial(Ball ball) {
            yield return new WaitForSeconds(.2f);
            // The level rises even on a ball IS2048 has already destroyed, so score and target use
            // the new value.
            ball.NumIndex += 1;
            if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid)
            {
                // Score and target advance only while IsZumaGuid is true, so guide merges do not
                // count.
                GameController.Instance.ZumaController.AddSorce(ball.NumIndex);
                GameController.Instance.ZumaController.UpdateTagetNum(ball.NumIndex);
            }
            // IS2048 has destroyed a 2048 ball by now; its score still counts, its look is gone.
            if (ball != null)
            {
                ball.SetBallNum();
            }
            GameController.Instance.SetMgr.ShortShake();
        }

        /// <summary>
        /// Lowers Index by one for each child from sibling index on, so Index matches sibling order
        /// after a ball leaves tra.
        /// </summary>
        void SetBallindex(int index)
        {
            for (int i = index; i < tra.childCount; i++)
            {
                tra.GetChild(i).GetComponent<Ball>().Index -= 1;
            }
        }
        #endregion
        /// <summary>
        /// Delayed merge check: 0.1 s after a universal ball, 0.6 s after a ball is removed.
        /// </summary>
        IEnumerator CompandAfterUserItem(int index, float time)
        {
            yield return new WaitForSeconds(time);
            Compand(index);
        }



        /// <summary>
        /// Set on a loss; Update stops taking input until an item or ReStart clears it.
        /// </summary>
        bool IsFail = false;

        /// <summary>
        /// Negative NumIndex marks a special ball: -1 bomb, -2 universal.
        /// </summary>
        bool IsShowOutLight() {
            return MainBall.GetComponent<Ball>().NumIndex < 0;
        }

        /// <summary>
        /// 是否有撤销球
        /// </summary>
        /// <returns></returns>
        public bool IsCanWithdraItem() {
            if (IsCompand || IsMove)
            {
                return false;
            }
            // Refused when no snapshot is kept or the ring is full.
            if (_LastballIndexList.Count == 0 || _LastMainBallIndex == 0) {
                return false;
            }

            if (tra.childCount >= maxCount) {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Whether the last shot is kept to undo (IsCanWithdraItem's snapshot check). The fail view's undo takes back
        /// the shot that filled the ring while IsMove is still set, which IsCanWithdraItem refuses.
        /// </summary>
        public bool HasWithdrawShot() {
            return _LastballIndexList.Count != 0 && _LastMainBallIndex != 0;
        }
        /// <summary>
        /// 是否有炸弹球
        /// </summary>
        /// <returns></returns>
        public bool IsCanBoobItem() {
            // A bomb needs at least two ring balls and a centre ball that is not already special.
            if (IsCompand || IsMove)
            {
                return false;
            }

            if (tra.childCount <= 1) {
                return false;
            }
            if (MainBall.GetComponent<Ball>().NumIndex <0)
            {
                return false;
            }
            return true;
        }

    

        /// <summary>
        /// A universal ball needs at least one ring ball to hit and a centre ball that is not
        /// already special.
        /// </summary>
        public bool IsCanUniversalItem()
        {
            if (IsCompand || IsMove)
            {
                return false;
            }

            if (tra.childCount <=0)
            {
                return false;
            }
            if (MainBall.GetComponent<Ball>().NumIndex < 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 使用撤销球
        /// </summary>
        public void UseWithdrawItem()
        {
            MainBall.transform.localScale = Vector3.zero;
            Ball ball = MainBall.GetComponent<Ball>();
            ball.NumIndex = _LastMainBallIndex;
            _mainindex = ball.NumIndex;
            ball.SetBallNum();
            ball.CreatAni();
            // The ring grew since the snapshot, as after a plain shot: children beyond its length
            // are removed.
            if (_LastballIndexList.Count < tra.childCount)
            {
                for (int i = 0; i < tra.childCount; i++)
                {
                    if (i >= _LastballIndexList.Count)
                    {
                        tra.GetChild(i).gameObject.Setactive(false);
                        // Destroy is deferred, so childCount stays the same through this loop and
                        // each GetChild(i) stays valid.
                        Destroy(tra.GetChild(i).gameObject);
                    }
                    else
                    {
                        Ball itembBall = tra.GetChild(i).GetComponent<Ball>();
                        itembBall.NumIndex = _LastballIndexList[i];
                        itembBall.transform.localPosition = BallposList[_LastballIndexList.Count][i];
                        itembBall.SetBallNum();
                    }
                }
            }
            else
            {
                for (int i = 0; i < tra.childCount; i++)
                {
                    Ball itembBall = tra.GetChild(i).GetComponent<Ball>();
                    itembBall.NumIndex = _LastballIndexList[i];
                    itembBall.transform.localPosition = BallposList[_LastballIndexList.Count][i];
                    itembBall.SetBallNum();
 
                }
                // The ring shrank, as after merges or a bomb: the missing balls are made at the
                // end. A snapshot of 6 against 4 children adds two balls in slots 4 and 5 with
                // values [4] and [5].
                int nums = _LastballIndexList.Count - tra.childCount;
                for (int i = 0; i < nums; i++)
                {
                    GameObject obj = Instantiate(_obj) as GameObject;
                    obj.AddComponent<Ball>();
                    Ball ball1 = obj.GetComponent<Ball>();
                    obj.transform.SetParent(tra);
                    obj.transform.localPosition = BallposList[_LastballIndexList.Count][_LastballIndexList.Count - nums + i];
                    ball1.Index = _LastballIndexList.Count - nums + i;
                    ball1.NumIndex = _LastballIndexList[_LastballIndexList.Count - nums + i];
                    ball1.SetBallNum();
                    // SetParent without a false argument keeps world scale, so local scale is set
                    // back to one.
                    ball1.transform.localScale = Vector3.one;
                }
            }
            _LastballIndexList.Clear();
            _LastMainBallIndex = 0;
            // As with the other items, an undo from the fail view clears the loss and the shot
            // that caused it, so Update takes input again.
            IsFail = false;
            IsMove = false;
            IsCompand = false;
        }
        /// <summary>
        /// 使用炸弹球
        /// </summary>
        public void UseBoombItem()
        {
            // Makes the centre ball a bomb; clearing IsFail lets play go on from a lost ring.
            Ball ball = MainBall.GetComponent<Ball>();

            ball.NumIndex = -1;
            ball.SetBallNum();
            IsFail = false;
            IsMove = false;
            IsCompand = false;
        }
        /// <summary>
        /// 使用万能球
        /// </summary>
        public void UseUniversalBallItem()
        {
            Ball ball = MainBall.GetComponent<Ball>();
            // Makes the centre ball a universal ball; the flags are cleared as with the bomb.
            ball.NumIndex = -2;
            ball.SetBallNum();
            IsFail = false;
            IsMove = false;
            IsCompand = false;
          
        }


        /// <summary>
        /// 退出到后台的时候保存数据
        /// </summary>
        public void Save()
        {
            // Progress is stored only while IsZumaGuid is true, and once the ring is built and not
            // moving (the controllers save every few frames, from the start and while the tutorial
            // ring is replaced). CreatBall reads these keys back on the next start.
            if (GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid && MainBall != null && !IsMove)
            {
                _ballIndexList.Clear();
                for (int i = 0; i < tra.childCount; i++)
                {
                    _ballIndexList.Add(tra.GetChild(i).GetComponent<Ball>().NumIndex);
                }
                //将要保持的list转化为string类型 
                ObscuredPrefs.SetString(BallIndexListKey, JsonMapper.ToJson(_ballIndexList));
                ObscuredPrefs.SetInt(MainIndexkey, _mainindex);
            }
        }
        /// <summary>
        /// 重置消除
        /// </summary>
        public void ReStart()
        {
           
            _ballIndexList.Clear();
            // The last shot belongs to the old game, so the new ring has nothing to undo.
            _LastballIndexList.Clear();
            _LastMainBallIndex = 0;
            tra.RemoveAllChild();
            MainBall.gameObject.Setactive(false);
            Destroy(MainBall.gameObject);//移除基础球
            MainBall = null;
            //-------------创建基础球
            int[] rams = RandRoamd();
            int index = UnityEngine.Random.Range(rams[0], rams[1]);
            MainBall = Instantiate(_obj) as GameObject;
            MainBall.transform.SetParent(tra.parent.parent);
            _arrow = MainBall.transform.GetChild(0).gameObject;
            MainBall.AddComponent<Ball>();
            MainBall.transform.localPosition = _mallPos;
            MainBall.GetComponent<Ball>().NumIndex = index;
            MainBall.GetComponent<Ball>().SetBallNum();
            RestCreat();
            _mainindex = MainBall.GetComponent<Ball>().NumIndex;
            // The flags clear only 0.1 s later, so Update takes no input in between when the game
            // was lost.
            StartCoroutine(RecoverGame());
          
        }

        /// <summary>
        /// Opens input after ReStart by clearing every gate Update checks.
        /// </summary>
        IEnumerator RecoverGame() {
            yield return new WaitForSeconds(.1f);
            IsFail = false;
            IsCompand = false;
            IsMove = false;
        }
    }
}
