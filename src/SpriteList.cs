/*
 * Indexes the serialized Sprites list by each sprite's name so callers can fetch a sprite by
 * string. Init must run after the list is filled, because AddSprite only appends to the list and
 * never touches the lookup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 精灵图合集
/// </summary>
public class SpriteList : MonoBehaviour
{

    public void Init()
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            var spr = Sprites[i];
            // Null entries are skipped, and when names repeat, the first sprite in list order
            // wins.
            if (spr != null && !_dictionary.ContainsKey(spr.name))
            {
                _dictionary.Add(spr.name, spr);
            }
        }
    }

    private void OnDestroy()
    {
        _dictionary.Clear();
    }

    /// <summary>
    /// 精灵名字
    /// </summary>
    /// <param name="spName"></param>
    /// <returns></returns>
    public Sprite GetSprite(string spName)
    {
        Sprite sp;
        // On a miss the error is logged and null is returned to the caller.
        if (!_dictionary.TryGetValue(spName, out sp))
        {
            Debug.LogError("外部设置的精灵图片为空,请检查SpriteName是否正确,或者是否增加图片之后没有重新生成prefab!  " + spName);
        }
        return sp;
    }

    public void AddSprite(Sprite sp)
    {
        Sprites.Add(sp);
    }
    /// <summary>
    /// 精灵图
    /// </summary>
    public List<Sprite> Sprites = new List<Sprite>();

    private Dictionary<string, Sprite> _dictionary = new Dictionary<string, Sprite>();
}
