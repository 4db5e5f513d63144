/*
 * Holds the scene references that UICqgViem fetches with GetComponent in OnLoadFinish.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICqgViemBind : MonoBehaviour
{
    public Button closeBtn;
    public GameObject tomorrowCanImage;
    public Text moneyText;
    public Button wenhaoBtn;
    public Button tomorrowBtn;
    public Button todayBtn;
}
