// Stand-in for Unity (UnityEngine): AssetBundle. As in the editor's asset-bundle simulation mode no bundle is ever
// loaded (there is no way to get one here), so the type is only there for the code that names it. Not the real engine.
using System;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        AssetBundle() { }
        public string[] GetAllAssetNames() => Array.Empty<string>();
        public string[] GetAllScenePaths() => Array.Empty<string>();
    }
}
