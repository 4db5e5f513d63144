/*
 * References: the player's name, id and picture, music, sound and shake buttons with their images,
 * restart, home, exit and close buttons, two more buttons and a text.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIStopViewBind : MonoBehaviour
{
    public Text myWxName;
    public Text myID;
    public Image face;

    public Button MusicBtn;
	public Button SoundBtn;
	public Button ShakeBtn;
	public Image MusicImage;
	public Image SoundImage;
	public Image ShakeImage;
	public Button RestStartBtn;
	public Button ReturnHomeBtn;
	public Button outGameBtn;
	public Button CloseBtn;
	public Button ysBtn;
	public Button yhBtn;
	public Text banben;
}
