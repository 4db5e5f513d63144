public class GGS
{
    public string adID ;  //广告id
    public GGname  ggName; //广告类型
    /// <summary>
    /// h and v give the banner's position on screen.
    /// </summary>
    public int h; //横幅广告 横向位置
    public int v; //横幅广告 纵向位置
    public bool isLoading;//是否正在加载
    public bool LoadSuccess;//是否加载成功
    /// <summary>
    /// Stored as a float.
    /// </summary>
    public float timeout;
    public bool isOpen;
}
