using GameUtility;

/// <summary>
/// Guide data row; the Is fields are stored as ints, not bools.
/// </summary>
public class NewGuidCardConfig : Conditionable
{
    public int Id;
    public string Des;

    public string MainNums;
    public string DownNums;

    public int ItemId;

   public int GuidId;

    public int Type;
    public string FingerPos;

    public int IsCompound;
    public int IsPutUp;

    public int Isoperation;
}
