/*
 * Keeps the Zuma mode's saved progress: current and best score as BigInteger, a target index, a
 * level and a guide flag, all stored through ObscuredPrefs. Init loads and clamps these values and
 * builds the item manager, the guide manager and the level config table. AddSorce and SetZumaSorce
 * change the score and refresh UIZumaMainView. UpdateTagetNum advances the target, and through
 * UnLockNewgame raises the level and may unlock the next game type. Update saves every 11th frame,
 * and Init must run first because later calls use what it creates.
 */
using LitJson;
using UnityEngine;
using System;
using Zuma;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Numerics;
using UnityEngine.UI;

public class ZumaController
{
    /// <summary>
    /// These keys locate the saved values, so renaming any of them makes earlier saves unreadable
    /// to this code.
    /// </summary>
    private const string ZumaHistorySorceKey = "ZumaHistorySorceKey";
    private const string ZumaSorcekey = "ZumaSorcekey";
    private const string ZumaTagetNumkey = "ZumaTagetNumkey";
    private const string LeveZumaKey = "LeveZumaKey";
    private BigInteger _zumaHistorySorce;
    public BigInteger ZumaHistorySorce => _zumaHistorySorce;
    private BigInteger _zumaSorce;
    private ObscuredInt _zumaTagetNum;
    private ObscuredInt _level;
    public ZumaGuideMgr ZumaGuideMgr;
    public ItemZumaMgr ItemZumaMgr;

    private TableT<LevelConfig> levelDiomandConfig;


    /// <summary>
    /// CompletedNewGuid sets this to true and stores it, and StartGame opens the main view only
    /// while it is true.
    /// </summary>
    private ObscuredBool _isZumaNewGuid;
    public ObscuredBool IsZumaNewGuid => _isZumaNewGuid;

    private ObscuredInt _countCompund2048;
    public ObscuredInt CountCompund2048 => _countCompund2048;

    public ObscuredInt Level => _level;

    public BigInteger ZumaSorce => _zumaSorce;

    /// <summary>
    /// Unlike AddSorce, this writes the score directly and never raises the best score.
    /// </summary>
    public void SetZumaSorce(BigInteger Sorce)
    {
        _zumaSorce = Sorce;
        UIZumaMainView.Instance.UpdateSorce();
        PlayerPrefsSetZumaSorce();
    }

    public ObscuredInt ZumaTagetNum => _zumaTagetNum;

    private void PlayerPrefsSetZumaHistorySorce()
    {
        Utility.PlayerPrefsSetBigInt(ZumaHistorySorceKey, _zumaHistorySorce);
    }

    private BigInteger PlayerPrefsGetZumaHistorySorce()
    {
        return Utility.PlayerPrefsGetBigInt(ZumaHistorySorceKey);
    }

    private void PlayerPrefsSetZumaSorce()
    {
        Utility.PlayerPrefsSetBigInt(ZumaSorcekey, _zumaSorce);
    }

    private BigInteger PlayerPrefsGetZumaSorce()
    {
        return Utility.PlayerPrefsGetBigInt(ZumaSorcekey);
    }


    public void Init()
    {
        // With no saved key the score keeps its default of zero, and a negative loaded value is
        // clamped to zero.
        if (ObscuredPrefs.HasKey(ZumaSorcekey))
        {
            _zumaSorce = PlayerPrefsGetZumaSorce();
        }

        _zumaSorce = _zumaSorce < 0 ? 0 : _zumaSorce;

        if (ObscuredPrefs.HasKey(ZumaHistorySorceKey))
        {
            _zumaHistorySorce = PlayerPrefsGetZumaHistorySorce();
        }

        _zumaHistorySorce = _zumaHistorySorce < 0 ? 0 : _zumaHistorySorce;

        // A missing target defaults to 5, but a negative stored target becomes 4; for example, a
        // stored -3 loads as 4.
        _zumaTagetNum = ObscuredPrefs.GetInt(ZumaTagetNumkey, 5);

        _zumaTagetNum = _zumaTagetNum.GetDecrypted() < 0 ? 4 : _zumaTagetNum.GetDecrypted();

        // A missing or negative level becomes 1, while a stored 0 is kept as it is.
        _level = ObscuredPrefs.GetInt(LeveZumaKey, 1);

        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();

        // CompletedNewGuid writes this same key, so the flag survives to the next launch.
        _isZumaNewGuid = ObscuredPrefs.GetBool("zuma新手引导", false);

        // The managers are created here, so Save, Update and TryUseItem depend on Init having run.
        ItemZumaMgr = new ItemZumaMgr();
        ItemZumaMgr.Init();

        ZumaGuideMgr =new ZumaGuideMgr();
        ZumaGuideMgr.Init();

        levelDiomandConfig = TableDatabase.Load<LevelConfig>("LeveZumaConfig");
    }

    public void AddSorce(int count)
    {
        if (count < 0)
        {
            Debug.LogError(string.Format("Cant count < 0, use AddSorce"));
            return;
        }

        // The score grows by the value Utility.GetObjectBallNum returns for count, not by count
        // itself.
        BigInteger addNum = Utility.GetObjectBallNum(count);
        _zumaSorce += addNum;

        PlayerPrefsSetZumaSorce();
        UIZumaMainView.Instance.UpdateSorce();
        // The best score only ever rises: whenever the current score passes it, it is copied,
        // saved and shown again.
        if (_zumaSorce > _zumaHistorySorce)
        {
            _zumaHistorySorce = _zumaSorce;
            PlayerPrefsSetZumaHistorySorce();
            UIZumaMainView.Instance.UpdateHistorySorce();
        }
    }

    /// <summary>
    /// Indexes 1 to 7 play through AudiosMgr and 8 to 10 through AudiosZumaMgr; any other index,
    /// including 0, negatives and values above 10, plays combo11.
    /// </summary>
    public void PayComboSound(int index)
    {
        if (index == 1)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo1);
        }
        else if (index == 2)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo2);
        }
        else if (index == 3)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo3);
        }
        else if (index == 4)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo4);
        }
        else if (index == 5)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo5);
        }
        else if (index == 6)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo6);
        }
        else if (index == 7)
        {
            AudiosMgr.Instance().PlaySound(SoundName.combo7);
        }
        else if (index == 8)
        {
            AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.combo8);
        }
        else if (index == 9)
        {
            AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.combo9);
        }
        else if (index == 10)
        {
            AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.combo10);
        }
        else
        {
            AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.combo11);
        }
    }

    private void Addlevel(int level)
    {
        // The level is saved as soon as it changes, independent of the periodic Save.
        _level = _level + level;
        ObscuredPrefs.SetInt(LeveZumaKey, _level);
    }

    // 更新目标数 刷新UI
    public void UpdateTagetNum(int index)
    {
        // Only an index at or above the current target advances it, and by exactly one per call;
        // for example, with target 5, an index of 7 gives a target of 6.
        if (index >= _zumaTagetNum)
        {
            _zumaTagetNum++;
            ObscuredPrefs.SetInt(ZumaTagetNumkey, _zumaTagetNum);
            UIZumaMainView.Instance.UpdateTaget();
            // As in the other games, a diamond reward opens the result view, whose callback raises
            // the level and tries the unlock; without one, UnLockNewgame runs at once.
            if (GetDiomand(index) > 0)
            {
                UIResultView.Show(UIZumaMainView.Instance, UnLockNewgame, index);
            }
            else
            {
                UnLockNewgame(index);
            }
        }
    }

    /// <summary>
    /// Checks every config row and keeps the Diamond of the last row, in table order, whose
    /// TagetSroceIndex is at or below index, or 0 if none match. For example, with rows (3,10) and
    /// (6,20), index 7 gives 20 and index 2 gives 0.
    /// </summary>
    private int GetDiomand(int index)
    {
        int diomandNum = 0;
        using (var enumerator = levelDiomandConfig.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                LevelConfig item = enumerator.Current;
                if (index >= item.TagetSroceIndex)
                {
                    diomandNum = item.Diamond;
                }
            }
        }

        return diomandNum;
    }

    private void UnLockNewgame(int index)
    {
        // The level rises by one on each call, whether or not a new game gets unlocked below.
        Addlevel(1);

        int uplevel = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        var nextGame = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
        // An unlock is tried only once index reaches the game-type manager's unlock index, and the
        // new-mode view opens only if TryUnlockgame returns true.
        if (index >= uplevel)
        {
            //解锁新的
            if (GameController.Instance.GameTypeMgr.TryUnlockgame(nextGame))
            {
                UINewModelView.Show(UIZumaMainView.Instance);
            }
        }
    }

    // 按下道具尝试使用
    public bool TryUseItem(ItemType itemType)
    {
        return UIZumaMainView.Instance.TryUsetItem(itemType);
    }

    public void CompletedNewGuid()
    {
        ObscuredPrefs.SetBool("zuma新手引导", true);
        _isZumaNewGuid = true;
    }

    //开始游戏入口
    public void StartGame(Action action)
    {
        // While the guide flag is false, nothing opens and action is not passed on.
        if (_isZumaNewGuid)
        {
            UIZumaMainView.Show(action);
        }
    }

    public bool IsUnlockNewgame(int sorce)
    {
        bool isunlock = false;
        return isunlock;
    }

    public void Save()
    {
        // ZumaMgr.Instance may be null, in which case its save is skipped, but items are always
        // saved.
        ZumaMgr.Instance?.Save();
        ItemZumaMgr.SaveItemDate();
    }


    public void Update()
    {
        // Saves on frames whose count is a multiple of 11, such as 11, 22 and 33, which is about
        // five to six saves a second at 60 fps.
        if (Time.frameCount % 11 == 0)
        {
            Save();
        }
    }

    public bool IsGameFail()
    {
        return false;
    }


    public void FailAni()
    {
    }

    public void ShowfailView()
    {
    }

    public void UpdateTagetNum()
    {
    }

    public void Restart()
    {
        // Resets the target to 5, the same default Init uses, and zeroes the score through
        // SetZumaSorce, which saves and refreshes the view. The best score and the level are left
        // unchanged.
        _zumaTagetNum = 5;
        ObscuredPrefs.SetInt(ZumaTagetNumkey, _zumaTagetNum);
        UIZumaMainView.Instance.UpdateTaget();
        SetZumaSorce(0);
        ZumaMgr.Instance.ReStart();
    }

    public void GiveRestart()
    {
    }

    public void OnReturnHome()
    {
    }
}
