/*
 * Gives each subclass a shared Instance. It finds an existing component of type T in the scene, or
 * creates a GameObject with T attached and marks it to survive scene loads.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.UI;


/// <summary>
/// MonoBehaviour单例模式公共父类 单例 sing
/// </summary>
public class SingBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static readonly object _lock = new object();

    private static T _instance; //全局唯一的单例变量

    //获取唯一单例的方法
    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                // The scene is searched on every access, and the result overwrites the cached
                // field.
                _instance = FindObjectOfType(typeof(T)) as T; //在当前场景下寻找该单例，如果挂了外部设置的实例，这里就取得到
                //没有的话，就创建一个
                if (_instance == null)
                {
                    //实例化该游戏物体
                    GameObject obj = new GameObject("TipsBase" + typeof(T).Name);
                    _instance = obj.AddComponent<T>();
                    //在第一次场景加载的时候就创建这一个游戏物体，以后切换加载场景，不会销毁
                    DontDestroyOnLoad(obj);
                }
            }

            return _instance;
        }
    }
}
