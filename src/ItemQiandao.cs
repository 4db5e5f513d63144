/*
 * Styles one day cell from a state code. Codes 0 and 1 light the weiling or dangqian image. Any
 * other value lights the yiling pair, greys the day text and icon, and hides mySpine. hb_type 1
 * selects icon1 and any other value selects icon3.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

public class ItemQiandao : MonoBehaviour
{
    public Image weiling;
    public Image yiling;
    public Image yiling2;
    public Image dangqian;
    public Text days;
    public Image icon1;
    public Image icon2;
    public Image icon3;
    public GameObject mySpine;

    /// <summary>
    /// UIQianDaoViem passes 2 for days with has_sign 1, 1 for the first day without it and 0 for
    /// the rest, so the final else branch is the has_sign state.
    /// </summary>
    public void Init(int type, int day, int hb_type)
    {
        days.text = "第" + day + "天";
        if (type == 0)
        {
            weiling.color = Color.white;
            if (hb_type == 1)
            {
                icon1.color = Color.white;
                icon1.gameObject.SetActive(true);
            }
            else
            {
                icon3.color = Color.white;
                icon3.gameObject.SetActive(true);
            }

        }
        else if (type == 1)
        {
            dangqian.color = Color.white;
            if (hb_type == 1)
            {
                icon1.color = Color.white;
                icon1.gameObject.SetActive(true);
            }
            else
            {
                icon3.color = Color.white;
                icon3.gameObject.SetActive(true);
            }

        }
        else
        {
            yiling.color = Color.white;
            yiling2.color = Color.white;
            days.color = Color.gray;
            if (hb_type == 1)
            {
                icon1.color = Color.gray;
                icon1.gameObject.SetActive(true);
            }
            else
            {
                icon3.color = Color.gray;
                icon3.gameObject.SetActive(true);
            }

            mySpine.SetActive(false);
        }

    }
}
