/*
 * Plain data record with Id, TagetSroceIndex and Diamond integers, the same fields as
 * LeveTielineConfig.
 */
using GameUtility;

public class LevelConfig : Conditionable
{
    public int Id;
    public int TagetSroceIndex;
    public int Diamond;
}
