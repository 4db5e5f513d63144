/*
 * Yes and no buttons of this confirmation view.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIRestartViewBind : MonoBehaviour
{
	public Button YesBtn;
	public Button NoBtn;
}
