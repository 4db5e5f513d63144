/// <summary>
/// The game's enums. Values that are saved (GameType) or hard-coded as ids (ItemType) are fixed;
/// names that are file or server names (SoundName, BgmName, EImagePath) are used as text.
/// </summary>
public enum GameType
{
    Main,
    Universal,
    Game2048,
    tieline,
    card,
    zuma,
    hexagon,
    tetris,
    Null
}

/// <summary>
/// Item ids, as saved in each game's item list. Where the code uses two names for one item, both
/// stand for the same id.
/// </summary>
public enum ItemType
{
    None = 0,
    HammerItem = 1,
    ExchangeItem = 2,
    ScissorItem = 3,
    UniversalCard = 4,
    RecycleCard = 5,
    WithdrawItem = 6,
    Withdraw = WithdrawItem,
    BoombItem = 7,
    Boom = BoombItem,
    UniversalBallItem = 8,
    UniversalBall = UniversalBallItem,
    UniversalTetrisItem = 9,
    UniversalItem = UniversalTetrisItem,
    hexagonBoomb = 10,
    ReshItem = 11
}

public enum RewardTpye
{
    Diamond,
    Diomand = Diamond
}

/// <summary>
/// Sound effects; the lower-cased name is the audio file name in the music tables.
/// </summary>
public enum SoundName
{
    open,
    close,
    loading,
    lose,
    prize,
    hammer,
    exchange,
    combo1,
    combo2,
    combo3,
    combo4,
    combo5,
    combo6,
    combo7,
    unlock,
    card,
    cut,
    winning,
    delete,
    universal,
    move,
    irremovability,
    compound_grid
}

public enum BgmName
{
    background_home,
    background_paper,
    background_grid,
    background_block,
    background_zuma,
    background_hexagon,
    background_line
}

public enum PoolType
{
    NONE,
    Tips,
    sorce,
    line,
    brust,
    ball,
    cutCard,
    num,
    hexagonBoombAni
}

public enum UILayer
{
    Main,
    View2,
    Dialog,
    Tips,
    Effect,
    Loading
}

public enum UILoadType
{
    Single,
    Multi
}

/// <summary>
/// Ad slots.
/// </summary>
public enum GGname
{
    开屏广告,
    banner,
    激励视频,
    全屏广告,
    插屏广告1,
    原生信息流广告
}

/// <summary>
/// The server's endpoints (NetMgr.jkDic).
/// </summary>
public enum JieKouEnum
{
    隐私协议相关,
    获取广告数据接口,
    手机串号_微信登录接口,
    手机ID登录接口,
    设备风险识别,
    版本更新接口,
    埋点数据接口,
    投诉接口,
    广告封禁上报接口,
    获取存钱罐数据接口,
    领取存钱罐的红包券接口,
    首页数据,
    提现页面数据接口,
    提现提交接口,
    提现记录数据,
    领取红包奖励,
    获取签到数据,
    执行签到,
    获取任务,
    领取每日任务奖励,
    领取点击领钱奖励,
    抽奖转盘数据接口,
    转盘抽奖接口
}

/// <summary>
/// The sprite atlases under ui/prefabs/external/, by file name.
/// </summary>
public enum EImagePath
{
    num,
    icon
}

/// <summary>
/// Red dots on the home screen.
/// </summary>
public enum HongDianEnum
{
    任务,
    存钱罐,
    签到,
    转盘,
    签到在线红包
}

/// <summary>
/// Step kind of a hexagon guide row; the table gives it as a number.
/// </summary>
public enum GuideType
{
}

/// <summary>
/// Messages sent through CMsgDispatcher.
/// </summary>
public enum ECustomMessageType
{
    显示广告,
    切换页面,
    主页数据刷新,
    点开红包,
    返回值错误,
    按下某个选钱按钮,
    任务完成度加1,
    红点增加,
    红点取消,
    has2048,
    关闭原生信息流,
    关闭Banner,
    提示飞行字,
    下载百分比
}

/// <summary>
/// Tracking events sent to the server as their int value.
/// </summary>
public enum JDianEnum
{
    获取炸弹道具,
    获取万能道具
}

public enum Ad_action_type
{
    click,
    show
}

/// <summary>
/// Suffix for each group of three decimal digits (1 = thousands).
/// </summary>
public enum NumUnitType
{
    K = 1,
    M,
    B,
    T
}

/// <summary>
/// Suffix for each power of 1024 (1 = 1024).
/// </summary>
public enum unit
{
    K = 1,
    M,
    G,
    T
}

public enum TypeObj
{
    Item
}

public enum ResourceType
{
    none,
    shader,
    shadervariants
}

namespace Zuma
{
    public enum SoundName
    {
        shoot,
        back,
        bomb,
        combo8,
        combo9,
        combo10,
        combo11,
        universal,
        hongbao,
        _2048,
        cunqian
    }
}

namespace Tetris
{
    public enum SoundName
    {
        ponput,
        shift,
        bomb,
        combo8,
        combo9,
        combo10,
        combo11,
        universal
    }
}

namespace hexagon
{
    public enum SoundName
    {
        ponput,
        shift,
        fuse,
        refresh,
        combo8
    }
}

namespace Tieline
{
    public enum SoundName
    {
        click,
        compound_line,
        combo8,
        combo9,
        combo10,
        combo11
    }
}
