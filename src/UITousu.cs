/*
 * Complaint form driven by a two-level list of reasons. Showing it builds one row per group in
 * tsDatas. Clicking a row with subtypes replaces the rows with one per subtype. Clicking a
 * single-entry row switches to the text frame and records its id in TouSuID. Submitting checks the
 * text and posts the player id, that id and the text through NetMgr; either reply shows a tip and
 * closes the form, and closing destroys all rows.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 投诉
/// </summary>
public class UItousu : UIInstance
{
    /// <summary>
    /// 投诉类型列表
    /// </summary>
    public readonly List<List<TsData>> tsDatas = new List<List<TsData>>()
    {
        new List<TsData>(){ new TsData(){id=1,name="充值"}, new TsData(){ id = 1, name = "充值失败" },
        new TsData(){ id = 2, name = "充值未到账" }, new TsData(){ id = 3, name = "购买道具未到账" },
        new TsData(){ id = 4, name = "恶意扣费" } },
        new List<TsData>(){ new TsData(){ id = 5, name = "账号异常" }, new TsData(){ id = 5, name = "恶意封号" },
        new TsData(){ id = 6, name = "登录失败" } },
        new List<TsData>(){ new TsData(){ id = 7, name = "欺诈赌博" } }, new List<TsData>(){ new TsData(){ id = 8, name = "恶意营销" } },
        new List<TsData>(){ new TsData(){ id = 9, name = "色情" } }, new List<TsData>(){ new TsData(){ id = 10, name = "诱导分享" } },
        new List<TsData>(){ new TsData(){ id = 11, name = "诱导关注" } }, new List<TsData>(){ new TsData(){ id = 12, name = "诱导下载" } },
        new List<TsData>(){ new TsData(){ id = 13, name = "骚扰" } }, new List<TsData>(){ new TsData(){ id = 14, name = "违法犯罪" } },
        new List<TsData>(){ new TsData(){ id = 15, name = "侵权(冒名、诽谤、抄袭)" } }, new List<TsData>(){ new TsData(){ id = 16, name = "隐私信息收集" } },
         new List<TsData>(){ new TsData(){ id = 17, name = "其他" } }
    };

    /// <summary>
    /// 点击的投诉对象【根据无限级]
    /// </summary>
    private int TouSuID { get; set; } = 0;

    /// <summary>
    /// Set in OnLoadFinish; TouSuPrefab rows reach the form through it.
    /// </summary>
    public static UItousu _ins;

    private UItousuBind _bind;
    static IMsgSender msgSender;
    /// <summary>
    /// Heading while choosing a reason; str2 replaces it on the submit frame.
    /// </summary>
    const string str1 = "请选择投诉原因";
    const string str2 = "投诉对象";

    public static void Show()
    {
        UIMgr.Show(delegate (UItousu obj)
        {
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UItousuBind>();
        _bind.closeBtn.onClick.AddListener(OnClose);
        _bind.inputField.onValueChanged.AddListener(OnValueChanged);
        _bind.submitBtn.onClick.AddListener(OnSubmitBtn);

    }

    protected override void OnShow()
    {
        base.OnShow();
        // Each showing starts on the list frame with empty input; OnClose destroys rows from an
        // earlier showing.
        _bind.frameScrollView.SetActive(true);
        _bind.frameSubmit.SetActive(false);
        _bind.inputField.text = "";
        _bind.topText.text = str1;
        ShowScrollView();
    }

    /// <summary>
    /// 展示初始scrollView
    /// </summary>
    private void ShowScrollView()
    {
        // Each group becomes one row whose label is the group's first entry.
        foreach (var item in tsDatas)
        {
            var obj = Instantiate(_bind.itemPrefab, _bind.contentRect);
            obj.SetActive(true);
            obj.GetComponent<TouSuPrefab>().Init(item);
        }
    }
    /// <summary>
    /// 匹配后展示
    /// </summary>
    /// <param name="tsdatas"></param>
    public void ShowScrollView(List<TsData> tsdatas)
    {
        // A single entry is a final reason whose id gets submitted; TouSuID is set only here, so
        // it stays 0 until such a row is chosen.
        if (tsdatas.Count == 1)
        {
            //直接输入
            TouSuID = tsdatas[0].id;
            _bind.frameScrollView.SetActive(false);
            _bind.frameSubmit.SetActive(true);
            _bind.topText.text = str2;
            _bind.biaotiText.text = tsdatas[0].name;
            return;
        }
        // Old rows are collected before new ones are made, so only they are destroyed; Destroy
        // takes effect at the end of the frame.
        ToDesItems();
        // Starts at 1 because index 0 is the header already shown on the clicked row, so a
        // five-entry group yields four rows; each gets a one-entry list and leads straight to the
        // submit frame.
        for (int i = 1; i < tsdatas.Count; i++)
        {
            var obj = Instantiate(_bind.itemPrefab, _bind.contentRect);
            obj.SetActive(true);
            TouSuPrefab tousu = obj.GetComponent<TouSuPrefab>();
            List<TsData> tempdatas = new List<TsData>();
            tempdatas.Add(tsdatas[i]);
            tousu.Init(tempdatas);
        }
    }

    /// <summary>
    /// 提交点击
    /// </summary>
    private void OnSubmitBtn()
    {
        // The 200-character limit matches the counter in OnValueChanged; length is checked before
        // emptiness.
        if (_bind.inputField.text.Length > 200)
        {
            SingBase<TipsMgr>.Instance.ShowTip("内容超出200字", 2);
            return;
        }
        if (string.IsNullOrEmpty(_bind.inputField.text))
        {
            SingBase<TipsMgr>.Instance.ShowTip("请输入内容", 2);
            return;
        }
        var postData = new bf<int, int, string>(StatesGame.id, TouSuID, _bind.inputField.text);

        SingBase<NetMgr>.Instance.GameToPost(postData, JieKouEnum.投诉接口, OKCall, FailCall);
        // The input is cleared right after sending, before any reply arrives.
        _bind.inputField.text = "";
    }

    /// <summary>
    /// NetMgr hands the failure as plain text (the server's msg or a network error); the form
    /// closes on failure as well as on success.
    /// </summary>
    private void FailCall(string obj)
    {
        SingBase<TipsMgr>.Instance.ShowTip(obj);
        OnClose();
    }
    private void OKCall(string obj)
    {
        // The reply text is ignored; a fixed tip is shown.
        SingBase<TipsMgr>.Instance.ShowTip("提交成功");
        OnClose();
    }
    /// <summary>
    /// 输入变化时刷新字数
    /// </summary>
    /// <param name="str"></param>
    private void OnValueChanged(string str)
    {
        // Counts UTF-16 characters, e.g. "abc" shows "3/200".
        _bind.textCount.text = str.Length + "/200";
    }

    private void ToDesItems()
    {
        // Passing true also collects inactive rows.
        var items = _bind.contentRect.GetComponentsInChildren<TouSuPrefab>(true);
        foreach (var item in items)
        {
            Destroy(item.gameObject);
        }
    }
    public override void OnClose()
    {
        base.OnClose();
        // Rows are destroyed on close so the next showing starts from an empty list.
        ToDesItems();
    }
}
