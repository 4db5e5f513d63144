/*
 * Inspector references for UIGetMoneyDiolog, split into the withdrawal page and the withdrawal
 * record panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGetMoneyDiologBind : MonoBehaviour
{

    #region 提现页面

    /// <summary>
    /// Must carry a MoneyPrefab component; it is instantiated under hbRect for the first list and
    /// under bsRect for the second.
    /// </summary>
    public GameObject moneyPrefab;

    public Button backButton;
    public Button backButton2;
    public Button recordBtn;

    public Button RuleButton;

    public Text getRuleText;

   
    public Text nowHBJtext;
    public Text nowHBJmoneyText;
    public RectTransform hbRect;

    public Text nowBStext;
    public Text nowBSmoneyText;
    public RectTransform bsRect;

    public Button getBtn;

    public Button tousu;

    #endregion

    #region 提现记录
    /// <summary>
    /// Record panel shown by recordBtn and hidden by tixianCloseBtn.
    /// </summary>
    public GameObject uiTixian;
    public Button tixianCloseBtn;
    /// <summary>
    /// Must carry a JLPrefab component; each copy is activated after it is instantiated under
    /// tixianjiluRect.
    /// </summary>
    public GameObject tixianjiluPrefab;
    public RectTransform tixianjiluRect;

    /// <summary>
    /// Shows the sum of all listed record amounts.
    /// </summary>
    public Text oldAllMoney;
    #endregion

}
