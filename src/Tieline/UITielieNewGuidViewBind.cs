/*
 * Inspector references for the guide view: finger image, background, two text lines and the board
 * builder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tieline
{
    public class UITielieNewGuidViewBind : MonoBehaviour
    {
        public Image FingerImage;
        public Transform Bg;
        public Text Des1;
        public Text Des2;
        public NewGuidMgr NewGuidMgr;
    }
}
