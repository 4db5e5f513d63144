/*
 * Holds the combo image that UIHexagonCombView swaps and scales.
 */
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class UIHexagonCombViewBind : MonoBehaviour 
    {
        public Image CombCountImage;
    }
}
