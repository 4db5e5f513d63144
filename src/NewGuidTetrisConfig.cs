using GameUtility;

/// <summary>
/// Guide data row; Nums is kept as a raw string.
/// </summary>
public class NewGuidTetrisConfig : Conditionable
{
    public int Id;
    public string Des;

    public string Nums;

    public int CreatNum;
    public int NextId;
}
