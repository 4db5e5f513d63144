/*
 * Inspector references for the diamond popup: close and ad buttons and the flying diamond image.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIDiomandViewBind : MonoBehaviour
{
	public Button CloseBtn;
	public Button AdBtn;
	public Image Diomand;
}
