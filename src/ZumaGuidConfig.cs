/*
 * Plain data record with an Id, Des, Type, NumsIndex string and MainIndex.
 */
using GameUtility;

public class ZumaGuidConfig : Conditionable
{
    public int Id;
    public string Des;
    
    public int Type;
    public string NumsIndex;

    public int MainIndex;

}
