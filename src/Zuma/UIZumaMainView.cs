/*
 * Drives the Zuma home screen. It wires the bound layout's buttons to popups, ad messages and item
 * purchases, and keeps the score, target, diamond and item-count labels in step with
 * GameController. It also runs one-second timers for reward bubbles and idle interstitials.
 * OnLoadFinish does the one-time wiring and starts TimerHB and TimerCP, each of which restarts
 * itself every second. OnShow runs on each display: it registers for 主页数据刷新 and dispatches that
 * message at once, so RestCallBack posts 首页数据 and RestMoney fills the header. Item buttons try
 * ItemZumaMgr first and fall back to a rewarded video; TryUsetItem instead falls back to a diamond
 * purchase, whose Yes handlers deduct the price and restock.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TaskMoney;
using UnityEngine;
using UnityEngine.UI;

namespace Zuma
{
    public class UIZumaMainView : UIInstance, IMsgSender, IMsgReceiver
    {
        /// <summary>
        /// Set in OnLoadFinish to the loaded view. OnShow passes it to UIFailView as the owner.
        /// </summary>
        public static UIZumaMainView Instance;
        /// <summary>
        /// Fetched from the same GameObject in OnLoadFinish; every widget access goes through it,
        /// so nothing here works before that.
        /// </summary>
        public UIZumaMainViewBind _bind;

        /// <summary>
        /// Callback stored by Show(Action). OnShow invokes it on every display, not only the first,
        /// until a later Show call overwrites it.
        /// </summary>
        private Action _action1;

        /// <summary>
        /// Instance of the ZumanResource prefab, assigned only inside the load callback. BallParent
        /// returns it, and it is shown or hidden with the view.
        /// </summary>
        private GameObject ZuResource;

        /// <summary>
        /// Cloud reward buttons in yun1, yun2, yun3 order. OnClickYunHB indexes the list with the
        /// 1-based cloud number minus one, and TimerHB re-enables the first hidden one.
        /// </summary>
        private List<GameObject> yuns = new List<GameObject>(3);
        /// <summary>
        /// The 10 and 20 in these prompts must match the diamond checks in TryUsetItem and the costs
        /// taken in the Yes...ItemAction handlers.
        /// </summary>
        private string boombDesStr = "是否花费10钻石购买一个炸弹道具";
        private string univalDesStr = "是否花费20钻石购买一个万能道具";
        private string withdrawDesStr = "是否花费10钻石购买一个撤销道具";

        /// <summary>
        /// Read in RestMoney to show or hide btn4; it starts as true.
        /// </summary>
        public static bool djlq_switch { get; set; } = true;

        public static void Show()
        {
            Show(null);
        }
        /// <summary>
        /// Stores action on the instance through the UIMgr.Show callback, so OnShow can run it.
        /// </summary>
        public static void Show(Action action)
        {
            UIMgr.Show<UIZumaMainView>(obj =>
            {
                obj._action1 = action;
            });
        }
        public static void Close()
        {
            Close<UIZumaMainView>();
        }

        AndroidJavaClass AdManager = new AndroidJavaClass("com.bytedance.ad.sdk.mediation.AdManager");
        AndroidJavaClass FeedAdManager = new AndroidJavaClass("com.bytedance.ad.sdk.mediation.FeedAdManager");
        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();

            Instance = this;
            _bind = GetComponent<UIZumaMainViewBind>();

            // The prefab is instantiated inside this callback, so ZuResource stays null until the
            // callback runs; BallParent and the Setactive calls depend on it.
            ResourcesDatabase.Load("entity/prefabs/ZumanResource.prefab", Resourcobj =>
            {
                ZuResource = Instantiate(Resourcobj) as GameObject;

            });

            _bind.StopBtn.onClick.AddListener(OnStopBtn);
            _bind.AddDimandBtn.onClick.AddListener(OnAddDiamandCountBtn);
            // Points UpdateDioman at this view's diamond-label refresh, so holders of that
            // delegate redraw the count.
            UpdateDioman = UpdateDimandCount;
            _bind.WithdrawItemBtn.onClick.AddListener(OnWithdrawItemBtn);
            _bind.BoombBtn.onClick.AddListener(OnBoombItemBtn);
            _bind.AllpowerfulBtn.onClick.AddListener(OnUniversalBallItemBtn);

            _bind.jlBtn.onClick.AddListener(JLGG);//激励
            _bind.qpBtn.onClick.AddListener(QPGG);//强拼
            _bind.banerBtn.onClick.AddListener(BannerGG);//banner
            _bind.charuBtn.onClick.AddListener(ChaRuGG);//插入
            _bind.yuanshenBtn.onClick.AddListener(YuanshenBtn);//原生

            _bind.tixian1.onClick.AddListener(OpenTIXIAN);
            _bind.tixian2.onClick.AddListener(OpenTIXIAN);

            _bind.supperHB.onClick.AddListener(OnSupperHB);

            _bind.onlineHBBtn.onClick.AddListener(OnClickOnlineHB);

            // Adding in this order makes indexes 0..2 match the numbers 1..3 passed to
            // OnClickYunHB below.
            yuns.Add(_bind.yun1.gameObject);
            yuns.Add(_bind.yun2.gameObject);
            yuns.Add(_bind.yun3.gameObject);
            _bind.yun1.onClick.AddListener(() => OnClickYunHB(1));
            _bind.yun2.onClick.AddListener(() => OnClickYunHB(2));
            _bind.yun3.onClick.AddListener(() => OnClickYunHB(3));

            // Visibility is read from StatesGame.Cqg_is_open once, at load time; this class does
            // not re-toggle the button later.
            _bind.cqgBtn.gameObject.SetActive(StatesGame.Cqg_is_open);
            _bind.cqgBtn.onClick.AddListener(() =>
            {
                UICqgViem.Show();
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
            });

            _bind.btn1.onClick.AddListener(OnBtn1);
            _bind.btn2.onClick.AddListener(OnBtn2);
            _bind.btn3.onClick.AddListener(OnBtn3);
            _bind.btn4.onClick.AddListener(OnBtn4);

            // Both countdowns start from load time. lastYun123HB keeps its default DateTime, so
            // the first TimerHB tick already counts far more than 180 seconds and shows a cloud.
            lastTimeflyHB = lastTimeOnline = System.DateTime.Now;
            StartCoroutine(TimerHB());
            StartCoroutine(TimerCP());

            // Loads the image at StatesGame.face into faceIcon, running the download on the NetMgr
            // singleton's coroutine host.
            SingBase<NetMgr>.Instance.StartCoroutine(SingBase<NetMgr>.Instance.DownloadPicUrl(StatesGame.face, _bind.faceIcon, true));
            
            // Invoke finds the method by its name string, so InitHD must keep that exact name.
            Invoke("InitHD", 0.3f);
        }
        private void InitHD()
        {
            GameEventMgr._ins.HongDianInit();
        }

        /// <summary>
        /// Toggles one red-dot object by key; keys not listed in the switch are ignored.
        /// </summary>
        public void ShowHongdian(HongDianEnum key, bool show)
        {
            switch (key)
            {
                case HongDianEnum.任务:
                    _bind.questHD.SetActive(show);
                    break;
                case HongDianEnum.存钱罐:
                    _bind.cqgHD.SetActive(show);
                    break;
                case HongDianEnum.签到:
                    _bind.qiandaoHD.SetActive(show);
                    break;
                case HongDianEnum.签到在线红包:
                    _bind.qiandaoOnlineHD.SetActive(show);
                    break;
                case HongDianEnum.转盘:
                    _bind.zhuanpanHD.SetActive(show);
                    break;
            }
        }

        private void OnSupperHB()
        {
            UISuperHBDiolog.Show();
        }
        /// <summary>
        /// Times of the last reset for each reward timer. TimerHB compares them with the second
        /// counts below.
        /// </summary>
        private DateTime lastTimeOnline { set; get; }
        private DateTime lastTimeflyHB { set; get; }
        private DateTime lastYun123HB { set; get; }
        /// <summary>
        /// OnlineHBseconds also serves as seconds per minute in TimerHB's countdown arithmetic.
        /// </summary>
        private const int OnlineHBseconds = 60, flyHBseconds = 120, yun123seconds = 180;
        /// <summary>
        /// True once the online countdown has reached zero. TimerHB recomputes it on every tick,
        /// and OnClickOnlineHB reads it.
        /// </summary>
        private bool onLineOK { set; get; }
        /// <summary>
        /// Counts idle seconds while GGMgr.HasCPGG is false. After 18 of them it requests 插屏广告1,
        /// unless ZumaGuideMgr.isNewPlayer is set. A held mouse button zeroes ttt in OnUpdate, so
        /// the 18 seconds must pass without input. Each pass starts a fresh copy of the coroutine,
        /// so it loops for the life of the view.
        /// </summary>
        IEnumerator TimerCP()
        {
            yield return new WaitForSeconds(1);

            if (!GGMgr.HasCPGG)
            {
                ttt++;
            }

            // The counter resets whether or not the ad is requested. Example: no input and no
            // current ad; ticks 1 to 18 raise ttt to 18, the request fires, and ttt returns to 0.
            if(ttt >= 18)
            {
                ttt = 0;
                if(!GGMgr.HasCPGG && !ZumaGuideMgr.isNewPlayer)
                {
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.插屏广告1);
                }
            }

            StartCoroutine(TimerCP());
        }
        /// <summary>
        /// Idle-second counter shared by TimerCP and OnUpdate.
        /// </summary>
        private int ttt = 0;
        /// <summary>
        /// Clicks on btn4 toward the next reward request; OnBtn4 resets it to 0 when the request is
        /// sent.
        /// </summary>
        private int lqCount;
        /// <summary>
        /// Divisor for the btn4Exp bar, fixed at 7 even when the jl_type 2 threshold is smaller.
        /// Example: a threshold of 3 fills the bar to 3/7 before the reset.
        /// </summary>
        private const int maxLqc = 7;
        /// <summary>
        /// Any frame with the left button held counts as activity and restarts TimerCP's idle
        /// count.
        /// </summary>
        protected override void OnUpdate()
        {
            if (Input.GetMouseButton(0))
            {
                ttt = 0;
            }
        }
        /// <summary>
        /// Runs once a second and then restarts itself. It shows the next hidden cloud every 180 s,
        /// opens the flying red packet dialog every 120 s, and redraws the online red packet
        /// countdown or its finished state.
        /// </summary>
        IEnumerator TimerHB()
        {
            yield return new WaitForSeconds(1);

            TimeSpan OnlineSp = DateTime.Now - lastTimeOnline;
            //当前时间 - 前一次时间x
            var flyHB = DateTime.Now - lastTimeflyHB;


            // Only the first inactive cloud is enabled per interval. When all three are showing
            // nothing is enabled, but the timestamp still resets.
            if ((DateTime.Now - lastYun123HB).TotalSeconds > yun123seconds)
            {
                lastYun123HB = System.DateTime.Now;
                foreach (var go in yuns)
                {
                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                        break;
                    }
                }
            }

            if (flyHB.TotalSeconds > flyHBseconds)
            {
                lastTimeflyHB = DateTime.Now;
                UIFlyHongbaoDiolog.Show();
            }

            // From 60 elapsed seconds on, the finished texts show and the icon animates. This
            // stays until OnlineHBRestart moves lastTimeOnline.
            if (OnlineHBseconds <= (int)OnlineSp.TotalSeconds)//在线红包
            {
                onLineOK = true;
                _bind.onLineTimer.SetActive(false);
                _bind.onLineCompete.SetActive(true);
                _bind.onlineHB_miao.text = "成";
                _bind.onlineHB_fen.text = "完";
                _bind.onlineHBAnim.SetBool("toRotation", true);
            }
            else
            {
                _bind.onLineTimer.SetActive(true);
                _bind.onLineCompete.SetActive(false);
                // Reached only below 60 elapsed seconds, so Minutes is 0 and allMiao is the
                // seconds left. Example: 45 s elapsed gives allMiao 15, miao 15 and fen 0, so the
                // labels read "00" and "15". At 0 s elapsed, allMiao 60 gives miao 0 and fen 60,
                // so they read "01" and "00".
                int allMiao = OnlineHBseconds - OnlineSp.Seconds - OnlineSp.Minutes * OnlineHBseconds;
                onLineOK = false;
                int miao = allMiao % OnlineHBseconds;
                int fen = allMiao - miao;
                // Pads a single digit with a leading zero.
                _bind.onlineHB_miao.text = (miao.ToString().Length < 2 ? "0" : "") + miao;
                _bind.onlineHB_fen.text = "0" + (fen / OnlineHBseconds);
                _bind.onlineHBAnim.SetBool("toRotation", false);
            }
            this.StartCoroutine(TimerHB()); ;
        }
        /// <summary>
        /// Opens the online red packet dialog only after TimerHB has set onLineOK; otherwise it
        /// shows a tip instead.
        /// </summary>
        public void OnClickOnlineHB()
        {
            if (onLineOK)
            {
                UIOnlineHBDiolog.Show();
            }
            else
            {
                UITipDiolog.Show("红包尚未冷却");
            }
        }
        /// <summary>
        /// Restarts the 60-second online countdown; the next TimerHB tick shows the timer again.
        /// </summary>
        public void OnlineHBRestart()
        {
            onLineOK = false;
            lastTimeOnline = System.DateTime.Now;
        }
        /// <summary>
        /// num is 1-based (1 to 3), matching the button lambdas in OnLoadFinish. A hidden cloud can
        /// reappear on a later TimerHB interval.
        /// </summary>
        private void OnClickYunHB(int num)
        {
            yuns[num - 1].SetActive(false);
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.气泡红包);
        }

        private void OpenTIXIAN()
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
            UIGetMoneyDiolog.Show(false);
        }
        private void OnBtn1()
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
            UIQuestViem.Show();
        }
        private void OnBtn2()
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
            UIQianDaoViem.Show(false);
        }
        private void OnBtn3()
        {
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
            UIZhuanPanView.Show();
        }

        /// <summary>
        /// The threshold is 7, or a fresh random 2 to 4 on every click when jl_type is 2; Range's
        /// int upper bound is exclusive. Clicks below the threshold raise lqCount. The click at the
        /// threshold resets it to 0 and posts 领取点击领钱奖励, which is answered by LQOK or LQFail.
        /// Example with threshold 7: clicks 1 to 7 raise lqCount to 7, and the eighth resets it and
        /// sends the request.
        /// </summary>
        private void OnBtn4()
        {
            int jiangli = 7;
            if(jl_type == 2)
            {
                jiangli = UnityEngine.Random.Range(2, 5);
            }
            var spine = _bind.btn4.GetComponentInChildren<SkeletonGraphic>();
            // Each click plays a throwaway copy of btn4's Spine animation, destroyed when the
            // animation completes. This runs before the can_lq check, so capped clicks still
            // animate.
            var obj = GameObject.Instantiate(spine.gameObject, spine.transform.parent);
            Spine.AnimationState.TrackEntryDelegate animComplete = entry =>
            {
                GameObject.Destroy(obj);
            };
            obj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
            obj.GetComponent<SkeletonGraphic>().AnimationState.Complete += animComplete;
            if (!can_lq)
            {
                UITipDiolog.Show("当天次数已达上限");
                return;
            }
            if (lqCount < jiangli)
            {
                lqCount++;
            }
            else
            {
                lqCount = 0;
                SingBase<NetMgr>.Instance.GameToPost("",JieKouEnum.领取点击领钱奖励, LQOK, LQFail);
            }
            _bind.btn4Exp.fillAmount = lqCount * 1f / maxLqc;
        }

        /// <summary>
        /// With jl_type 2, the response is parsed as N_GetHB.Root for UIGongXiViem. Otherwise the
        /// hongbaos object is shown and a home-data refresh is dispatched, but only while hongbaos
        /// is hidden; later successes do nothing.
        /// </summary>
        private void LQOK(string str)
        {
            if(jl_type == 2)
            {
                UIGongXiViem.Show(LitJson.JsonMapper.ToObject<N_GetHB.Root>(str));
            }
            else
            {
                if (!_bind.hongbaos.activeSelf)
                {
                    _bind.hongbaos.SetActive(true);
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.主页数据刷新);
                }
            }
        }
        /// <summary>
        /// Shows the failure text as a tip.
        /// </summary>
        private void LQFail(string str)
        {
            UITipDiolog.Show(str);
        }

        private void QPGG()
        {
            UItousu.Show();
        }
        /// <summary>
        /// Each ad button dispatches 显示广告 with its ad name and a callback that only logs; the
        /// message's receiver decides what is shown.
        /// </summary>
        private void JLGG()
        {
            Action actionJL = new Action(() =>
            {
                Debug.LogError("激励回调成功");
            });
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, actionJL);
        }

        private void BannerGG()
        {
            Action actionJL = new Action(() =>
            {
                Debug.LogError("banner回调成功");
            });
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.banner, actionJL);
        }

        private void ChaRuGG()
        {
            Action actionJL = new Action(() =>
            {
                Debug.LogError("插屏回调成功");
            });
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.插屏广告1, actionJL);
        }
        private void YuanshenBtn()
        {
            Action actionJL = new Action(() =>
            {
                Debug.LogError("原生广告回调成功");
            });
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.原生信息流广告, actionJL);
        }
        /// <summary>
        /// Hides the ball container, closes the guide view, stops the music and removes every
        /// handler this view registered. That includes the one added in OnShow, so each show
        /// registers it only once.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();

            UIUtility.Setactive(ZuResource, false);
            UIMgr.Close<UIZumaGuidView>();
            AudiosZumaMgr.Instance().ChangeBGMStatus(false);
            CMsgDispatcher.RemoveAllMessageHandler(this);
        }
        /// <summary>
        /// Handler for 主页数据刷新. The params are ignored, and a 首页数据 request is posted with RestMoney
        /// as the reply handler.
        /// </summary>
        private void RestCallBack(params object[] param)
        {
            SingBase<NetMgr>.Instance.GameToPost(JieKouEnum.首页数据, RestMoney);
        }
        /// <summary>
        /// Gate for btn4: when false, OnBtn4 shows the daily-cap tip instead of counting.
        /// </summary>
        static public bool can_lq { set; get; } //领钱
        /// <summary>
        /// A value of 2 selects the random 2 to 4 click threshold and the UIGongXiViem reward;
        /// other values use 7 clicks and the hongbaos object.
        /// </summary>
        static public int jl_type { set; get; } //领钱 2 抽奖
        /// <summary>
        /// Header values shown by RestMoney; this class only reads them.
        /// </summary>
        public static int hbjCount { get; set; }
        public static int ybCount { get; set; }
        public static int playerLv { get; set; }
        public static int playerExpBFB { get; set; }
        /// <summary>
        /// Applies the 首页数据 response. Each hb_config entry's name is parsed to an HB_enum, and its
        /// is_open, gk_video and task_id are copied onto the matching HB_state entry. Enum.Parse
        /// throws on a name that is not an HB_enum member, which stops the rest of this method. The
        /// header counters, the btn4 switch and the level display are refreshed afterwards.
        /// </summary>
        private void RestMoney(string obj)
        {
            var hbdata = new N_MainData.Handle();
            hbdata.DoJsonOnCode(obj);
            foreach (var item in hbdata.GetObj(obj).data.hb_config)
            {
                var hbkey = (HB_enum)Enum.Parse(typeof(HB_enum), item.name);
                HB_state.hb_dic.TryGetValue(hbkey, out var hb_state);

                // Flags are true only for 1; any other value sets them false.
                hb_state.isOpne = item.is_open == 1;
                hb_state.toGG = item.gk_video == 1;
                hb_state.task_id = item.task_id;
                if (item.is_open == 0)
                {
                    Debug.LogError(item.name + "没有开放");
                }
            }
            Debug.Log("获取红包数据" + hbjCount + " "+ ybCount);
            _bind.hbj_top.text = hbjCount.ToString();
            _bind.yb_top.text = ybCount.ToString();


            _bind.btn4.gameObject.SetActive(djlq_switch);

            _bind.level.text = playerLv.ToString();
            // playerExpBFB is a percentage. For example, 45 fills the bar to 0.45.
            _bind.levelExpImage.fillAmount = playerExpBFB / 100f;
        }
        /// <summary>
        /// Runs on each display. The game type is set before base.OnShow. The handler is added and
        /// the message dispatched at once, so header data is requested on every show.
        /// </summary>
        protected override void OnShow()
        {
            GameController.Instance.GameTypeMgr.SetCurGameType(GameType.zuma);
            base.OnShow();
            CMsgDispatcher.AddMessageHandler(this,ECustomMessageType.主页数据刷新, RestCallBack);
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.主页数据刷新);
            // 音乐播放
            AudiosZumaMgr.Instance().ChangeBGMStatus(true);
            AudiosZumaMgr.Instance().PlayBGM(BgmName.background_zuma);

            _action1?.Invoke();

            UpdateTaget();
            UpdateSorce();
            UpdateHistorySorce();
            UpdateDimandCount();

            UpdateWithdrawItemCount();

            UpdateBoombItemCount();

            UpdateUniversalBallItemCount();

            UIUtility.Setactive(ZuResource, true);
            // If the last game already failed, the fail view opens with the formatted best and
            // current scores.
            if (ZumaMgr.Instance != null)
            {
                if (ZumaMgr.Instance.CheckFail())
                {
                    UIFailView.Show(Utility.UnitConverSionThreeNum(GameController.Instance.ZumaController.ZumaHistorySorce.ToString()),
                        Utility.UnitConverSionThreeNum(
                            GameController.Instance.ZumaController.ZumaSorce.ToString()), Instance);
                }
            }

            // Bg follows the guide flag; StartGuid and EndGuid toggle it while the guide runs.
            UIUtility.Setactive(_bind.Bg, GameController.Instance.ZumaController.ZumaGuideMgr.IsZumaGuid);
        }

        public void StartGuid()
        {
            UIUtility.Setactive(_bind.Bg, false);
        }

        public void  EndGuid()
        {
            UIUtility.Setactive(_bind.Bg, true);
        }

        /// <summary>
        /// Transform that the game parents balls to; the prefab load callback must have run first.
        /// </summary>
        public Transform BallParent()
        {
            return ZuResource.transform;
        }  

        protected override void Disable()
        {
            base.Disable();
        }

        protected override void Enable()
        {
            base.Enable();
        }

        /// <summary>
        /// The diamond count is stored encrypted and decrypted only for display.
        /// </summary>
        public void UpdateDimandCount()
        {
            _bind.DimandCount.text = GameController.Instance.UserDateMgr.Diamond.GetDecrypted().ToString();
        }

        public void UpdateSorce()
        {
            _bind.Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.ZumaController.ZumaSorce.ToString());
        }

        public void UpdateHistorySorce()
        {
            _bind.HistorySorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.ZumaController.ZumaHistorySorce.ToString());
        }

        /// <summary>
        /// Builds the sprite name from "ball" plus the colour returned by Utility.GetBallColor. The
        /// label comes from the same ball number through SwitchUnit.
        /// </summary>
        public void UpdateTaget()
        {
            var TagetNum = GameController.Instance.ZumaController.ZumaTagetNum.GetDecrypted();
            var ball = Utility.GetBallColor(TagetNum, Utility.GetUntil(Utility.GetObjectBallNum(TagetNum)));
            UIUtility.SetSprite(_bind.TagetBall, EImagePath.num, string.Format("ball{0}", ball));
            _bind.TagetBallNum.text = Utility.SwitchUnit(Utility.GetObjectBallNum(TagetNum));
        }

        /// <summary>
        /// With stock, the count badge shows and the diamond price icon hides; at zero it is the
        /// reverse. UpdateBoombItemCount and UpdateUniversalBallItemCount follow the same pattern.
        /// </summary>
        public void UpdateWithdrawItemCount()
        {
            var count = GameController.Instance.ZumaController.ItemZumaMgr.GetItemTypeCount(ItemType.WithdrawItem);
            if (count > 0)
            {
                UIUtility.Setactive(_bind.WithdrawItemCount, true);
                _bind.WithdrawItemCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandWithdrawItem.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.WithdrawItemCount, false);
                _bind.WithdrawItemCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandWithdrawItem.gameObject, true);
            }

        }

        public void UpdateBoombItemCount()
        {
            var count = GameController.Instance.ZumaController.ItemZumaMgr.GetItemTypeCount(ItemType.BoombItem);
            if (count > 0)
            {
                UIUtility.Setactive(_bind.BoomCount, true);
                _bind.BoomCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandBoom.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.BoomCount, false);
                _bind.BoomCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandBoom.gameObject, true);
            }

        }
        //存钱罐动作播序列
        public void CqgShow()
        {
            // Plays the cunqian sound and the one-shot piggy-bank animation, then dispatches a
            // red-dot increase for 存钱罐.
            AudiosZumaMgr.Instance().PlaySound(SoundName.cunqian);
            _bind.cqgSpine.AnimationState.SetAnimation(0, "animation", false);
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.红点增加, HongDianEnum.存钱罐);
        }
        public void UpdateUniversalBallItemCount()
        {
            var count = GameController.Instance.ZumaController.ItemZumaMgr.GetItemTypeCount(ItemType.UniversalBallItem);
            if (count > 0)
            {
                UIUtility.Setactive(_bind.AllpowerCount, true);
                _bind.AllpowerCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandAllpower.gameObject, false);
            }
            else
            {
                UIUtility.Setactive(_bind.AllpowerCount, false);
                _bind.AllpowerCounttext.text = count.ToString();
                UIUtility.Setactive(_bind.DimandAllpower.gameObject, true);
            }
        }
        


        /// <summary>
        /// Returns true only when an item of itemType was actually used. With empty stock it opens
        /// a purchase and returns false without waiting for the answer. That purchase is the
        /// confirm dialog if the player can pay (20 diamonds for a universal ball, 10 otherwise),
        /// or else UIDiomandView with the same Yes handler.
        /// </summary>
        public bool TryUsetItem(ItemType itemType)
        {
            if (itemType == ItemType.UniversalBallItem)
            {
                // The universal ball checks stock before using it, while the bomb branch lets
                // TryUserItem report failure.
                if (GameController.Instance.ZumaController.ItemZumaMgr.GetItemTypeCount(ItemType.UniversalBallItem) <= 0)
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(20, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesUniversalBallItemAction, NoAction, univalDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this, DiomandPos(), itemType, YesUniversalBallItemAction, null);
                    }
                    return false;
                }
                else
                {

                    GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.UniversalBallItem);
                    return true;
                }
            }
            else if (itemType == ItemType.BoombItem)
            {
                if (GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.BoombItem))
                {
                    return true;

                }
                else
                {
                    if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                    {
                        UICommView.Show(YesBoombItemAction, NoAction, boombDesStr);
                    }
                    else
                    {
                        UIDiomandView.Show(this, DiomandPos(), itemType, YesBoombItemAction, null);
                    }
                    return false;
                }

            }
            else
            {
                // Any other item (the fail view asks for the undo) is spent as itself, or bought as
                // a bomb is. Nothing is spent or sold without a shot to undo.
                if (!ZumaMgr.Instance.HasWithdrawShot())
                {
                    return false;
                }
                if (GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(itemType))
                {
                    return true;
                }
                if (GameController.Instance.UserDateMgr.IsEnoughDiomand(10, RewardTpye.Diomand))
                {
                    UICommView.Show(YesWithdrawItemAction, NoAction, withdrawDesStr);
                }
                else
                {
                    UIDiomandView.Show(this, DiomandPos(), itemType, YesWithdrawItemAction, null);
                }
                return false;
            }

        }
        /// <summary>
        /// Ignored after a failed game. Otherwise it opens the pause view, whose callback closes
        /// this view, and announces a page switch.
        /// </summary>
        private void OnStopBtn()
        {
            if (ZumaMgr.Instance.CheckFail())
            {
                return;
            }
            UIStopView.Show(() =>
            {
                OnClose();
            });
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
        }

        /// <summary>
        /// Opens the diamond shop with ItemType.None and no Yes handler attached.
        /// </summary>
        private void OnAddDiamandCountBtn()
        {
            if (ZumaMgr.Instance.CheckFail())
            {
                return;
            }
            UIDiomandView.Show(this, DiomandPos(), ItemType.None);
        }

        private Vector3 DiomandPos()
        {
            return _bind.Diomand.transform.position;
        }

        /// <summary>
        /// Buys one undo only if OnTryCostCurrency takes the 10 diamonds. It then refreshes labels,
        /// closes any fail view and uses the undo at once; otherwise nothing happens.
        /// </summary>
        private void YesWithdrawItemAction()
        {
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.WithdrawItem, 1);
                UpdateWithdrawItemCount();
                UpdateDimandCount();
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.WithdrawItem);
            }
        }
        /// <summary>
        /// Reward for the undo video: adds one undo and closes the fail view, but unlike
        /// YesWithdrawItemAction it does not use the item.
        /// </summary>
        private void GetItem()
        {
            GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.WithdrawItem, 1);
            UpdateWithdrawItemCount();
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
        }
        private void NoAction()
        {

        }

        /// <summary>
        /// Does nothing unless ZumaMgr allows an undo and the game has not failed. With no stock,
        /// it requests a rewarded video whose callback, GetItem, adds one undo.
        /// </summary>
        private void OnWithdrawItemBtn()
        {
            if (!ZumaMgr.Instance.IsCanWithdraItem())
            {
                return;
            }
            if (ZumaMgr.Instance.CheckFail())
            {
                return;
            }
            if (!GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.WithdrawItem))
            {
                Action action = new Action(GetItem);
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, action);
                return;
            }
        }

        private void YesBoombItemAction()
        {
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(10, RewardTpye.Diomand))
            {
                GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.BoombItem, 1);
                UpdateBoombItemCount();
                UpdateDimandCount();
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
                GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.BoombItem);
            }
        }
        private void GetBoombItem()
        {
            GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.BoombItem, 1);
            UpdateBoombItemCount();
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
        }
        /// <summary>
        /// Same gates as the undo button. With no bombs, it also posts a 获取炸弹道具 tracking event with
        /// the player id before requesting the video.
        /// </summary>
        private void OnBoombItemBtn()
        {
            if (!ZumaMgr.Instance.IsCanBoobItem())
            {
                return;
            }
            if (ZumaMgr.Instance.CheckFail())
            {
                return;
            }
            if (!GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.BoombItem))
            {
                Action action = new Action(GetBoombItem);
                j<int, int> j4 = new j<int, int>(StatesGame.id, (int)JDianEnum.获取炸弹道具);
                SingBase<NetMgr>.Instance.GameToPost<j<int, int>>(j4, JieKouEnum.埋点数据接口);
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, action);
                return;
            }

        }

        /// <summary>
        /// Adds one universal ball for 20 diamonds and closes any fail view. Unlike the bomb and
        /// undo handlers, it does not use the item.
        /// </summary>
        private void YesUniversalBallItemAction()
        {
            if (GameController.Instance.UserDateMgr.OnTryCostCurrency(20, RewardTpye.Diomand))
            {
                GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.UniversalBallItem, 1);
                UpdateUniversalBallItemCount();
                UpdateDimandCount();
                UIMgr.TryGetInstance<UIFailView>()?.OnClose();
            }
        }
        private void GetUniversalBallItem()
        {
            GameController.Instance.ZumaController.ItemZumaMgr.AddItem(ItemType.UniversalBallItem, 1);
            UpdateUniversalBallItemCount();
            UIMgr.TryGetInstance<UIFailView>()?.OnClose();
        }
        private void OnUniversalBallItemBtn()
        {
            if (!ZumaMgr.Instance.IsCanUniversalItem())
            {
                return;
            }
            if (ZumaMgr.Instance.CheckFail())
            {
                return;
            }
            // Same flow as bombs: the video grants one universal ball.
            if (!GameController.Instance.ZumaController.ItemZumaMgr.TryUserItem(ItemType.UniversalBallItem))
            {
                Action action = new Action(GetUniversalBallItem);
                // The tracking event is posted before the video, as in OnBoombItemBtn.
                j<int, int> j4 = new j<int, int>(StatesGame.id, (int)JDianEnum.获取万能道具);
                SingBase<NetMgr>.Instance.GameToPost<j<int, int>>(j4, JieKouEnum.埋点数据接口);

                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.显示广告, GGname.激励视频, action);
                return;
            }

        }

    }
}
