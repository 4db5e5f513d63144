/*
 * Derives the project's standard folder paths once, in a static constructor, from Unity's data,
 * persistent-data and streaming-assets paths, with backslashes turned into forward slashes. The
 * conversion helpers translate between three forms: absolute paths, project-relative paths
 * beginning with "Assets/", and paths relative to the Assets/resource folder. Each helper works by
 * comparing against one of those derived prefixes, or by stripping or adding it. GetAbName builds
 * on this to group assets into AssetBundles named after their resource folder. GetAssetPath finds
 * an asset's name inside a loaded bundle, and GetAbPath finds a bundle file on disk.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 路径工具集，unity中的路径默认使用的斜杠都是"/"。
/// </summary>
public class PathUtility
{

    /// <summary>
    /// 本地存储目录
    /// </summary>
    public static readonly string StoragePath;

    /// <summary>
    /// assets目录，以斜杠结束 如 E:/UnityProj/Test/Assets/
    /// </summary>
    public static readonly string AssetsPath;

    /// <summary>
    /// 工程目录，以斜杠结束 如 E:/UnityProj/Test/
    /// </summary>
    public static readonly string ProjectPath;

    /// <summary>
    /// Internal目录
    /// </summary>
    public static readonly string InternalPath;

    /// <summary>
    /// 资源路径,以斜杠结尾
    /// </summary>
    public static readonly string ResourcesPath;

    /// <summary>
    /// 开放可写目录，以斜杠结束，持久化地址
    /// </summary>
    public static readonly string SerializablePath;

    /// <summary>
    /// AssetBundle资源目录，以斜杠结束，只读
    /// </summary>
    public static readonly string AssetBundlePath;

    /// <summary>
    /// 工程目录下的资源相对路径，用于将资源绝对路径转成相对工程的相对路径 如 E:/UnityProj/Test/../Assets/Test/test_01.prefab --> Assets/Test/test_01.prefab。
    /// </summary>
    private static readonly string ResourcesPathToProjectPath;

    /// <summary>
    /// Folder fragments matched by plain, case-sensitive substring search in CheckCustomPath; the
    /// first entry found anywhere in a path wins, so list order decides between overlapping
    /// fragments.
    /// </summary>
    private static readonly string[] CustomPath = new string[] {
        "Astar_data/",
        "audios/bgm",
        "audios/ambients",
        "audios/bomb",
        "audios/bullet",
        "audios/creature",
        "audios/explosion",
        "audios/foley",
        "audios/gun",
        "audios/impact",
        "audios/scene",
        "audios/pickup",
        "audios/spells",
        "audios/ui",
        "audios/voice",
        "audios/weather",
        "characters/animations",
        "characters/zs_animations",
        "characters/animator",
        "characters/models",
        "entitys/boom",
        "entitys/cars",
        "entitys/doodads",
        "entitys/pendant",
        "entitys/equip",
        "entitys/npc",
        "entitys/skillRange",
        "entitys/weapons",
        "RealisticCar/",
        "retain/Materials",
        "retain/textures/battleGround",
        "retain/textures/loading",
        "retain/textures/maincity",
        "retain/textures/login",
        "retain/expression",
        "retain/femaleAnim",
        "scenes/banArea",
        "scenes/EasyRoads3D",
        "scenes/plugin_aquas_water",
        "scenes/plugin_weather",
        "scenes/region",
        "scenes/astar",
        "ui/fonts/",
    };

    /// <summary>
    /// shader的包名
    /// </summary>
    public const string ShaderBundleName = "shaders.assetbundle";

    /// <summary>
    /// Runs once before the first use of any member; every other path is built from AssetsPath, so
    /// it is computed first.
    /// </summary>
    static PathUtility()
    {
        // Application.dataPath points at the Assets folder, e.g. "X:/Game/Assets", without a
        // trailing slash, so derived folders are appended with a leading "/".
        AssetsPath = FormatPath(Application.dataPath);
        InternalPath = AssetsPath + "/internal";
        ResourcesPath = AssetsPath + "/resource";
        SerializablePath = FormatPath(Application.persistentDataPath);
        // Replace lowercases every occurrence of the exact text "StreamingAssets", including any
        // in parent folder names.
        AssetBundlePath = FormatPath(Application.streamingAssetsPath).Replace("StreamingAssets", "streamingassets"); ;
        StoragePath = SerializablePath + "/localstorage";

        // Drops the last segment: "X:/Game/Assets" gives ProjectPath "X:/Game"; a path with no
        // slash is kept whole.
        var lastIndex = AssetsPath.LastIndexOf('/');
        ProjectPath = lastIndex != -1 ? AssetsPath.Remove(lastIndex) : AssetsPath;
        // Strips ProjectPath and its following slash from ResourcesPath, so
        // "X:/Game/Assets/resource" becomes "Assets/resource".
        ResourcesPathToProjectPath = ResourcesPath.Remove(0, ProjectPath.Length + 1);
    }

    /// <summary>
    /// Bundle folder with a trailing slash, for callers that append file names directly.
    /// </summary>
    public static string NativePath => AssetBundlePath + "/";

    /// <summary>
    /// 把绝大部分的路径都转成相对Unity工程根目录的相对路径
    /// </summary>
    public static string FullPathToProjectPath(string path)
    {
        // Separators are normalized before comparing, since ProjectPath itself holds only forward
        // slashes.
        path = path.Replace('\\', '/');
        var index = path.IndexOf(ProjectPath, System.StringComparison.Ordinal);
        var length = ProjectPath.Length;
        // Only the character at position ProjectPath.Length is checked before the first
        // ProjectPath.Length + 1 characters are removed, so the match is treated as the path's
        // start: "X:/Game/Assets/a.png" gives "Assets/a.png"; other paths come back only
        // normalized.
        if (index != -1 && path.Length > length && path[length] == '/')
        {
            return path.Remove(0, ProjectPath.Length + 1);
        }
        return path;
    }

    /// <summary>
    /// 把绝大部分的路径都转成相对Unity工程根目录的相对路径
    /// </summary>
    public static string FullPathToResourcePath(string path)
    {
        path = FormatPath(path);
        var index = path.IndexOf(ResourcesPath, System.StringComparison.Ordinal);
        var length = ResourcesPath.Length;
        // Same rule against ResourcesPath: "X:/Game/Assets/resource/ui/a.png" gives "ui/a.png".
        if (index != -1 && path.Length > length && path[length] == '/')
        {
            return path.Remove(0, ResourcesPath.Length + 1);
        }
        return path;
    }

    /// <summary>
    /// 转成绝大部分api都支持的绝对路径。"\"转成"/"
    /// </summary>
    public static string ProjectPathToFullPath(string path)
    {
        // Expects a project-relative path: "Assets/a.png" becomes "X:/Game/Assets/a.png".
        return ProjectPath + '/' + FormatPath(path);
    }

    /// <summary>
    /// 资源路径转成绝大部分api都支持的绝对路径。"\"转成"/"
    /// </summary>
    public static string ResourcesPathToFullPath(string path)
    {
        // Expects a path relative to the resource folder: "ui/a.png" becomes
        // "X:/Game/Assets/resource/ui/a.png".
        return ResourcesPath + '/' + FormatPath(path);
    }

    /// <summary>
    /// 把工程路径转成资源目录的相对路径，Assets/resource下的路径会被转换成相对路径
    /// </summary>
    public static string ProjectPathToResourcesPath(string path)
    {
        path = FormatPath(path);
        // Same text as ResourcesPathToProjectPath for the layout built in the constructor.
        var relativelyPath = "Assets/resource";
        var length = relativelyPath.Length;
        bool isResourcesPath = path.StartsWith(relativelyPath);
        if (!isResourcesPath)
        {//如果不是以Asssets/resources开头则返回原值
            return path;
        }
        // Removes the prefix plus one separator: "Assets/resource/ui/a.png" gives "ui/a.png". A
        // path exactly equal to "Assets/resource" makes Remove run past the end and throw.
        return path.Remove(0, length + 1);
    }

    /// <summary>
    /// 转换为资源目录到工程目录的路径
    /// </summary>
    public static string GetResourcesPathToProjectPath(string path)
    {
        path = FormatPath(path);
        // Paths already carrying the prefix, and paths starting with "/", pass through; otherwise
        // "ui/a.png" becomes "Assets/resource/ui/a.png". An empty string throws here because
        // path[0] is read.
        bool isResourcesPath = path.StartsWith(ResourcesPathToProjectPath) || path[0] == '/';
        return isResourcesPath ? path : ResourcesPathToProjectPath + '/' + FormatPath(path);
    }

    /// <summary>
    /// 统一分隔符
    /// </summary>
    public static string FormatPath(string path)
    {
        return path.Replace('\\', '/');
    }

    /// <summary>
    /// 获取唯一的路径，用于一些查找和特殊情况
    /// </summary>
    public static string GetUniquePath(string path)
    {
        // Flattens a path into one token: "ui/my icon.png" becomes "ui_myicon.png". Paths
        // differing only by spaces, or by "_" versus "/", map to the same token.
        return FormatPath(path).Replace('/', '_').Replace(" ", "");
    }

    /// <summary>
    /// 根据工程路径获取唯一的路径，用于一些查找和特殊情况
    /// </summary>
    public static string GetUniquePathByProjectPath(string path)
    {
        // The Assets/resource prefix is stripped first, so "Assets/resource/ui/a.png" and
        // "ui/a.png" give the same token.
        return GetUniquePath(ProjectPathToResourcesPath(path));
    }

    private static string CheckCustomPath(string path)
    {
        // A null path skips the loop and yields null, as does a path matching no entry.
        for (var i = 0; path != null && i < CustomPath.Length; i++)
        {
            if (!path.Contains(CustomPath[i]))
            {
                continue;
            }

            // The bundle name comes from the matched fragment, not from the path: "audios/bgm"
            // gives "audios_bgm.assetbundle", "ui/fonts/" gives "ui_fonts_.assetbundle".
            path = CustomPath[i].Replace("/", "_").Replace(".", "_") + ".assetbundle";
            return path;
        }

        return null;
    }

    /// <summary>
    /// 获取ab包名，主要是把所有资源归为固定数量的AB包，防止AB包泛滥
    /// </summary>
    public static string GetAbName(string path)
    {
        // Shader and shader-variant assets all share one bundle, decided before any path handling.
        var resType = ResourcesUtility.GetResourceTypeByPath(path);

        if (resType == ResourceType.shader || resType == ResourceType.shadervariants)
        {
            return ShaderBundleName;
        }

        // The resource prefix is stripped, the file name removed and the folder path turned into
        // the name: "Assets/resource/ui/icons/a.png" becomes "ui/icons/", then "ui_icons_", then
        // "ui_icons_.assetbundle".
        path = ProjectPathToResourcesPath(path);
        var paths = path.Split('/');
        // Replace removes every occurrence of the file name text, so a folder whose name contains
        // the file name is cut as well.
        path = path.Replace(paths[paths.Length - 1], "");

        path = path.Replace("/", "_");

        path = path + ".assetbundle";


        if (CheckAbNameLength(path))
        {
            // Lowercasing puts folders that differ only in case into the same bundle.
            return path.ToLower();
        }

        throw new System.Exception("he assetbundle name is too long bigger than 100");
    }

    /// <summary>
    /// 检查ab包名长度限制
    /// </summary>
    private static bool CheckAbNameLength(string path)
    {
        // Names of 100 or more characters are reported in the log; the method returns true in both
        // branches.
        if (path.Length >= 100)
        {
            Debug.LogError("the assetbundle name is too long bigger than 100 the path is " + path);
            return true;
        }

        return true;
    }

    /// <summary>
    /// 获得资源名称
    /// </summary>
    public static string GetAssetName(string path)
    {
        path = GetResourcesPathToProjectPath(path);
        string[] paths = path.Split('/');
        // Keeps the text before the first dot of the last segment: "ui/a.b.png" gives "a".
        var key = paths[paths.Length - 1].Split('.')[0];
        return key;
    }

    public static string GetAssetNamePath(string assetName)
    {
        // The manifest name is returned untouched; every other name is prefixed with the resource
        // folder.
        if (assetName == "AssetBundleManifest")
        {
            return assetName;
        }

        return "Assets/resource/" + assetName;
    }

    public static string GetAssetPath(string resource, AssetBundle assetBundle)
    {
        // A bare name without a slash is not matched: the bundle's first asset name is returned,
        // and only an empty bundle falls through to the searches below.
        if (!resource.Contains("/"))
        {
            string[] arr = assetBundle.GetAllAssetNames();
            for (int i = 0; i < arr.Length; i++)
            {
                return arr[i];
            }
        }

        // Resource-relative names get the Assets/resource prefix so they compare with the
        // project-style names the bundle reports.
        if (!resource.StartsWith("Assets/resource"))
        {
            resource = "Assets/resource/" + resource;
        }

        foreach (var holdAssetPath in assetBundle.GetAllAssetNames())
        {
            // Comparison ignores case; the bundle's own spelling is returned so it can be passed
            // straight back to the bundle.
            if (resource.Equals(holdAssetPath, System.StringComparison.OrdinalIgnoreCase))
            {
                return holdAssetPath;
            }
        }

        // Scene bundles report their contents as scene paths, so these are searched after plain
        // assets.
        foreach (var holdAssetPath in assetBundle.GetAllScenePaths())
        {
            if (resource.Equals(holdAssetPath, System.StringComparison.OrdinalIgnoreCase))
            {
                return holdAssetPath;
            }
        }

        return string.Empty;
    }

    public static string GetAbPath(string resource)
    {
        // Path.Combine inserts a separator where needed; a rooted resource path replaces
        // AssetBundlePath entirely.
        return Path.Combine(AssetBundlePath, resource);
    }

    public static string GetDivPlatformNativeUrlPath(string _path)
    {
        // Returns the path unchanged.
        return _path;
    }
}
