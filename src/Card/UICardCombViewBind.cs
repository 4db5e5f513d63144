/*
 * Holds the image that shows the combo count for UICardCombView.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Card
{
    public class UICardCombViewBind : MonoBehaviour
    {
        public Image CombCountImage;
    }

}
