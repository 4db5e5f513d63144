/*
 * References: description, icon, close and go buttons, and a label.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIUnluckTipViewBind : MonoBehaviour
{
	public Text Des;
	public Image LunckIcon;
	public Button CloseBtn;
	public Button GoBtn;
	public Text Luncktext;
}
