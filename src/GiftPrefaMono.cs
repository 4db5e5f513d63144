/*
 * Fills one gift entry with a name and an icon sized to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPrefaMono : MonoBehaviour {

    public Image icon;
    public Text textName;

    public void Show(Sprite sprite,string nameGift)
    {
        icon.sprite=sprite;
        icon.SetNativeSize();
        textName.text=nameGift;
    }
}
