/*
 * Holds the inspector-assigned text and yes and no buttons of a dialog.
 */
using UnityEngine;
using UnityEngine.UI;
public class UICommViewBind : MonoBehaviour
{
	public Text Des;
	public Button YesBtn;
	public Button NoBtn;
}
