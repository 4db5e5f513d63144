/*
 * Holds the player's level, experience, score, stage, coins, RMB and diamonds in obscured fields
 * and stores each of them through ObscuredPrefs. Init must run first: it loads every value with a
 * default, clamps negative values, then reads the ExpConfig table to find the current level's row
 * and the last level. Each add or cost method changes one field and writes only that key back
 * right away.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserDateMgr
{
    //对应的key值
    private const string LevelKey = "LevelKey";
    private const string ExpKey = "ExpKey";
    private const string Scorekey = "Scorekey";
    public ObscuredInt Level { get { return _level; } }

    //当前关卡的Key值
    private const string GateLvelkey = "GateLvelkey";

    //当前游戏币的Key值
    private const string CoinKey = "CoinKey";

    //当前充值RMB
    private const string RMBKey = "RMBKey";

    //当前钻石的Key值
    private string DiamondCountKey = "DiamondCountKey";
    public ObscuredInt Diamond { get { return _diamondCount; } }

    //使用加壳ObscuredInt类型的变量，来防止内存修改
    private ObscuredInt _level;

    public ObscuredInt Coin { get { return _coinCount; } }
    public ObscuredFloat RMB { get { return _RMBCount; } }

    private ObscuredInt _exp;
    private ObscuredInt _maxLevel;
    private ObscuredInt _score;
    private ObscuredInt _gateLevel;

    private ObscuredInt _coinCount;
    private ObscuredFloat _RMBCount;
    
    private ObscuredInt _diamondCount;
    private TableT<ExpConfig> _expConfig;
    private ExpConfig _curExpConfig;
    public ObscuredInt Exp { get { return _exp; } }
    public ObscuredInt Score { get { return _score; } }

    public ObscuredInt GateLevel { get { return _gateLevel; } }
    /// <summary>
    /// Progress toward the next level: 1 at or above the last level; otherwise, for example, 30 exp
    /// with UpLevelExp 120 gives 0.25.
    /// </summary>
    public float ExpRatio 
    { 
        get 
        {
            if (_level>=_maxLevel)
            {
                return 1f;
            }
            return (float)_exp / (float)_curExpConfig.UpLevelExp; 
        } 
    }

    public void Init()
    {
        //玩家等级
        _level = ObscuredPrefs.GetInt(LevelKey, 1);
        // A stored negative level becomes 0, while a missing key yields the default 1.
        _level = _level.GetDecrypted() < 0 ? 0 : _level.GetDecrypted();
        //玩家经验
        _exp = ObscuredPrefs.GetInt(ExpKey, 0);
        _exp = _exp.GetDecrypted() < 0 ? 0 :_exp.GetDecrypted();
        //玩家积分
        _score = ObscuredPrefs.GetInt(Scorekey, 0);
        _score = _score.GetDecrypted() < 0 ? 0 :_score.GetDecrypted();
        //玩家关卡数 
        _gateLevel = ObscuredPrefs.GetInt(GateLvelkey, 1); 
        // Unlike the counters that drop to 0, a negative stage falls back to 1 and a negative RMB
        // value to 10, the same as their defaults.
        _gateLevel = _gateLevel.GetDecrypted() < 0 ? 1 :_gateLevel.GetDecrypted();

        _RMBCount = ObscuredPrefs.GetFloat(RMBKey, 10f);
        _RMBCount = _RMBCount.GetDecrypted() < 0 ? 10 :_RMBCount.GetDecrypted();

        //玩家金币数
        _coinCount = ObscuredPrefs.GetInt(CoinKey, 0);
        _coinCount = _coinCount.GetDecrypted() < 0 ? 0 : _coinCount.GetDecrypted();

        //玩家钻石数
        _diamondCount = ObscuredPrefs.GetInt(DiamondCountKey, 0);
        _diamondCount = _diamondCount.GetDecrypted() < 0 ? 0 : _diamondCount.GetDecrypted();
        // Must come after the level is loaded, because the row lookup compares against _level.
        InitExpConfig();
    }

    //经验表（等级）
    private void InitExpConfig()
    {
        UnityEngine.Debug.LogError(11111);
        _expConfig = TableDatabase.Load<ExpConfig>(typeof(ExpConfig).Name);
        UnityEngine.Debug.LogError(2222222);
        IEnumerator<ExpConfig> expEnum = _expConfig.GetEnumerator();
        UnityEngine.Debug.LogError(33333333);
        // Scans every row. The row whose Level equals the current level becomes current, and
        // _maxLevel ends as the Level of the last non-null row in table order.
        while (expEnum.MoveNext())
        {
            if (expEnum.Current != null)
            {
                if (expEnum.Current.Level == _level)
                {
                    _curExpConfig = expEnum.Current;
                }

                _maxLevel = expEnum.Current.Level;
            }
        }
        UnityEngine.Debug.LogError(55555555555);
        if (_curExpConfig == null)
        {
            Debug.LogError("Dont found Level: " + _level + " in expConfig.tab");
        }
    }

    /// <summary>
    /// Looks the row up in the table by level on each call instead of using the cached row; null
    /// when the level has no section.
    /// </summary>
    public ExpConfig GetCurExpConfig()
    {
        int level = _level.GetDecrypted();
        ExpConfig config = _expConfig.GetSection(level);
        if (config != null)
        {
            return config;
        }

        return null;
    }

    public void OnAddScore(int score)
    {
        _score += score;
        ObscuredPrefs.SetInt(Scorekey, _score)
;
    }

    public void OnAddExp(int exp)
    {
        // One call levels up at most once, because OnAddLevel subtracts a single threshold. With
        // UpLevelExp 120, 100 exp plus 50 becomes the next level with 30 exp, while 100 plus 300
        // leaves 280 carried into the next level.
        _exp += exp;
        if (_exp >= _curExpConfig.UpLevelExp)
        {
            OnAddLevel();
        }
        //T2008023 解决满级进度条超前问题
        if (_maxLevel == _curExpConfig.Level)
        {
            if (_exp > _curExpConfig.UpLevelExp)
            {
                _exp = _curExpConfig.UpLevelExp;
            }
        }
        // Only experience is saved here; OnAddLevel saves the level.
        ObscuredPrefs.SetInt(ExpKey, _exp);
    }

    private void OnAddLevel()
    {
        if (_curExpConfig == null)
        {
            Debug.LogError("Dont found Level: " + _level + " in expConfig.tab");
            return;
        }
        // Nothing changes at the last level or below the threshold.
        if (_level == _maxLevel || _exp < _curExpConfig.UpLevelExp)
        {
            return;
        }
        _exp -= _curExpConfig.UpLevelExp;
        _level += 1;
        // The cached row is replaced only while the new level is below the table's count;
        // otherwise the previous row stays current.
        if (_level < _expConfig.count)
        {
            _curExpConfig = _expConfig.GetSection(_level.GetDecrypted());
        };
        ObscuredPrefs.SetInt(LevelKey, _level);
    }

    public void OnAddGatelevel(int level)
    {
        // Any sign is accepted, so a negative value lowers the stage.
        _gateLevel += level;
        ObscuredPrefs.SetInt(GateLvelkey, _gateLevel);
    }

    /// <summary>
    /// 增加货币货币
    /// </summary>
    /// count=增加的钻石 （count不可为负）
    /// rewardTpye=RewardTpye类型type {(int)RewardTpye.Diamond：钻石}
    public void OnAddCurency(int count, RewardTpye rewardTpye)
    {
        // Negative amounts are rejected, while zero passes and rewrites the key unchanged. Only
        // Diamond is handled; other reward types change nothing.
        if (count < 0)
        {
            Debug.Log($"货币不足 且小于0");
            return;
        }
        if (rewardTpye == RewardTpye.Diamond)
        {
            _diamondCount += count;
            ObscuredPrefs.SetInt(DiamondCountKey, _diamondCount);
        }
    }

    public bool IsEnoughDiomand(int count, RewardTpye rewardTpye)
    {
        if (count < 0)
        {
            Debug.LogError($"货币不足 且小于0");
            return false;
        }
        if (rewardTpye == RewardTpye.Diamond)
        {
            // Enough means the count is at most the balance, so 0 always counts as enough.
            if (count > _diamondCount)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    //花费货币
    public bool OnTryCostCurrency(int count, RewardTpye rewardTpye)
    {
        if (count < 0)
        {
            Debug.LogError($"货币不足 且小于0");
            return false;
        }
        if (rewardTpye == RewardTpye.Diamond)
        {
            // Example: with 50 diamonds, a cost of 30 leaves 20 and returns true, while a cost of
            // 60 shows a tip and returns false without changing the balance.
            if (count > _diamondCount)
            {
                SingBase<TipsMgr>.Instance.ShowTip("钻石不足", 2f, 90f);
                return false;
            }

            _diamondCount -= count;
            ObscuredPrefs.SetInt(DiamondCountKey, _diamondCount);
            return true;
        }
        // Reward types other than Diamond cannot be spent and return false.
        return false;
    }
}
