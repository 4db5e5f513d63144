/*
 * Withdrawal dialog that loads balances and options from the server, lets the user pick one
 * option, and submits it. OnShow clears the view and then requests both the page data and the
 * record list. OKCallBack keeps the reply in dateOBJ, and ViemUpdata creates one MoneyPrefab per
 * option. A MoneyPrefab click broadcasts 按下某个选钱按钮, and OnClickMoney records the chosen config id
 * and type. OnGetBtn posts that choice. Every reply path ends with RestShow, and on success or
 * refusal GetJson reloads the page.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zuma;

public class UIGetMoneyDiolog : UIInstance, IMsgSender, IMsgReceiver
{
    private static IMsgSender msgSender;
    public static UIGetMoneyDiolog _ins = null;
    private UIGetMoneyDiologBind _bind;
    /// <summary>
    /// Kept so that TxTimeOut can redraw the last page without a new request.
    /// </summary>
    N_ShowMoney.Root dateOBJ;
    /// <summary>
    /// Static: it keeps the last loaded rule text until the next page reply replaces it.
    /// </summary>
    public static string tixianRule = "";
    
    /// <summary>
    /// 0 means nothing is selected; OnGetBtn refuses to submit while it is 0.
    /// </summary>
    int Now_config_id
    {
        get;
        set;
    }

    /// <summary>
    /// 1 for an option from withdrawal_list1, 2 for one from withdrawal_list2, and 0 after an empty
    /// selection message.
    /// </summary>
    int TXtype
    {
        get;
        set;
    }

    /// <summary>
    /// 是不是新手提现
    /// </summary>
    bool isNewTeaching
    {
        get;
        set;
    }

    public static void Show(bool isNewTeaching=false)
    {
        UIMgr.Show<UIGetMoneyDiolog>((obj) =>
        {
            obj.isNewTeaching = isNewTeaching;
      
        });
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIGetMoneyDiologBind>();
        _bind.backButton.onClick.AddListener(OnClose);
        _bind.backButton2.onClick.AddListener(OnClose);
        _bind.getBtn.onClick.AddListener(OnGetBtn);
        _bind.recordBtn.onClick.AddListener(RecordBtn);

        _bind.tixianCloseBtn.onClick.AddListener(TixianCloseBtn);
        _bind.RuleButton.onClick.AddListener(OnRuleButton);
        _bind.tousu.onClick.AddListener(OnTousu);
    }

    private void OnTousu()
    {
        UItousu.Show();
    }

    private void OnRuleButton()
    {
        UITipBigDiolog.Show(tixianRule);
    }

    private void RecordBtn()
    {
        _bind.uiTixian.SetActive(true);
    }
    
    private void TixianCloseBtn()
    {
        _bind.uiTixian.SetActive(false);
    }

   

    /// <summary>
    /// Both posts send the same serialized body built from StatesGame.id and
    /// StatesGame.version_code, and both failures go to IsFaid.
    /// </summary>
    private void GetJson()
    {
        l<int, int> request = new l<int, int>(StatesGame.id, StatesGame.version_code);
        SingBase<NetMgr>.Instance.GameToPost(JsonMapper.ToJson(request),
                    JieKouEnum.提现页面数据接口,
                    OKCallBack
                    , IsFaid);

        SingBase<NetMgr>.Instance.GameToPost(JsonMapper.ToJson(request),
            JieKouEnum.提现记录数据,
            TXJLCallBack
            , IsFaid);
    }

    /// <summary>
    /// Removes the old rows first, so calling this twice does not duplicate them. For records with
    /// money "0.3" and "1", it adds two rows and the total shows "1.3元".
    /// </summary>
    private void TXJLCallBack(string obj)
    {
        var osc = JsonMapper.ToObject<N_MoneyJiLu.Root>(obj);

        foreach (var item in _bind.tixianjiluRect.GetComponentsInChildren<JLPrefab>())
        {
            Destroy(item.gameObject);
        }
        var all = 0f;
        foreach (var item in osc.data)
        {

            var go = Instantiate(_bind.tixianjiluPrefab,_bind.tixianjiluRect);
            var jl = go.GetComponent<JLPrefab>();
            go.SetActive(true);
            jl.Init(item.data_time, item.money);
            // money arrives as a string and must parse as a number, or the parse throws.
            all += float.Parse(item.money);

        }

        _bind.oldAllMoney.text = all + "元";
    }

    private void OKCallBack(string json)
    {
        dateOBJ = JsonMapper.ToObject<N_ShowMoney.Root>(json);

        ViemUpdata();
    }

    /// <summary>
    /// Appends new options without clearing old ones, so callers run RestShow first to avoid
    /// duplicates, as OnShow and TxTimeOut do.
    /// </summary>
    void ViemUpdata()
    {
        _bind.nowHBJmoneyText.text = dateOBJ.data.gold_money + "元";
        _bind.nowHBJtext.text = dateOBJ.data.now_gold.ToString();
        _bind.nowBStext.text = dateOBJ.data.now_yb.ToString();
        _bind.nowBSmoneyText.text = dateOBJ.data.yb_money + "元";

        tixianRule = dateOBJ.data.rule;
        foreach (var item in dateOBJ.data.withdrawal_list1)
        {
            var moneyPrefab = Instantiate(_bind.moneyPrefab, _bind.hbRect).GetComponent<MoneyPrefab>();
            moneyPrefab.Show(item.config_id, item.show_times == 1, item.tx_mark, item.amount, item.tj.now,
                item.need_gold, item.tj.text,1);
        }

        foreach (var item in dateOBJ.data.withdrawal_list2)
        {
            var moneyPrefab = Instantiate(_bind.moneyPrefab, _bind.bsRect).GetComponent<MoneyPrefab>();
            moneyPrefab.Show(item.config_id, item.show_times == 1, item.tx_mark, item.amount, item.tj.now,
                item.need_gold, item.tj.text,2);
        }

        // In new-user mode, selects the first option of withdrawal_list1 by dispatching the same
        // message a click would. This assumes that list has at least one entry.
        if(isNewTeaching)
        {
            var config_id = dateOBJ.data.withdrawal_list1[0].config_id;

            var now = dateOBJ.data.withdrawal_list1[0].tj.now;

            var need = dateOBJ.data.withdrawal_list1[0].need_gold;
            var moneyName = dateOBJ.data.withdrawal_list1[0].tj.text;

            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.按下某个选钱按钮,config_id,now,need,moneyName,1);
        }
    }

  

    private void IsFaid(string str)
    {
        UITipDiolog.Show(str);
        
    }

    /// <summary>
    /// Both the id and the type must be set. After posting, the id is cleared and the button
    /// greyed, so another press is refused until the user selects again.
    /// </summary>
    public void OnGetBtn()
    {
        if(Now_config_id == 0 ||TXtype ==0)
        {
            UITipDiolog.Show("请选择一个提现金额");
            return;
        }
   
        p<int, int, int, int> request = new p<int, int, int, int>(StatesGame.id, Now_config_id, StatesGame.version_code, TXtype);
        SingBase<NetMgr>.Instance.GameToPost(JsonMapper.ToJson(request),
            JieKouEnum.提现提交接口,
            TxCompent
            , TxTimeOut);

        // TXtype is kept, so TxCompent can still name the currency of this request.
        Now_config_id = 0;

        _bind.getBtn.image.color = Color.gray;

    }

    /// <summary>
    /// Redraws from the cached dateOBJ rather than refetching, then shows the failure text.
    /// </summary>
    private void TxTimeOut(string str)
    {
        RestShow();
        ViemUpdata();
        UITipDiolog.Show(str);
    }

    /// <summary>
    /// Code 1 means the request was accepted and the main page is told to refresh. Any other code
    /// is shown as an insufficient-balance tip for the type last selected.
    /// </summary>
    private void TxCompent(string obj)
    {
        var json = JsonMapper.ToObject<TELRAVIK>( obj);
        if (json.code == 1)
        {
            UITipDiolog.Show("您的提现申请成功,稍后可在微信查看是否转账成功");
            CMsgDispatcher.DispatchMessage(this, ECustomMessageType.主页数据刷新);
        }
        else
        {
            string typestr = TXtype== 1?"红包卷":"元宝";
            UITipDiolog.Show($"您的{typestr}余额不足,继续赚{typestr}赚多少提多少");

        }
        // The view is cleared and refetched whether or not the submit succeeded.
        RestShow();
        GetJson();
    }

    /// <summary>
    /// Clears stale options before GetJson so the reply's options are not added to the old ones.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        RestShow();
        GetJson();
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.按下某个选钱按钮, OnClickMoney);
    }
   

    /// <summary>
    /// Expects the five arguments from MoneyPrefab.OnClickMe: id, now, need, name and type. For
    /// type 1 with hbjCount 30 and need 50, the text reads
    /// 需要50红包卷(&lt;color=red&gt;30&lt;/color&gt;/50); when the balance is at least the need, the
    /// colour is green.
    /// </summary>
    private void OnClickMoney(params object[] param)
    {
        _bind.getBtn.image.color = Color.white;
        // A message with one argument or none counts as clearing the selection.
        if (param.Length > 1)
        {

            Now_config_id = (int)param[0];
            TXtype = (int)param[4];
            int have = TXtype == 1 ? UIZumaMainView.hbjCount : UIZumaMainView.ybCount;
            int need = (int)param[2];
            string yuse = have >= need ? "<color=#29FA2E>" : "<color=red>";


            _bind.getRuleText.text = $"需要{param[2]}{(TXtype == 1 ? "红包卷": "元宝")}({yuse}{have}{"</color>"}/{need})";

            
        }
        else
        {
            _bind.getRuleText.text = "";
            TXtype = 0;

        }
    }


    /// <summary>
    /// Unsubscribes, so options from a closed dialog no longer change the selection.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        RestShow();

        CMsgDispatcher.RemoveAllMessageHandler(this);
    }

    /// <summary>
    /// Resets the balance texts to "0", destroys every option under both lists, greys the submit
    /// button and clears the selected id; TXtype is left as it was.
    /// </summary>
    private void RestShow()
    {
        _bind.nowHBJmoneyText.text = "0";
        _bind.nowHBJtext.text = "0";

        _bind.nowBStext.text = "0";
        _bind.nowBSmoneyText.text = "0";

        _bind.getRuleText.text = "";
        foreach (var item in _bind.hbRect.GetComponentsInChildren<MoneyPrefab>())
        {
            Destroy(item.gameObject);
        }

        foreach (var item in _bind.bsRect.GetComponentsInChildren<MoneyPrefab>())
        {
            Destroy(item.gameObject);
        }

        _bind.getBtn.image.color = Color.gray;

        Now_config_id = 0;
    }



  
}

/// <summary>
/// Reply of the withdrawal submit; TxCompent reads only code.
/// </summary>
public class TELRAVIK
{
    public int code;
    public string msg;
}
