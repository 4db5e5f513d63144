/// <summary>
/// sdk方法
/// </summary>
public class SDKMethdMgr
{

    /// <summary>
    /// Ad type strings used in logs, matched to ad backend type names.
    /// </summary>
    public const string SplashAdLog = "splash";
    /// <summary>
    /// The spelling "inster" is kept as it stands because it is a string value.
    /// </summary>
    public const string InsertAdLog = "inster";
    public const string BannerAdLog = "banner";
    public const string FullScreenVideoLog = "full_screen_video_vertical";
    //个广告类型与广告后台类型，联运平台名称和广告联盟名称的映射关系 start
    //1、视频广告（横屏）
    public const string RewardAdHLog = "reward_video_horizontal";   
    //2、视频广告（竖屏）
    public const string RewardAdVLog = "reward_video_vertical";   
    //10、插屏广告
    public const string ExpressAdLog = "express";
    //3、开屏广告 splash
    //5、banner
    //7、全屏视频广告（竖屏）
    //个广告类型与广告后台类型，联运平台名称和广告联盟名称的映射关系 end
}
