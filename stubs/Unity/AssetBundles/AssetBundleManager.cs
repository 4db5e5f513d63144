// Stand-in for the AssetBundle Manager (AssetBundles, Unity's AssetBundle Manager package). It runs as in the
// editor's simulation mode: no bundle is ever loaded (assets come through the editor's AssetDatabase instead),
// so Initialize loads nothing and returns no operation. Not the real library.
namespace AssetBundles
{
    public class AssetBundleLoadManifestOperation { }

    public static class AssetBundleManager
    {
        public static bool SimulateAssetBundleInEditor => true;
        public static AssetBundleLoadManifestOperation Initialize() => null;
    }
}
