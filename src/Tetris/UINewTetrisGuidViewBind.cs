/*
 * Holds the finger image and description text that UINewTetrisGuidView fills and fades.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tetris
{
    public class UINewTetrisGuidViewBind : MonoBehaviour
    {
        public Image Finger;
        public Text Des;
    }
}
