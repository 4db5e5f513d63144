/// <summary>
/// Per-key red-dot counter; the dot shows once nowCount reaches maxCount, and AddHongDian clamps
/// nowCount at maxCount.
/// </summary>
public class HongdianDate
{
    //当前数
    public int nowCount;
    //满足红点的数量
    public int maxCount = 1;

}
