/*
 * Holds the scene references UICardGuidView reads: description text, the three item buttons with
 * their count displays, the measured recycle image, mask and backdrop images, the Down and Main
 * containers, and the finger.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Card
{
    public class UICardGuidViewBind : MonoBehaviour
    {
        public Text Des;
        public Button AllPowerfulCardBtn;
        public GameObject AllPowerfulcardCount;
        public Text AllPowerfulcardCountText;
        public Image DimandUniverCount;
        public Button ScissorBtn;
        public GameObject ScissorCount;
        public Text ScissorCountText;
        public Button RecycleBtn;
        public Image RecycleImage;
        public Text RecycleCount;
        public Image RecycleAdImage;
        public Image RecyMask;
        public Image ItemBg;
        public Transform Down;
        public Transform Main;

        public Image Finger;
    }

}
