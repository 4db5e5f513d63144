/*
 * Shows one selectable withdrawal option and keeps all visible options in step with a single
 * selection. Show stores the option's data and subscribes to the 按下某个选钱按钮 message. A click
 * broadcasts that message with this option's id, counts, name and type. Every subscribed instance
 * then compares the broadcast id with its own Config_id and shows OnShow when they match, or
 * NrShow when they don't. OnDisable unsubscribes so hidden options stop reacting.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MoneyPrefab : MonoBehaviour,IMsgReceiver,IMsgSender
{

    public Image OnShow;
    public Image NrShow;

    public Button ClickMe;
    public GameObject lastCountOBJ;
    public GameObject showTomorrow;
    public Text lastCountText;
    public Text money;
    int Config_id
    {
        get;
        set;
    }

    int Now
    {
        get;
        set;
    }

    int Need
    {
        get;
        set;
    }
    string MoneyName
    {
        get;
        set;
    }
    int MyType
    {
        get;
        set;
    }
 
    /// <summary>
    /// myType is passed on unchanged in the click message; UIGetMoneyDiolog passes 1 for the first
    /// list and 2 for the second.
    /// </summary>
    public void Show(int config_id, bool showCount,string tx_mark,double amount,int now,int need,string moneyName,int myType)
    {

        Config_id = config_id;
        Now = now;
        Need = need;
        MoneyName = moneyName;
        MyType = myType;

        lastCountOBJ.SetActive(showCount);
        lastCountText.text = tx_mark;

        money.text = amount + "元";

        ClickMe.onClick.AddListener(OnClickMe);

        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.按下某个选钱按钮, ClickMoneyPrefab);

        lastCountText.text = tx_mark;
        // The "tomorrow" badge shows only when tx_mark is exactly the string 明日刷新.
        showTomorrow.SetActive(tx_mark == "明日刷新");

    
    
    }

    /// <summary>
    /// param[0] is the clicked option's config id. Each instance runs this for every click,
    /// including its own, so exactly the options whose id matches show as selected.
    /// </summary>
    private void ClickMoneyPrefab(object[] param)
    {
        var isminCofig = (int)param[0] == Config_id;
        
        OnShow.gameObject.SetActive(isminCofig);

        NrShow.gameObject.SetActive(!isminCofig);
    }

    private void OnClickMe()
    {
        // The argument order (id, now, need, name, type) is read by position in
        // UIGetMoneyDiolog.OnClickMoney, so keep it in sync with that method.
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.按下某个选钱按钮, Config_id, Now, Need, MoneyName,MyType);
    }

    private void OnDisable()
    {
        CMsgDispatcher.RemoveAllMessageHandler(this);
    }
}
