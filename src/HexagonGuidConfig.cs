/*
 * Plain data record deriving from Conditionable with Step, NextStep, IsFinStep and BreakBackStep
 * integers, a GuideType, and several strings for creation, grid and finger positions.
 */
using GameUtility;

public class HexagonGuidConfig : Conditionable
{
    public int Id;
    public int Step;
    public string Des;

    public int NextStep;

    public int IsFinStep;

    public GuideType GuideType;
    public int BreakBackStep;
    public int CreatType;
    public string CeatNums;
    public string GridNums;
    public string FingerPos;

    /// <summary>
    /// 是否可以 合并下一步 给消消乐用的
    /// </summary>
    public int isCompandNext;


}
