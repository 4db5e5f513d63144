/*
 * Inspector references for the pause view: the three toggle buttons and their icon images, plus
 * the restart, home and close buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tieline
{
    public class UITielieStopViewBind : MonoBehaviour
    {
        public Button MusicBtn;
        public Button SoundBtn;
        public Button ShakeBtn;
        public Image MusicImage;
        public Image SoundImage;
        public Image ShakeImage;
        public Button RestStartBtn;
        public Button ReturnHomeBtn;
        public Button CloseBtn;
    }
}
