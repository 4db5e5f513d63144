using GameUtility;

/// <summary>
/// Guide data row; IsFinger and IsCanDrop are int flags, not bools.
/// </summary>
public class TielineGuidConfig : Conditionable
{
    public int Id;
    public int TagetNum;
    public int StepCount;
    public string Des1;
    public string Des2;
    public int IsFinger;
    public int NextStepId;
    public string NumArry;
    public int IsCanDrop;
}
