/*
 * Holds the text, finger and zhedang references the guide view drives.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zuma
{
    public class UIZumaGuidViewBind : MonoBehaviour
    {
        public Text Des;
        public Image Finger;
        public RectTransform Finger2;
        public Button zhedang;
    }
}
