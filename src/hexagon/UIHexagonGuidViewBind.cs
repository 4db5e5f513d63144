/*
 * Holds the finger image and description text that UIHexagonGuidView fades and moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class UIHexagonGuidViewBind : MonoBehaviour 
    {
        public Image Finger;
        public Text Des;
    }
}
