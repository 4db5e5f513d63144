/*
 * Extension helpers for UI sprites, CanvasGroup visibility, rect hit tests and ball colors.
 * PreloadExternalIcon asks ResourcesDatabase.Load for two prefabs, and each callback stores the
 * prefab's initialized SpriteList under its EImagePath. SetSprite and SetSpriteBall only read that
 * cache, so they log an error for a path no callback has stored yet. The CanvasGroup helpers treat
 * alpha above zero as the visible state.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class UIUtility {
    /// <summary>
    /// Reuses an existing CanvasGroup or adds one, then clears ignoreParentGroups so the alpha and
    /// interactivity of parent groups still apply.
    /// </summary>
    public static CanvasGroup CreateCanvasGroup(this UIInstance uiObject) {
        var ucg = uiObject.GetComponent<CanvasGroup>();
        if (ucg == null) {
            ucg = uiObject.gameObject.AddComponent<CanvasGroup>();
        }
        ucg.ignoreParentGroups = false;
        return ucg;
    }

    /// <summary>
    /// Filled only by load callbacks and emptied by PreloadExternalIcon and DestoryPool.
    /// </summary>
    static Dictionary<EImagePath, SpriteList> _imageCache = new Dictionary<EImagePath, SpriteList>();

    public static void PreloadExternalIcon() {
        // Clearing first means that after a repeated preload, each path returns only when its new
        // callback runs.
        _imageCache.Clear();
        PreloadImal(EImagePath.num);
        PreloadImal(EImagePath.icon);
    }

    static void PreloadImal(EImagePath path) {
        ResourcesDatabase.Load($"ui/prefabs/external/{path}.prefab", obj => {
            var spriteList = (obj as GameObject).GetComponent<SpriteList>();
            // A prefab without a SpriteList is never cached. Init runs before the list is stored,
            // so no lookup reaches an uninitialized list.
            if (spriteList != null) {
                spriteList.Init();
                _imageCache[path] = spriteList;
            }
        });

    }

    public static void DestoryPool() {
        _imageCache.Clear();
    }

    public static void SetSprite(this Image image, EImagePath path, string spriteName, bool nativeSize = false) {
        // A null or empty name clears the sprite instead of leaving the old one.
        if (string.IsNullOrEmpty(spriteName)) {
            Debug.LogError($"XUI_Image SetSprite 不要为空! path:{path} spriteName:{spriteName}");
            image.sprite = null;
            return;
        }

        // An uncached path leaves the image's current sprite unchanged.
        if (!_imageCache.TryGetValue(path, out var spriteList)) {
            Debug.LogError("load image error：" + path);
            return;
        }

        image.sprite = spriteList.GetSprite(spriteName);
        if (nativeSize) {
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// The incoming sprite is never read. The result is null for an empty name or an uncached path,
    /// and otherwise whatever GetSprite returns.
    /// </summary>
    public static Sprite SetSpriteBall(Sprite sprite, EImagePath path, string spriteName, bool nativeSize = false) {
        if (string.IsNullOrEmpty(spriteName)) {
            Debug.LogError($"sprite 不要为空! path:{path} spriteName:{spriteName}");
            sprite = null;
        } else {
            if (!_imageCache.TryGetValue(path, out var spriteList)) {
                Debug.LogError("load image error：" + path);
                return null;
            }

            sprite = spriteList.GetSprite(spriteName);
        }

        return sprite;
    }

    /// <summary>
    /// Showing activates the GameObject, but hiding never deactivates it. Only alpha, raycast
    /// blocking and interactable change.
    /// </summary>
    public static void SetActiveByCanvasGroup(this CanvasGroup c, bool b) {
        if (b && !c.gameObject.activeSelf) {
            c.gameObject.SetActive(true);
        }

        // A group at alpha 0.5 already counts as shown, so passing true leaves it at 0.5 rather
        // than forcing 1.
        if (c.GetActiveState() != b) {
            c.alpha = b ? 1 : 0;
            c.blocksRaycasts = b;
            c.interactable = b;
        }
    }


    public static bool GetActiveState(this CanvasGroup c) {
        return c.alpha > 0;
    }

    /// <summary>
    /// localPos must be in the rect's local space. Edges are inclusive, so x equal to xMin still
    /// hits.
    /// </summary>
    public static bool IsInTouch(this RectTransform rect, Vector3 localPos) {
        if (localPos.x >= rect.rect.xMin) {
            if (localPos.x <= rect.rect.xMax) {
                if (localPos.y >= rect.rect.yMin) {
                    if (localPos.y <= rect.rect.yMax) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public static void  Setactive(this GameObject o,bool value)
    {
        // Null-safe, and SetActive is skipped when the state already matches.
        if (o==null||o.activeSelf==value)
        {
            return;
        }
        o.SetActive(value);
    }

    public static Color GetColorNum(int ballColor)
    {
        // Values outside 1 to 12 hit the default case and return this opaque white.
        Color color = new Color(1,1,1,1);
        switch (ballColor)
        {
            case 1://1级球——桃红色
                ColorUtility.TryParseHtmlString("#FF6E8F", out color);
                break;
            case 2://2级球——黄色
                        ColorUtility.TryParseHtmlString("#FFAA49", out color);
                break;
            case 3://3级球——浅蓝色
                ColorUtility.TryParseHtmlString("#53a3e7",out color);
                break;
            case 4://4级球——蒂芙尼蓝
                ColorUtility.TryParseHtmlString("#55E0E5", out color);
                break;
            case 5://5级球——紫色
                ColorUtility.TryParseHtmlString("#8E62FF", out color);
                break;
            case 6://6级球——橙色
                ColorUtility.TryParseHtmlString("#F37751", out color);
                break;
            case 7://7级球——浅绿色
                ColorUtility.TryParseHtmlString("#57E7A8", out color);
                break;
            case 8://8级球——草绿色
                ColorUtility.TryParseHtmlString("#E2E757", out color);
                break;
            case 9://9级球——紫色
                ColorUtility.TryParseHtmlString("#BD71E8", out color);
                break;
            case 10://10级球——红色
                ColorUtility.TryParseHtmlString("#E95EC0", out color);
                break;
            case 11://11级球——靛蓝色
                ColorUtility.TryParseHtmlString("#6764EB", out color);
                break;
            case 12:
                ColorUtility.TryParseHtmlString("#EC6060", out color);
                break;
            default:
                break;

        }
        return color;
    }
}
