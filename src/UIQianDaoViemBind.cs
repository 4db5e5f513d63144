/*
 * Scene references for UIQianDaoViem: the day list and its template, the timed slot list and its
 * template, and the timer status widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQianDaoViemBind : MonoBehaviour
{
    public Button closeBtn;
    public RectTransform itemRect;
    public GameObject itemPrefab;
    public Button qianDaoBtn;
    public GameObject qianDaoOK;
    public GameObject hbTimePrefab;
    public RectTransform hbTimeRect;
    public Text nowTime;
    public Button onLineBtn;
    public GameObject canGetImage;
    public GameObject getAllOKImage;
}
