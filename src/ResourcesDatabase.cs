using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the game's assets by their path under Assets/resource/ (as the editor does) and hands
/// them over on a later frame; the callback always runs, with null when the load failed.
/// </summary>
public static class ResourcesDatabase
{
    private const string ResourceRoot = "Assets/resource/";

    private static ResourcesDatabaseRunner _runner;

    private class ResourcesDatabaseRunner : MonoBehaviour
    {
    }

    /// <summary>
    /// Creates the hidden object whose coroutines deliver the loads.
    /// </summary>
    public static void InitInstance()
    {
        if (_runner != null)
        {
            return;
        }
        var obj = new GameObject("ResourcesDatabase");
        Object.DontDestroyOnLoad(obj);
        _runner = obj.AddComponent<ResourcesDatabaseRunner>();
    }

    public static void Load(string path, Action<Object> callBack)
    {
        _runner.StartCoroutine(LoadLater(path, callBack));
    }

    private static IEnumerator LoadLater(string path, Action<Object> callBack)
    {
        Object asset = null;
        try
        {
            asset = UnityEditor.AssetDatabase.LoadAssetAtPath<Object>(ResourceRoot + path);
        }
        catch (Exception e)
        {
            Debug.LogError("load fail: " + path + " " + e);
        }
        yield return null;
        callBack?.Invoke(asset);
    }

    public static void InstantiateX(Object obj, Action<GameObject> callBack)
    {
        callBack?.Invoke(Object.Instantiate(obj) as GameObject);
    }
}
