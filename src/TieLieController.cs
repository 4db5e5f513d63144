/*
 * Keeps the line mode's score, best score, target number, level and unlock flag in ObscuredPrefs,
 * with the scores stored as ObscuredLong. Init fills a pool of line prefabs, reads the unlock
 * threshold from GameTypeMgr, creates the item manager, and loads the saved values and the
 * LeveTielineConfig reward table. AddSorce turns a merged index into points, updates the score and
 * best score, then passes the index to UpdateTagetnum. That method advances the target and either
 * opens the result view, whose callback UnLocknewGame raises the level, or tries to unlock the
 * next game. StartGame shows the guide view until CompletedNewGuid sets its flag.
 */
using System.Numerics;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TieLieController 
{
    private const string TieLieHistorySorceKey = "TieLieHistorySorceKey";
    private const string TieLieSorcekey = "TieLieSorcekey";
    private const string TieLieTagetNumkey = "TieLieTagetNumkey";

    private string LeveTieLieKey = "LeveTieLieKey";
    private string IsTielineUnlockNewgamekey = "IsTielineUnlockNewgamekey";
    string _linePath = "ui/prefabs/tieline/line.prefab";

    ObscuredLong _tieLieHistorySorce;
    ObscuredLong _tieLieSorce;
    public ObscuredLong TieLieHistorySorce
    {
        get
        {
            return _tieLieHistorySorce;
        }
    }

    TableT<LeveTielineConfig> levelDiomandConfig;
    ObscuredInt _tieLieTagetNum;
    ObscuredInt _level;
    ObscuredInt _unlockSorce;

    ObscuredBool _isTielineUnlockNewgame;
    public ObscuredBool IsTielineUnlockNewgame
    {
        get
        {
            return _isTielineUnlockNewgame;
        }
    }
    ObscuredBool _isNewGuid;

    public Tieline.ItemTielineMgr ItemTielineMgr;

    public ObscuredLong TieLieSorce
    {
        get
        {
            return _tieLieSorce;
        }
    }
    public ObscuredInt TieLieTagetNum
    {
        get
        {
            return _tieLieTagetNum;
        }
    }

    public void Init()
    {
        // The load reports through a callback, so the pool of 5 lines is filled whenever that
        // callback runs, not necessarily before Init returns.
        ResourcesDatabase.Load(_linePath,(obj) => 
        {
            SingBase<PoolMgr>.Instance.InitPool(PoolType.line, obj as GameObject, 5);
        });

        // The threshold is read once here; IsUnlockNewgame compares against this cached value
        // until Init runs again.
        _unlockSorce = _unlockSorce = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        ItemTielineMgr = new Tieline.ItemTielineMgr();
        ItemTielineMgr.Init();
        // Both scores default to 0, and negative stored values are clamped to 0.
        _tieLieHistorySorce = ObscuredPrefs.GetLong(TieLieHistorySorceKey,0);
        _tieLieHistorySorce = _tieLieHistorySorce.GetDecrypted() < 0 ? 0 : _tieLieHistorySorce.GetDecrypted();

        _tieLieSorce = ObscuredPrefs.GetLong(TieLieSorcekey, 0);
        _tieLieSorce = _tieLieSorce.GetDecrypted() < 0 ? 0 : _tieLieSorce.GetDecrypted();

        _tieLieTagetNum = ObscuredPrefs.GetInt(TieLieTagetNumkey,4);
        _tieLieTagetNum = _tieLieTagetNum.GetDecrypted() < 0 ? 3 : _tieLieTagetNum.GetDecrypted();

        // The unlock flag persists, so IsUnlockNewgame can report true only once across launches.
        _isTielineUnlockNewgame = ObscuredPrefs.GetBool(IsTielineUnlockNewgamekey,false);


        _level = ObscuredPrefs.GetInt(LeveTieLieKey,1);
        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();

        // CompletedNewGuid writes this same key, so the guide is skipped on later launches.
        _isNewGuid = ObscuredPrefs.GetBool("2048新手引导",false);

        levelDiomandConfig = TableDatabase.Load<LeveTielineConfig>("LeveTielineConfig");
    }

    /// <summary>
    /// Saves the guide flag, then opens the main view with no callback.
    /// </summary>
    public void CompletedNewGuid()
    {
        _isNewGuid = true;
        ObscuredPrefs.SetBool("2048新手引导", true);
        Tieline.UITielineMainView.Show(null);
    }

    /// <summary>
    /// Before the guide is done, opens the guide view instead, passing the callback along with the
    /// numbers 1, -37 and 115.
    /// </summary>
    public void StartGame(System.Action action)
    {
        if (_isNewGuid)
        {
            Tieline.UITielineMainView.Show(action);
            return;
        }

        Tieline.UITielieNewGuidView.Show(action,1,-37,115);
    }

    /// <summary>
    /// Strictly greater only: a tie leaves the saved best score and its label untouched.
    /// </summary>
    public void UpdateHistorySocre(long sorce)
    {
        if(sorce > _tieLieHistorySorce)
        {
            _tieLieHistorySorce = sorce ;
            ObscuredPrefs.SetLong(TieLieHistorySorceKey,_tieLieHistorySorce);
            Tieline.UITielineMainView.Instance.UpdateHistoryScore();
        }
    }

    void Addlevel(int level)
    {
        _level += level;
        ObscuredPrefs.SetInt(LeveTieLieKey, _level);
    }

    public void UpdateTagetnum(int index)
    {
        // As in the other modes, the reward check runs only when the target moves.
        if (index >= _tieLieTagetNum)
        {
            // Unlike a one-step increment, the target jumps to one past the reached index: target
            // 4 with index 6 gives 7.
            _tieLieTagetNum = (index + 1);
            ObscuredPrefs.SetInt(TieLieTagetNumkey, _tieLieTagetNum);
            Tieline.UITielineMainView.Instance.UpdateTagetNum();

            // A positive reward defers the level-up and unlock to the result view's callback;
            // otherwise the unlock check runs at once.
            if (GetDiomand(index) > 0)
            {
                UIResultView.Show(Tieline.UITielineMainView.Instance, UnLocknewGame, index);
            }
            else
            {
                var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
                var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
                var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
                if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
                {
                    UINewModelView.Show(Tieline.UITielineMainView.Instance);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the Diamond of the last table row whose threshold the index reaches, and returns 0
    /// when no row matches or the table is empty.
    /// </summary>
    private int GetDiomand(int index)
    {
        int tempDiomand = 0;
        foreach(var levelConfig in levelDiomandConfig)
        {
            if (index >= levelConfig.TagetSroceIndex)
            {
                tempDiomand = levelConfig.Diamond;
            }
        }

        return tempDiomand;
    }

    void ShowRewarView(int curNum)
    {

    }

    /// <summary>
    /// Result-view callback: adds one level, then runs the same unlock check with the index it is
    /// given.
    /// </summary>
    void UnLocknewGame(int index)
    {
        Addlevel(1);
        var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
        if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
        {
            UINewModelView.Show(Tieline.UITielineMainView.Instance);
        }
    }


    /// <summary>
    /// Returns true at most once per save: the first time sorce reaches the cached threshold it
    /// sets and saves the flag, and every later call returns false. Threshold 100: 90 gives false,
    /// 120 gives true, then 150 gives false.
    /// </summary>
    public bool IsUnlockNewgame(int sorce)
    {
        if(!_isTielineUnlockNewgame )
        {
            if (sorce >= _unlockSorce)
            {
                _isTielineUnlockNewgame = true;
                ObscuredPrefs.SetBool(IsTielineUnlockNewgamekey, true);
                return true;
            }
        }

        return false;
       
    }
    /// <summary>
    /// The index becomes points through Utility.GetObjectBallNum and is cast to long, and that
    /// explicit conversion throws for values outside the long range. The order is score saved and
    /// shown, then best score, then the target check, which may open result or unlock views.
    /// </summary>
    public void AddSorce(int index)
    {
        BigInteger tempSoce = Utility.GetObjectBallNum(index);
        _tieLieSorce = _tieLieSorce + (long)tempSoce;
        ObscuredPrefs.SetLong(TieLieSorcekey, (long)_tieLieSorce);
        Tieline.UITielineMainView.Instance.UpdateScore();
        UpdateHistorySocre((long)_tieLieSorce);

        UpdateTagetnum(index);
    }
    public void Save()
    {
        // Only item data is saved here; the score is already written on each change.
        ItemTielineMgr.SaveItemDate();
    }

    /// <summary>
    /// Saves the item data every twelfth frame, but not while an item is in use: saving ends its
    /// use (a swap's first pick).
    /// </summary>
    public void Update()
    {
        if (Time.frameCount % 12 == 0 && !ItemTielineMgr.IsUsingItem()) { Save(); }
    }

    public bool IsGameFail()
    {
        return Tieline.TieLieMgr.Instance.CheckIsFail();
    }

    public void FailAni()
    {
        Tieline.TieLieMgr.Instance.FailShowAni();
    }
    public void ShowfailView()
    {
        // Passes the best score first and the current score second, both as strings.
        UIFailView.Show(_tieLieHistorySorce.ToString(), _tieLieSorce.ToString(), Tieline.UITielineMainView.Instance);
    }

    /// <summary>
    /// Parameterless overload: steps the target by one and saves it, without refreshing the UI or
    /// checking for rewards.
    /// </summary>
    public void UpdateTagetNum()
    {
        _tieLieTagetNum++;
        ObscuredPrefs.SetInt(TieLieTagetNumkey, _tieLieTagetNum);

    }

    /// <summary>
    /// Resets the target to 4 and the score to 0, while the best score, level and unlock flag stay.
    /// The board manager is restarted, cleared and re-initialized in that order, then item counts
    /// are restored and shown.
    /// </summary>
    public void Restart()
    {
        _tieLieTagetNum = 4;
        ObscuredPrefs.SetInt(TieLieTagetNumkey, _tieLieTagetNum);
        Tieline.UITielineMainView.Instance.UpdateTagetNum();
        Tieline.TieLieMgr.Instance.Restart();
        Tieline.TieLieMgr.Instance.ClearNum();
        Tieline.TieLieMgr.Instance.Init();
        _tieLieSorce = (long)0;
        ObscuredPrefs.SetLong(TieLieSorcekey, (long)0);
        Tieline.UITielineMainView.Instance.UpdateScore();
        ItemTielineMgr.RecoverItemCount();
        Tieline.UITielineMainView.Instance.UpdateItemCount();
    }
    public void GiveRestart()
    {
        Tieline.TieLieMgr.Instance.ClearNumRe();
    }

    public void OnReturnHome()
    {
        Tieline.TieLieMgr.Instance.ClearOnlyNum();
    }
    public bool TryUserItem(ItemType itemType)
    {
       return Tieline.UITielineMainView.Instance.TryUseItem(itemType);
    }
}
