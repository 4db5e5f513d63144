/*
 * References: progress bar and percentage text, a login panel and button, two extra buttons and a
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;
public class UILoadingViewBind : MonoBehaviour
{
	public GameObject LoadingBarGob;
	public Image LoadingBar;
	public Text ProcessRate;
	public GameObject wxObj;
	public Button wxLoginBtn;
	public Button fwxy;
	public Button ysxy;
	public Toggle toggle;
}
