/*
 * Shows a popup that names the level where a lucky reward is earned, together with that reward's
 * icon and count, for one GameType. Show opens the view through UIMgr and stores the game type in
 * the creation callback. OnShow then builds the description and the icon from GameTypeMgr. The go
 * button closes this popup and the main view, makes the stored type the current game and starts
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Card;
using hexagon;
using Object = UnityEngine.Object;
using System.Threading.Tasks;

public class UIUnluckTipView : UIInstance
{

    #region 构造和属性
    //UI的管理
    private UIUnluckTipViewBind _bind;

    //类型
    private GameType _gameType;

    public static void Show(GameType gameType)
    {
        UIMgr.Show<UIUnluckTipView>(obj =>
        {
            UIUnluckTipView ui = obj as UIUnluckTipView;
            // Init reads this field, so the texts and icon reflect the type passed to the latest
            // Show call.
            ui._gameType = gameType;
        });
    }

    public static void Close()
    {
        Close<UIUnluckTipView>();
    }

    //弹窗界面初始化
    protected override void OnLoadFinish()
    {
        
        //初始化
        base.OnLoadFinish();

        // SetDes and SetTagetIcon both write through _bind, so this lookup has to be done before
        // they run.
        _bind = GetComponent<UIUnluckTipViewBind>();
        //事件管理
        _bind.CloseBtn.onClick.AddListener(OnCloseBtn);
        _bind.GoBtn.onClick.AddListener(OnGoBtn);
    }

    //事件管理
    public override void OnClose()
    {
        base.OnClose();
    }

    #endregion

    #region 生命周期

    protected override void OnShow()
    {
        base.OnShow();
        AudiosMgr.Instance().PlaySound(SoundName.open); 
        Init();
    }

    protected override void Disable()
    {
        base.Disable();
    }

    protected override void Enable()
    {
        base.Enable();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }


    private void Init()
    {
        SetDes();
        SetTagetIcon();
    }


    private void SetDes()
    {
        //设置界面描述
        _bind.Des.text = string.Format("在{0}关卡获得", GameController.Instance.GameTypeMgr.GetGameName(_gameType));
    }


    private void SetTagetIcon()
    {
        Debug.Log("游戏类型：" + Utility.GetObjectBallNum(GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)));
        // Each branch builds a sprite name from a prefix and the lucky score. For example, a score
        // of 8 in Game2048 gives "Block8". The branch then overrides the native size with a fixed
        // sizeDelta for that game. A type with no branch keeps whatever sprite and color the icon
        // already had.
        if (_gameType == GameType.Game2048)
        {
            _bind.LunckIcon.color = Color.white;
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.num, string.Format("Block{0}", GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)), false);
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
        }
        else if (_gameType == GameType.card)
        {
            // Card icons get a taller, non-square size, unlike the mostly 100x100 icons of the
            // other branches.
            _bind.LunckIcon.color = Color.white;
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.num, string.Format("Card{0}", GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)), false);
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(107.8549f, 135.51f);
        }
        else if (_gameType == GameType.tieline)
        {
            // Tieline uses a single "circular" sprite tinted by GetColorNum of the score instead
            // of a numbered sprite. The other branches reset the color to white first, so a tint
            // left over from a tieline showing does not carry over.
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.icon, string.Format("circular"), false);
            _bind.LunckIcon.color = UIUtility.GetColorNum(GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType));
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
        }
        else if (_gameType == GameType.zuma)
        {
            _bind.LunckIcon.color = Color.white;
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.num, string.Format("ball{0}", GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)), false);
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100.8549f, 100f);
        }
        else if (_gameType == GameType.tetris)
        {
            _bind.LunckIcon.color = Color.white;
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.num, string.Format("Tetris{0}", GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)), false);
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
        }
        else if (_gameType == GameType.hexagon)
        {
            _bind.LunckIcon.color = Color.white;
            UIUtility.SetSprite(_bind.LunckIcon, EImagePath.num, string.Format("Hexagon{0}", GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)), false);
            _bind.LunckIcon.SetNativeSize();
            _bind.LunckIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(96f, 106f);
        }
        // The count label comes from Utility.GetObjectBallNum of the same score and is set for
        // every type, including types with no icon branch above.
        _bind.Luncktext.text = Utility.GetObjectBallNum(GameController.Instance.GameTypeMgr.GetLunckSorce(_gameType)).ToString();
        
    }

    private void OnCloseBtn()
    {
        AudiosMgr.Instance().PlaySound(SoundName.close);
        OnClose();
    }

    private void OnGoBtn()
    {
        // Both views are closed before the game type is switched and the game started. StartGame
        // receives an empty completion callback.
        OnClose();
        UIMainView.Instance.OnClose();
       
        GameController.Instance.GameTypeMgr.SetCurGameType(_gameType);
        GameController.Instance.GameTypeMgr.StartGame(() =>
        {
        });
    }

    public async Task<bool> GetReplyAsync()
    {
        return await Task.Run(() =>
        {
            return true;
        });
    }
    
    #endregion
}
