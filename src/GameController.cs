/*
 * Drives game startup. Awake sets up resources, UI and player managers, then starts a server
 * version check that either opens an update prompt or goes on to the new-or-old-player check. The
 * ToNetLogin coroutine then reports loading progress, initialises networking and ads, and builds
 * the mini-game controllers. Once BInited is set, Update ticks the controllers every frame and
 * losing focus saves them.
 */
using AssetBundles;
using Newtonsoft.Json;
using Spine.Unity;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned at the very start of Awake, before any manager is initialised.
    /// </summary>
    public static GameController Instance;
    public UIMgrBind UiMgrBind;
    public Camera GameCamera;
    public UserDateMgr UserDateMgr;
    public SetMgr SetMgr;
    public Num2048Controller Num2048Controller;
    public TieLieController TieLieController;
    public GameTypeMgr GameTypeMgr;
    public CardController CardController;
    public ZumaController ZumaController;
    public HexagonController HexagonController;
    public TetrisController TetrisController;
    private ObscuredBool _isOldPlayer = false;


    public float ScaleRate
    {
        get
        {
            return _scaleRate;
        }
    }


    private float _scaleRate = 1f;
    /// <summary>
    /// Set only at the end of InitMgrs. Update and OnApplicationFocus return early until then,
    /// because the controllers are still null.
    /// </summary>
    public bool BInited = false;
    public float AdaptiveScaleRate;

    protected void Awake()
    {
        Debug.LogError("cced游戏开始启动");
        Instance = this;
        UIMgr.RegisterTable();

        AssetBundleManager.Initialize();
        ResourcesDatabase.InitInstance();
        Debug.LogError("资源管理器初始化成功");

        //限帧
        Application.targetFrameRate = 60;
        // Needs GameCamera already assigned, since SetGameResolutions rescales its orthographic
        // size.
        SetGameResolutions(720);
        Debug.LogError("设置分辨率成功");

        //UIMgr管理
        UIMgr.Init(FindObjectOfType<UIMgrBind>());
        //系统提示容器
        SingBase<TipsMgr>.Instance.Init();

        //玩家信息管理器
        UserDateMgr = new UserDateMgr();
        UserDateMgr.Init();
        //GameType管理器
        GameTypeMgr = new GameTypeMgr();
        GameTypeMgr.Init();
        //设置管理器
        SetMgr = new SetMgr();
        SetMgr.Init();
        //红包管理器
        SingBase<HBmgr>.Instance.Init();
        Debug.LogError("各种组件初始化成功");

        //开始更新版本
        Banben();
    }
    int errorCount = 0;
    public void Banben()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            StatesGame.agent_id = "1";
        }
        Debug.LogError(string.IsNullOrEmpty(StatesGame.agent_id));
        // Retries through Invoke every 0.3 seconds while the agent id is empty, and also on the
        // first three calls. With errorCount going 0, 1, 2 the request first goes out on the
        // fourth call, about 0.9 seconds after Awake.
        if (string.IsNullOrEmpty(StatesGame.agent_id) || errorCount < 3)
        {
            Debug.LogError("没有获取到渠道号 循环次数" + errorCount);
            errorCount++;
            Invoke("Banben", (0.3f));
            return;
        }
        Debug.LogError("实际渠道" + StatesGame.agent_id);
        var data = new
        {
            app_id = StatesGame.app_id,
            agent_id = StatesGame.agent_id
        };
        //版本更新处理
        SingBase<NetMgr>.Instance.GameToPost(JsonMapper.ToJson(data), JieKouEnum.版本更新接口, BanbenOk, Banbenfail);
    }
    private void BanbenOk(string str)
    {
        var data = JsonMapper.ToObject<N_VersionUpdate.Root>(str);
        // A higher server version_code opens the download view, with force_update == 1 passed as
        // its first argument. Otherwise startup continues with the new-or-old-player check.
        if (data.data.version_code > StatesGame.version_code)
        {
            Debug.LogError("需要更新");
            UIDownAppView.Show(data.data.force_update == 1, data.data.download_url, data.data.version_num, data.data.update_content);

        }
        else
        {
            Debug.LogError("无需更新");
            IsNewOrOld();
        }
        Debug.LogError("版本更新检查成功");
    }

    private void Banbenfail(string str)
    {
        // The retry callback is Banben, but errorCount is not reset, so a retry waits only for a
        // non-empty agent id.
        UITipDiolog.Show("版本更新检查失败,请检查网络后重试", Banben);
    }

    /// <summary>
    /// 判断是否是老用户
    /// </summary>
    public void IsNewOrOld()
    {
        // Whether the stored user id key is present decides the path: new players see the privacy
        // view first, while returning players go straight to loading.
        if (!PlayerPrefs.HasKey("用户uID"))
        {
            Debug.LogError("是新用户需要确认权限");
            UIYsxyView.Show();
        }
        else
        {
            Debug.LogError("老用户直接登录");
            UILoadingView.Show(0f, true);
        }
    }

    /// <summary>
    /// 开始登录
    /// </summary>
    public IEnumerator ToNetLogin()
    {
        Debug.LogError("开始登录");
        // Waits for the network manager's initialisation, whose results the DangerPhone and
        // ProcedureOK checks below read.
        yield return SingBase<NetMgr>.Instance.Init();
        UILoadingView.Show(0.42f, true);
        //检测是否安全
        if (SingBase<NetMgr>.Instance.DangerPhone)
        {
            UITipDiolog.Show("设备或账号存在风险,请稍再登录", null);
            yield break;
        }
        //账号登录是否成功
        if (!SingBase<NetMgr>.Instance.ProcedureOK)
        {
            //账号登录异常，请重试
            Action wxAgain = () =>
            {
                UILoadingView._ins.WxCallBack();
            };
            UITipDiolog.Show("账号登录异常,请重试", wxAgain);
            yield break;
        }


        UILoadingView.Show(0.65f, true);
        //开启socket 通讯
        UdpMgr._ins.InitSocket();
        Debug.LogError("登录成功,初始化广告");
        //初始化广告
        SingBase<GGMgr>.Instance.GGInit();
        UILoadingView.Show(0.88f, false);
        Debug.LogError("初始化广告成功");
        if (Application.platform == RuntimePlatform.Android)
        {
            // This wait has no timeout; the coroutine stays here until GGMgr.kaipinLoad becomes
            // true.
            yield return new WaitUntil(() => GGMgr.kaipinLoad);
        }

        StartGameAfter();
    }


    private void StartGameAfter()
    {
        // Reads the stored flag before it is overwritten below, so during InitMgrs _isOldPlayer
        // still holds the value from earlier runs.
        _isOldPlayer = ObscuredPrefs.GetBool("isOldPlayer", false);
        //预加载图标
        UIUtility.PreloadExternalIcon();
        InitMgrs();


        ObscuredPrefs.SetBool("isOldPlayer", true);
        _isOldPlayer = true;

        UILoadingView.Show(2f, false);
    }

    /// <summary>
    /// 初始化游戏管理器
    /// </summary>
    private void InitMgrs()
    {
        UILoadingView.Show(0.95f, false);
        //初始化任务信息
        SingBase<QuestMgr>.Instance.Init();
        // Each controller is created and its Init run before the next one, and loading progress is
        // reported at 0.95 and then 0.99 along the way.
        Num2048Controller = new Num2048Controller();
        Num2048Controller.Init();
        TieLieController = new TieLieController();
        TieLieController.Init();
        CardController = new CardController();
        CardController.Init();
        UILoadingView.Show(0.99f, false);
        ZumaController = new ZumaController();
        ZumaController.Init();
        HexagonController = new HexagonController();
        HexagonController.Init();
        TetrisController = new TetrisController();
        TetrisController.Init();
        BInited = true;
    }
    /// <summary>
    /// The controllers save every few frames, each at its own cadence, once they exist.
    /// </summary>
    void Update()
    {
        if (BInited == false)
            return;

        Num2048Controller.Update();
        TieLieController.Update();
        CardController.Update();
        ZumaController.Update();
        TetrisController.Update();
    }
    void OnApplicationFocus(bool focus)
    {
        if (BInited == false)
            return;

        // Saves only when focus is lost; regaining focus does nothing here.
        if (!focus)
        {
            Num2048Controller.Save();
            TieLieController.Save();
            CardController.Save();
            ZumaController.Save();
            TetrisController.Save();
        }
    }
    private void SetGameResolutions(int designWidth = 720)
    {
        _scaleRate = 1f;
        var designRate = 750f / 1334f;
        var deviceRate = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
        // Example: a 1080x2340 screen gives a device ratio of 0.4615 against a design ratio of
        // 0.5622. The difference is 0.1007, the scale becomes 0.8993, and truncating to one
        // decimal yields 0.8.
        _scaleRate -= 1f * Math.Abs(designRate - deviceRate);
        _scaleRate = (int)(_scaleRate * 10f) / 10f;
        _scaleRate = _scaleRate > 1f ? 1f : _scaleRate;

        // On that device the size is multiplied by about 1.22, so narrower screens show more
        // vertical space. Because it multiplies, the result compounds if the method runs more than
        // once.
        GameCamera.orthographicSize *= (designRate / deviceRate);
    }

    private void OnSendLoginLog()        //发送登录流水
    {
    }

    private int GetOsType()
    {

        return 1;
    }
    private bool IsPad()
    {
        var deviceModel = SystemInfo.deviceModel.ToLower().Trim();
        // Needs a model string of at least three characters, since Substring(0, 3) throws
        // otherwise.
        if (deviceModel.Substring(0, 3) == "iph")
        {
            return false;
        }
        if (deviceModel.Substring(0, 3) == "ipa")
        {
            return true;
        }
        return false;
    }

    public void ShowFullScreen()
    {
    }


}
