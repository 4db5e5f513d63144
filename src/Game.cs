using System;

/// <summary>
/// Plain record; every field keeps its default until other code assigns it.
/// </summary>
public class Game
{
    public GameType Type;
    
    /// <summary>
    /// 当前npc关卡是否锁住了
    /// </summary>
    public bool Islock;

    /// <summary>
    /// 当前npc的关卡配置
    /// </summary>
    public LeveCustomConfig LeveCustomConfig;
}
