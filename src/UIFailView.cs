/*
 * Game-over panel shared by all game types. Show stores the current and best scores as strings,
 * plus the game view that was playing. On load, the hammer and exchange buttons start looping
 * bounce animations. Each showing refreshes the texts, plays the lose sound, shakes and picks item
 * icons for the current game type. The two item buttons try a type-specific item and close the
 * panel only when the controller accepts it; the other buttons go home or restart.
 */
using DG.Tweening;
using Num2048;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tieline;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class UIFailView : UIInstance
{
    private UIFailViewBind _bind;
    private string _historySorce;
    private string _sorce;
    UIInstance _uiInstance;
    /// <summary>
    /// The values reach the instance through the callback UIMgr.Show hands it to; _uiInstance is
    /// closed by the home button, so it must be set whenever that button can be pressed.
    /// </summary>
    public static void Show(string historySorce ,string sorce,UIInstance uIInstance)
    {
        UIMgr.Show<UIFailView>((obj) => { obj._historySorce = historySorce;obj._sorce = sorce; obj._uiInstance = uIInstance; }) ;
    }
    public static void Close() {
        UIMgr.Close<UIFailView>();
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind=GetComponent<UIFailViewBind>();
        // The two bounce loops start once per load, not per showing, because each restarts itself
        // on completion.
        HamePlayAni();
        StartCoroutine(ExhuamPlayeAni());
        _bind.ReStartBtn.onClick.AddListener(OnReStartBtn);
        _bind.HomeBtn.onClick.AddListener(OnHomeBtn);
        _bind.ExchangBtn.onClick.AddListener(OnExchangeBtn);
        _bind.HammerBtn.onClick.AddListener(OnHammerBtn);
    }
    public override void OnClose()
    {
        base.OnClose();
    }
    protected override void OnShow()
    {
        base.OnShow();
        // now2048Count is a static value shared with the game; the restart button sets it back to
        // 0.
        _bind._2048Count.text=GameEventMgr.now2048Count.ToString();
        AudiosMgr.Instance().PlaySound(SoundName.lose);
        GameController.Instance.SetMgr.Shake();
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

    /// <summary>
    /// Card, tetris and hexagon scores go through Utility.UnitConverSionThreeNum; tieline, 2048 and
    /// zuma show the strings as given. A game type outside these leaves both texts as they were.
    /// </summary>
    private void Init()
    {
        GameController.Instance.SetMgr.Shake();
        GameType gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        if (gameType == GameType.card)
        {
            _bind.CurSroce.text =Utility.UnitConverSionThreeNum(_sorce); ;
            _bind.History.text = Utility.UnitConverSionThreeNum(_historySorce); 
        }
        else if (gameType == GameType.tieline || gameType == GameType.Game2048)
        {
            _bind.CurSroce.text = _sorce;
            _bind.History.text = _historySorce ;
        }
        else if (gameType == GameType.zuma) {
            _bind.CurSroce.text =_sorce;
            _bind.History.text = _historySorce;
        }
        else if (gameType == GameType.tetris) {
            _bind.CurSroce.text = Utility.UnitConverSionThreeNum(_sorce);
            _bind.History.text = Utility.UnitConverSionThreeNum(_historySorce);
        }else if (gameType == GameType.hexagon) {
            _bind.CurSroce.text = Utility.UnitConverSionThreeNum(_sorce);
            _bind.History.text = Utility.UnitConverSionThreeNum(_historySorce);
        }
        SetItemImage();
    }

    /// <summary>
    /// Sprites are chosen by the same game type test as the two button handlers, so changing a
    /// game's item means changing both places.
    /// </summary>
    private void SetItemImage()
    {
        GameType gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        // Hexagon hides both item buttons and the description; every other type shows them again,
        // so a panel shown for another game first gets them back.
        UIUtility.Setactive(_bind.HammerBtn.gameObject, gameType != GameType.hexagon);
        UIUtility.Setactive(_bind.ExchangBtn.gameObject, gameType != GameType.hexagon);
        UIUtility.Setactive(_bind.ItemDes, gameType != GameType.hexagon);
        if (gameType == GameType.card)
        {
            UIUtility.Setactive(_bind.ItemImageOne.gameObject, true);
            UIUtility.Setactive(_bind.ItemImageTwo.gameObject, true);
            UIUtility.SetSprite(_bind.ItemImageOne, EImagePath.icon, "Universal3");
            UIUtility.SetSprite(_bind.ItemImageTwo, EImagePath.icon, "Scissors3");
        }
        else if (gameType == GameType.tieline || gameType == GameType.Game2048)
        {
            UIUtility.Setactive(_bind.ItemImageOne.gameObject, true);
            UIUtility.Setactive(_bind.ItemImageTwo.gameObject, true);
            UIUtility.SetSprite(_bind.ItemImageOne, EImagePath.icon, "Btn_hammer");
            UIUtility.SetSprite(_bind.ItemImageTwo, EImagePath.icon, "Btn_exchange");
        }
        else if (gameType == GameType.zuma) {
            UIUtility.Setactive(_bind.ItemImageOne.gameObject, true);
            UIUtility.Setactive(_bind.ItemImageTwo.gameObject, true);
            UIUtility.SetSprite(_bind.ItemImageOne, EImagePath.icon, "Btn_Bomb");
            UIUtility.SetSprite(_bind.ItemImageTwo, EImagePath.icon, "Btn_Backup");
        } else if (gameType == GameType.tetris) {
            UIUtility.Setactive(_bind.ItemImageOne.gameObject, true);
            UIUtility.Setactive(_bind.ItemImageTwo.gameObject, true);
            UIUtility.SetSprite(_bind.ItemImageOne, EImagePath.icon, "Btn_hammer");
            UIUtility.SetSprite(_bind.ItemImageTwo, EImagePath.icon, "Btn_Bomb");
        }else if (gameType == GameType.hexagon) {
            // Hexagon offers no items here, so its buttons (above), images and description are hidden.
            UIUtility.Setactive(_bind.ItemImageOne.gameObject, false);
            UIUtility.Setactive(_bind.ItemImageTwo.gameObject, false);
            UIUtility.Setactive(_bind.ItemDes, false);
        }

        // SetNativeSize is followed by a fixed size, so each icon ends at 120 by 120 whatever its
        // sprite's size.
        _bind.ItemImageOne.SetNativeSize();
        _bind.ItemImageTwo.SetNativeSize();
        _bind.ItemImageOne.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
        _bind.ItemImageTwo.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
    }
    /// <summary>
    /// 返回主页
    /// </summary>
    private void OnHomeBtn()
    {
        // The game view passed to Show is closed as well before the main view returns; GiveRestart
        // runs last.
        OnClose();
        _uiInstance.OnClose();
        UIMainView.Show(null);
        GameController.Instance.GameTypeMgr.GiveRestart();
    }
    /// <summary>
    /// 重新开始
    /// </summary>
    private void OnReStartBtn()
    {
        OnClose();
        // Cleared before Restart so the new run counts from zero.
        GameEventMgr.now2048Count = 0;
        GameController.Instance.GameTypeMgr.Restart();
     
    }

    /// <summary>
    /// SetEase, SetDelay and OnComplete act on the whole sequence, since Append and Insert return
    /// it. Each cycle waits 1 second, moves over 0.1 seconds, nudges again at 0.15 for 0.05, then
    /// builds a new sequence, so the bounce repeats every 1.2 seconds.
    /// </summary>
    private void HamePlayAni() {
        DOTween.Sequence()
        .Append(_bind.HammerRF.DOAnchorPosY(-116, 0.1f)).SetEase(Ease.InOutQuint)
        .Insert(0.15f, _bind.HammerRF.DOLocalMoveY(-134, 0.05f)).SetEase(Ease.InOutQuint).SetDelay(1).OnComplete(HamePlayAni);
    }

   /// <summary>
   /// With the same 1.2 second cycle, starting 0.2 seconds later keeps the exchange bounce trailing
   /// the hammer's by 0.2 seconds on every cycle.
   /// </summary>
   private IEnumerator ExhuamPlayeAni()
    {
        yield return new WaitForSeconds(0.2f);
        ExChangPlayAni();
    }

   private void ExChangPlayAni() {
        DOTween.Sequence()
        .Append(_bind.ExchangRF.DOAnchorPosY(-116, 0.1f)).SetEase(Ease.InOutQuint)
        .Insert(0.15f, _bind.ExchangRF.DOLocalMoveY(-134, 0.05f)).SetEase(Ease.InOutQuint).SetDelay(1).OnComplete(ExChangPlayAni);
    }

    /// <summary>
    /// 交换道具
    /// </summary>
    private void OnExchangeBtn()
    {
        // Item per game: ExchangeItem for 2048 and tieline, ScissorItem for card, WithdrawItem for
        // zuma, BoombItem for tetris, ReshItem for hexagon. If the controller refuses the item,
        // the panel stays open.
        GameType gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        if (gameType == GameType.Game2048)
        {
            if (GameController.Instance.Num2048Controller.TryUserItem(ItemType.ExchangeItem))
            {
                OnClose();
            }
        }
        else if (gameType == GameType.tieline)
        {
            if (GameController.Instance.TieLieController.TryUserItem(ItemType.ExchangeItem))
            {
                OnClose();
            }
        }else if(gameType==GameType.card)
        {
            if(GameController.Instance.CardController.TryUseItem(ItemType.ScissorItem))
            {
                OnClose();
            }
        } else if (gameType == GameType.zuma) {
            if (GameController.Instance.ZumaController.TryUseItem(ItemType.WithdrawItem)) {
                OnClose();
            }
        } else if (gameType == GameType.tetris) {
            if (GameController.Instance.TetrisController.TryUseItem(ItemType.BoombItem)) {
                OnClose();
            }
        }else if (gameType == GameType.hexagon) {
            if (GameController.Instance.HexagonController.TryUseItem(ItemType.ReshItem)) {
                OnClose();
            }
        }
    }
    /// <summary>
    /// 锤子道具
    /// </summary>
    private void OnHammerBtn()
    {
        // Item per game: HammerItem for 2048, tieline and tetris, UniversalCard for card,
        // BoombItem for zuma, hexagonBoomb for hexagon.
        GameType gameType=GameController.Instance.GameTypeMgr.GetCurGameType();
        if(gameType==GameType.Game2048)
        {
           if( GameController.Instance.Num2048Controller.TryUserItem(ItemType.HammerItem))
            {
                OnClose();
            }
        }
        else if(gameType==GameType.tieline)
        {
            if(GameController.Instance.TieLieController.TryUserItem(ItemType.HammerItem))
            {
                OnClose();
            }
        }else if (gameType==GameType.card)
        {
            if(GameController.Instance.CardController.TryUseItem(ItemType.UniversalCard))
            {
                OnClose();
            }
        } else if (gameType == GameType.zuma) {
            if (GameController.Instance.ZumaController.TryUseItem(ItemType.BoombItem)) {
                OnClose();
            }
        }else if (gameType == GameType.tetris) {
            if (GameController.Instance.TetrisController.TryUseItem(ItemType.HammerItem)) {
                OnClose();
            }
        } else if (gameType == GameType.hexagon) {
            if (GameController.Instance.HexagonController.TryUseItem(ItemType.hexagonBoomb)) {
                OnClose();
            }
        }
    }


    /// <summary>
    /// For 2048 and tieline this shows that view's item background at once and returns its method
    /// for closing it; any other type shows nothing and returns null.
    /// </summary>
    private System.Action GetUserItemCall(GameType gameType,ItemType itemType)

    {
        if(gameType==GameType.Game2048)
        {
            UI2048MainView.Instance.ShowBg(itemType);
            return UI2048MainView.Instance.CloseBg;
        }
        else if(gameType==GameType.tieline)
        {
            UITielineMainView.Instance.ShowUseItemBg(itemType);
            return UITielineMainView.Instance.CloseUseItemBg;
        }
        return null;
    }

}
