// Stand-in for the AssetBundle Manager (AssetBundles, Unity's AssetBundle Manager package). It runs as in the
// editor's simulation mode: no bundle is ever loaded (assets come through the editor's AssetDatabase instead),
// so Initialize loads nothing. Not the real library.
namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public static void Initialize() { }
    }
}
