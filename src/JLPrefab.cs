/*
 * Fills one record row from a timestamp string and an amount: the date goes into nian, the time
 * into clock, and the amount into money with a 元 suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class JLPrefab : MonoBehaviour
{
    public Text nian;
    public Text clock;
    public Text money;
    public void Init(string time,string money)
    {
        var times = System.DateTime.Parse(time);
        // Parts are not zero-padded, so an hour of 9 and a minute of 7 show as "9:7".
        nian.text = times.Year + "-" + times.Month + "-" + times.Day;
        clock.text = times.Hour + ":" + times.Minute;
        this.money.text = money + "元";
    }

    
}
