/*
 * Holds the scene references that UITetrisView drives: five track buttons sending indices 0–4, the
 * score, history, diamond and target labels, and the item buttons. Each item has a count badge and
 * a diamond price tag, only one of which is shown at a time. UIObj and GuidMask swap visibility
 * around the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Tetris
{
public class UITetrisViewBind : MonoBehaviour
{
	public Button TrackButton_1;
	public Button TrackButton_2;
	public Button TrackButton_3;
	public Button TrackButton_4;
	public Button TrackButton_5;
	public Text Sorcetext;
	public Text Historytext;
	public Text DimandCount;
	public Image TagetIcon;
	public Text Tagettext;
	public Button PauseBtn;
	public Button AddDimandCountBtn;
	public Button ItemBtn;
	public Image DimandImage; 
	public Button HammerBtn; 
	public Button UnivalBtn; 
	public Button BoombBtn; 
	public Image ItemBg;
	public GameObject DimandBoom; 
	public GameObject BoomCount;
	public Text BoomCounttext; 
	public GameObject DimandAllpower; 
	public GameObject AllpowerCount;
	public Text AllpowerCounttext; 
	public GameObject DimandHammer; 
	public GameObject HammerCount;
	public Text HammerCounttext; 
	public GameObject ItemMask; 
	public GameObject UIObj; 
	public GameObject GuidMask; 
}
}
