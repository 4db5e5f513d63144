/*
 * Keeps the Tetris mode's score, best score, target number and level in ObscuredPrefs, and decides
 * diamond rewards and next-game unlocks when a target is reached. Init loads the saved values,
 * creates the item and guide managers and loads the LeveTetrisConfig table that GetDiomand scans.
 * AddSorce raises the score and best score and refreshes UITetrisView. UpdateTagetNum advances the
 * target and then either shows the result view, whose callback UnLockNewgame raises the level, or
 * tries the unlock directly. Update saves the board and items every tenth frame once the guide is
 * complete.
 */
using System.Numerics;
using CodeStage.AntiCheat.ObscuredTypes;
using Tetris;
using UnityEngine;

public class TetrisController 
{
    private const string tetrisHistorySorceKey = "tetrisHistorySorceKey";
    private const string tetrisSorcekey = "tetrisSorcekey";
    private const string tetrisTagetNumkey = "tetrisTagetNumkey";

    string LeveTetrisKey = "LeveTetrisKey";
    string CountCompundTetrisKey = "CountCompundTetrisKey";
    string IsTetrisUnlockNewgamekey = "IsTetrisUnlockNewgamekey";

    BigInteger _tetrisHistorySorce;
	BigInteger _tetrisSorce;
    ObscuredInt _tetrisTagetNum;
    ObscuredInt _level;
    ObscuredInt _unlockSorceIndex;

    ObscuredBool _isTetrisUnlockNewgame;

    public ItemTetrisMgr ItemTetrisMgr;
    public TetrisNewGuidMgr TetrisNewGuidMgr;
    ObscuredBool _isNewGuid;

    TableT<LevelConfig> levelDiomandConfig;

    public void Init()
    {
        // With no saved key the BigInteger keeps its default of zero; negative loaded values are
        // clamped to zero.
        if (ObscuredPrefs.HasKey(tetrisHistorySorceKey))
        {
            _tetrisHistorySorce = PlayerPrefsGetTetrisHistorySorce();
        }
        _tetrisHistorySorce = _tetrisHistorySorce < 0 ? 0 : _tetrisHistorySorce;

        if (ObscuredPrefs.HasKey(tetrisSorcekey))
        {
            _tetrisSorce = PlayerPrefsGetTetrisSorce();
        }
        _tetrisSorce = _tetrisSorce < 0 ? 0 : _tetrisSorce;

        // The target starts at 7 on first launch, and a negative stored value falls back to 7.
        _tetrisTagetNum = ObscuredPrefs.GetInt(tetrisTagetNumkey, 7);
        _tetrisTagetNum = _tetrisTagetNum.GetDecrypted() < 0 ? 7 : _tetrisTagetNum.GetDecrypted();

        _level = ObscuredPrefs.GetInt(LeveTetrisKey, 1);
        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();

        ItemTetrisMgr = new ItemTetrisMgr();
        ItemTetrisMgr.Init();

        TetrisNewGuidMgr = new TetrisNewGuidMgr();
        TetrisNewGuidMgr.Init();

        // GetDiomand iterates this table, so UpdateTagetNum needs Init to have run first.
        levelDiomandConfig = TableDatabase.Load<LevelConfig>("LeveTetrisConfig");
    }

    public BigInteger TetrisHistorySorce
    {
        get
        {
            return _tetrisHistorySorce;
        }
    }

    public BigInteger TetrisSorce
    {
        get
        {
            return _tetrisSorce;
        }
    }

    public ObscuredInt TetrisTagetNum
    {
        get
        {
            return _tetrisTagetNum;
        }
    }

    private void PlayerPrefsSetTetrisHistorySorce()
    {
        Utility.PlayerPrefsSetBigInt(tetrisHistorySorceKey, _tetrisHistorySorce);
    }
    private BigInteger PlayerPrefsGetTetrisHistorySorce()
    {
        return Utility.PlayerPrefsGetBigInt(tetrisHistorySorceKey);
    }

    private void PlayerPrefsSetTetrisSorce()
    {
        Utility.PlayerPrefsSetBigInt(tetrisSorcekey, _tetrisSorce);
    }
    private BigInteger PlayerPrefsGetTetrisSorce()
    {
        return Utility.PlayerPrefsGetBigInt(tetrisSorcekey);
    }

    /// <summary>
    /// Raises the target by exactly one however far the index overshoots: target 7 with index 9
    /// gives 8. A positive diamond reward plays the prize sound and opens the result view, which
    /// leaves the level-up and unlock to UnLockNewgame. With no reward the unlock check runs here
    /// directly.
    /// </summary>
    public void UpdateTagetNum(int index)
    {
        if (index >= _tetrisTagetNum)
        {
            _tetrisTagetNum++;
            ObscuredPrefs.SetInt(tetrisTagetNumkey, _tetrisTagetNum);
            UITetrisView.Instance.UpdateTaget();
         

            if (GetDiomand(index) > 0)
            {
                AudiosMgr.Instance().PlaySound(SoundName.prize);
                UIResultView.Show(UITetrisView.Instance, UnLockNewgame, index);
            }
            else
            {
                var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
                var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
                var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
                // TryUnlockgame runs only when the index reaches the unlock threshold, because &&
                // short-circuits.
                if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
                {
                    UINewModelView.Show(UITetrisView.Instance);
                }
            }
        }
    }

    /// <summary>
    /// Result-view callback: adds one level before checking the unlock with the same index.
    /// </summary>
    void UnLockNewgame(int index)
    {
        Addlevel(1);

        var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
        if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
        {
            UINewModelView.Show(UITetrisView.Instance);
        }
    }

    void Addlevel(int level)
    {
        _level += level;
        ObscuredPrefs.SetInt(LeveTetrisKey, _level);
    }

    /// <summary>
    /// Walks the whole table and keeps the Diamond of the last row whose TagetSroceIndex the index
    /// reaches, returning 0 when none is reached or the table is empty. With rows 8 to 5 and 10 to
    /// 10, index 9 gives 5. The last match is the highest tier only if the rows are sorted by
    /// ascending threshold.
    /// </summary>
    private int GetDiomand(int index)
    {
        var diomand = 0;
        foreach (var config in levelDiomandConfig)
        {
            if (index >= config.TagetSroceIndex)
            {
                diomand = config.Diamond;
            }
        }

        return diomand;
    }

    /// <summary>
    /// Negative amounts are logged and ignored. The best score is rewritten only when the new score
    /// is strictly greater.
    /// </summary>
    public void AddSorce(BigInteger count)
    {
        if(count < 0)
        {
            Debug.LogError(string.Format("Cant count < 0, use AddSorce"));
            return;
        }

        _tetrisSorce += count;
        PlayerPrefsSetTetrisSorce();
        UITetrisView.Instance.UpdateSorce();

        if (_tetrisSorce > _tetrisHistorySorce)
        {
            _tetrisHistorySorce = _tetrisSorce;
            PlayerPrefsSetTetrisHistorySorce();
            UITetrisView.Instance.UpdateHistory();
        }
    }

    public bool TryUseItem(ItemType itemType)
    {
        return UITetrisView.Instance.TryUsetItem(itemType); 
    }

    /// <summary>
    /// Resets the target to 7 and the score to 0 and saves both, while the best score and level
    /// stay. The labels update before TetrisMgr restarts the board.
    /// </summary>
    public void Restart()
    {
        _tetrisTagetNum = 7;
        ObscuredPrefs.SetInt(tetrisTagetNumkey, _tetrisTagetNum);
        
        _tetrisSorce = 0;
        PlayerPrefsSetTetrisSorce();
        UITetrisView.Instance.UpdateSorce();
        UITetrisView.Instance.UpdateTaget();
        TetrisMgr.Instance.Restart();
    }
    public void GiveRestart()
    {
        TetrisMgr.Instance.GiveRestart();
    }

    public bool IsGameFail()
    {
        return TetrisMgr.Instance.IsCheckFail();
    }

    public void FailAni()
    {
        TetrisMgr.Instance.PlayFailAni();
    }

    /// <summary>
    /// The null-conditional skips the board save when no TetrisMgr instance exists, but the item
    /// data is still saved.
    /// </summary>
    public void Save()
    {
        TetrisMgr.Instance?.Save();
        ItemTetrisMgr.SaveItemDate();
    }
    public void Update() 
    {

        // Saves on every tenth frame (frame counts 10, 20 and so on), and only once the guide read
        // through GameController.Instance.TetrisController is complete.
        if (Time.frameCount % 10 == 0 && GameController.Instance.TetrisController.TetrisNewGuidMgr.IsCompeleteGuid) { Save(); }
    }

    /// <summary>
    /// Combos 1 to 7 use shared sounds, 8 to 10 use their own Tetris clips, and 11 and above all
    /// play combo11; 0 or a negative index is silent.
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
            AudiosTetrisMgr.Instance().PlaySound(Tetris.SoundName.combo8);
        }
        else if (index == 9)
        {
            AudiosTetrisMgr.Instance().PlaySound(Tetris.SoundName.combo9);
        }
        else if (index == 10)
        {
            AudiosTetrisMgr.Instance().PlaySound(Tetris.SoundName.combo10);
        }
        else if (index >= 11)
        {
            AudiosTetrisMgr.Instance().PlaySound(Tetris.SoundName.combo11);
        }
    }
}
