/*
 * Main-menu tile for one game type, with its Game set in the inspector. SetIcon shows either the
 * game's own sprite with its best score, or a lock sprite. A click starts the game when
 * Game.Islock is true and otherwise opens the unlock tip for that type.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIGameTypeView : MonoBehaviour
{
    public GameType GameType;
    public Text Sorce;
    public Game Game;
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }


    /// <summary>
    /// Each type's best score comes from its own controller, and the 2048 value is decrypted first.
    /// Every score is then formatted by Utility.UnitConverSionThreeNum.
    /// </summary>
    public void UpdateSorce()
    {

        if (GameType==GameType.card)
        {
            Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.CardController.CardHistorySorce.ToString());
        }
        else if (GameType == GameType.tieline)
        {
            Sorce.text =Utility.UnitConverSionThreeNum(GameController.Instance.TieLieController.TieLieHistorySorce.ToString());
        }
        else if (this.GameType == GameType.Game2048)
        {
            Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.Num2048Controller.HistoryScore().GetDecrypted().ToString());
        }else if (this.GameType == GameType.zuma) {
            Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.ZumaController.ZumaHistorySorce.ToString());
        }else if (this.GameType == GameType.tetris) {
            Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.TetrisController.TetrisHistorySorce.ToString());
        }else if (this.GameType == GameType.hexagon) {
            Sorce.text = Utility.UnitConverSionThreeNum(GameController.Instance.HexagonController.HexagoHistorySorce.ToString());
        }
    }

    public void SetIcon()
    {
        if(Game.Islock)
        {
            UIUtility.Setactive(Sorce.gameObject, true);
            UIUtility.SetSprite(GetComponent<Image>(), EImagePath.icon, Game.LeveCustomConfig.CustomSprite);
            UpdateSorce();
        }
        else
        {
            UIUtility.SetSprite(GetComponent<Image>(), EImagePath.icon, "ModeLock");
            UIUtility.Setactive(Sorce.gameObject, false);
        }
    }

    void OnClick()
    {
        if(Game.Islock)
        {
            UIMainView.Instance.OnClose();
            // The type is set before StartGame, so the game started is this tile's. The main view
            // is closed now and again in StartGame's callback.
            GameController.Instance.GameTypeMgr.SetCurGameType(GameType);
            GameController.Instance.GameTypeMgr.StartGame(() =>
            {
                UIMainView.Instance.OnClose();
            });
        }
        else
        {

            UIUnluckTipView.Show(GameController.Instance.GameTypeMgr.GetLunckType(GameType));
        }
    }

}
