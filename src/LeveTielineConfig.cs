/*
 * Plain data record with Id, TagetSroceIndex and Diamond integers, the same fields as LevelConfig.
 */
using GameUtility;

public class LeveTielineConfig : Conditionable
{
    public int Id;
    public int TagetSroceIndex;
    public int Diamond;
}
