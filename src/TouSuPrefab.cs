/*
 * One row of the complaint list: it shows its group's first name, marks groups with subtypes and,
 * on click, hands its whole group to UItousu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 投诉类型条目
/// </summary>
public class TouSuPrefab : MonoBehaviour
{
    public Text nameTip;
    public Button myButton;
    public GameObject nextButton;
    List<TsData> ListData;

    public void Init(List<TsData> listData)
    {
        ListData = listData;
        // The arrow appears only when the group has more than one entry; an empty list throws on
        // the next line.
        nextButton.SetActive(listData.Count > 1);
        nameTip.text = listData[0].name;
        myButton.onClick.AddListener(MyButton);
    }

    void MyButton()
    {
        UItousu._ins?.ShowScrollView(ListData);
    }
}
