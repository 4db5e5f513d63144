/*
 * Describes one UI view: its type, prefab path, layer, load mode and display flags.
 */
using System;

public class UIInfo
{
    // view 类型
    public Type Type;
    // prefab 路径
    public string ViewPath;
    public UILayer Layer;
    public UILoadType LoadType;
    public bool Exclusion;
    public bool ShowZoom;
    public bool NeedNoTouch;
    public GameType GameType;
}
