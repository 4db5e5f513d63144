/*
 * Return button and game list container of this view.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIMoreViewBind : MonoBehaviour
{
	public Button ReturnBtn;
	public Transform GameList;
}
