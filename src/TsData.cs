/// <summary>
/// 投诉类型数据
/// </summary>
public class TsData
{
    public int id;
    public string name;
}
