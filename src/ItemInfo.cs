using System;

/// <summary>
/// Base of every game's Item; the items are saved as JSON with LitJson, so it keeps a public
/// parameterless constructor.
/// </summary>
[Serializable]
public class ItemInfo
{
}
