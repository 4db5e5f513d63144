using GameUtility;

/// <summary>
/// Guide data row whose Nums and Dir are raw strings.
/// </summary>
public class Num2048GuidConfig : Conditionable
{
    public int Id;
    public string Nums;
    public string Des;
    public string Dir;
}
