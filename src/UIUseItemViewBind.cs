/*
 * References: item icon, two description texts and a close button.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIUseItemViewBind : MonoBehaviour
{
	public Image ItemIcon;
	public Text Des_1;
	public Text Des_2;
	public Button CloseBtn;
}
