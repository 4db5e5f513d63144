using System.IO;

public static class ResourcesUtility
{
    /// <summary>
    /// The kind of asset, by the file's extension.
    /// </summary>
    public static ResourceType GetResourceTypeByPath(string path)
    {
        switch (Path.GetExtension(path).ToLower())
        {
            case ".shader":
                return ResourceType.shader;
            case ".shadervariants":
                return ResourceType.shadervariants;
            default:
                return ResourceType.none;
        }
    }
}
