/*
 * Plain data record deriving from Conditionable with an integer Id and two integer counts.
 */
using GameUtility;

public class CommonConfig : Conditionable
{
    public int Id;
    public int ExchangeCount;
    public int HammerCount;


}
