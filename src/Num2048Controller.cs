/*
 * Holds the 2048 mode's saved state: current and best score, the index of the next target tile, a
 * level and a play speed. Init must run before the rest. It loads each value from ObscuredPrefs
 * with a default and lower bound, creates the item manager, and loads the level table that decides
 * diamond rewards. UpdateMaxIndex is the main path. It raises the target, then either opens a
 * reward view whose callback adds a level and tries to unlock the next game type, or tries that
 * unlock directly. Board work goes to Num2048Mgr and UI refresh to UI2048MainView.
 */
using System.Numerics;
using CodeStage.AntiCheat.ObscuredTypes;
using Num2048;
using UnityEngine;

public class Num2048Controller
{
    public Num2048.Item2048Mgr Item2048Mgr;
    private string LeveKey = "LeveKey";

    private string Speedkey = "2048Speedkey";

    /// <summary>
    /// Index of the tile the player aims at. It is at least 2 after Init, and Restart sets it to 3.
    /// </summary>
    public ObscuredInt MaxNumIndex;
    private string MaxNumkey = "MaxNumkey";

    private string NextGameModelTypekey = "NextGameModelTypekey";

    private ObscuredInt _level;
    private ObscuredFloat _speed;
    private ObscuredBool _isNum2048UnlockNewgame;

    public ObscuredInt Level
    {
        get => _level;
    }

    private ObscuredInt newScore;
    private ObscuredInt historyScore;
    private string IsNum2048UnlockNewgamekey = "IsNum2048UnlockNewgamekey";
    private string Historykey = "Historykey";
    private string Scorekey = "Scorekey";

    public ObscuredInt GetCurSorce()
    {
        return newScore;
    }

    public void SetCurSorce(int sorcre)
    {
        newScore = sorcre;
        // Each score change is written to storage at once rather than left to the periodic Save.
        ObscuredPrefs.SetInt(Scorekey, sorcre);
    }

    public void AddCurSorce(int sorcre)
    {
        newScore = newScore + sorcre;
        ObscuredPrefs.SetInt(Scorekey, newScore);
        UI2048MainView.Instance.UpdateSroce();
    }

    public ObscuredFloat Speed
    {
        get => _speed;
    }

    public bool IsGameFail()
    {
        return Num2048Mgr._instance.IsFail();
    }

    public void FailAni()
    {
        Num2048Mgr._instance.IsFail();
    }
    
    public void SetHistoryScore()
    {
        // Compares with the cached best score, which Init and HistoryScore() read from storage.
        if (newScore > historyScore)
        {
            ObscuredPrefs.SetInt(Historykey, newScore);
            UI2048MainView.Instance.UpdateHighestSroce();
        }
    }

    public ObscuredInt HistoryScore()
    {
        // Rereads the stored best score and refreshes the cache that SetHistoryScore compares
        // with.
        ObscuredInt socre = ObscuredPrefs.GetInt(Historykey, 0);
        historyScore = socre;
        return historyScore;
    }

    public void UserHammerItem()
    {
        UI2048MainView.Instance.OnHammerBtn();
    }

    public bool TryUserItem(ItemType itemType)
    {
        
        return UI2048MainView.Instance.TryUseItem(itemType);
    }

    public void Init()
    {
        newScore = ObscuredPrefs.GetInt(Scorekey, 0);
        historyScore = ObscuredPrefs.GetInt(Historykey, 0);
        MaxNumIndex = ObscuredPrefs.GetInt(MaxNumkey, 3);
        // A stored index below 2 becomes 2. Further down, a speed below 0.75 is raised to 0.75.
        MaxNumIndex = MaxNumIndex.GetDecrypted() < 2 ? 2 : MaxNumIndex.GetDecrypted();
        _level = ObscuredPrefs.GetInt(LeveKey, 1);
        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();
        _speed = ObscuredPrefs.GetFloat(Speedkey, 1f);
        _speed = _speed.GetDecrypted() < 0.75f ? 0.75f : _speed.GetDecrypted();
        Item2048Mgr = new Num2048.Item2048Mgr();
        Item2048Mgr.Init();
        _isNum2048UnlockNewgame = ObscuredPrefs.GetBool(IsNum2048UnlockNewgamekey, false);
        levelDiomandConfig = TableDatabase.Load<LevelConfig>("LeveConfig");
    }

    public void Update()
    {
        // Saves on every ninth frame instead of every frame to limit writes; progress made since
        // the last save can be lost on a crash. Not while an item is in use: saving ends its use
        // (a swap's first pick).
        if (Time.frameCount % 9 == 0 && !Item2048Mgr.IsUsingItem())
        {
            Save();
        }
    }

    public void Save()
    {
        Item2048Mgr.SaveItemDate();
        // The null check lets Save run while no board manager exists; a board still loading (all
        // zeros) is not saved over the one that it is about to load.
        if (Num2048.Num2048Mgr._instance?.gameState != Num2048.Num2048Mgr.GameState.Loading)
            Num2048.Num2048Mgr._instance?.SaveNuminfo();
    }

    public float GetSpeedRate()
    {
        // Maps the four speed steps to rates: 0.75 to 0, 1 to 1, 1.5 to 2 and 2 to 3. These floats
        // are exact, so == matches them; any other speed gives 0.
        if (_speed ==0.75f )
        {
            return 0;
        }
        if (_speed ==1f )
        {
            return 1f;
        }
        if (_speed ==1.5f )
        {
            return 2f;
        }
        if (_speed ==2f )
        {
            return 3f;
        }

        return 0f;
    }
    
    public void SetSpeed(float rate)
    {
        // The inverse of GetSpeedRate. A rate outside 0 to 3 leaves the speed as it was, but it is
        // still saved.
        if (rate ==0 )
        {
            _speed = 0.75f;
        }
        if (rate ==1 )
        {
            _speed = 1f;
        }
        if (rate ==2 )
        {
            _speed = 1.5f;
        }
        if (rate ==3 )
        {
            _speed = 2f;
        }
        ObscuredPrefs.SetFloat(Speedkey,_speed);
    }

    public void Restart()
    {
        // Uses the same default as Init. Items are restored after the board is cleared.
        MaxNumIndex = 3;
        ObscuredPrefs.SetInt(MaxNumkey,MaxNumIndex);
        UI2048MainView.Instance.UpdateTagetNum();
        Num2048Mgr._instance.ClearNum();
        UI2048MainView.Instance.UpdateSroce();
        Item2048Mgr.RecoverItemCount();
        UI2048MainView.Instance.UpdateItemCount();
       
    }

    public void GiveRestart()
    {
    }

    public void RecoverOpreate()
    {
        Num2048Mgr._instance.RecoverOpreate();
    }

    public void StopOpreate()
    {
        Num2048Mgr._instance.StopOperate();
    }

    public void UpdateMaxIndex(int index)
    {
        // Only an index at or above the target raises it; for example, target 3 and index 4 make
        // it 5.
        if (index >= MaxNumIndex)
        {
            MaxNumIndex = index+1;
           
           
            ObscuredPrefs.SetInt(MaxNumkey,MaxNumIndex);
            UI2048MainView.Instance.UpdateTagetNum();
            int daimond = GetDiomand(index);
            // With a diamond reward, the result view opens and the unlock test is left to its
            // UnLockNewgame callback. The early return keeps that test from also running here.
            if (daimond> 0)
            {
                UIResultView.Show(UI2048MainView.Instance,UnLockNewgame,index);
                return;
            }
            int nextMaxIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
            GameType cuGameType = GameController.Instance.GameTypeMgr.GetCurGameType();
         GameType nextGameType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(cuGameType).Next;
           // && stops at the first false test, so TryUnlockgame runs only once the index reaches
           // GameTypeMgr's unlock index.
           if (index>= nextMaxIndex&&GameController.Instance.GameTypeMgr.TryUnlockgame(nextGameType))
           {
               UINewModelView.Show(UI2048MainView.Instance);
              
           }
            
            
        }
    }
    TableT<LevelConfig> levelDiomandConfig;

    /// <summary>
    /// Walks the whole table and keeps the diamonds of the last row, in table order, whose target
    /// index the value reaches. With rows (5, 10) and (8, 20), index 9 gives 20, index 6 gives 10
    /// and index 4 gives 0.
    /// </summary>
    private int GetDiomand(int index)
    {
        int countDiomand = 0;
       
        foreach (var levelConfig in levelDiomandConfig)
        {
            
            if (index >= levelConfig.TagetSroceIndex)
            {
                countDiomand= levelConfig.Diamond;
            }
            
        }

        return countDiomand;
    }
    
    /// <summary>
    /// Adds one level, then makes the same unlock test as UpdateMaxIndex on the value the result
    /// view passes back.
    /// </summary>
    private void UnLockNewgame(int sorce)
    {
        Addlevel(1);
        int nextMaxIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        GameType cuGameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        GameType nextGameType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(cuGameType).Next;
        if (sorce>= nextMaxIndex&&GameController.Instance.GameTypeMgr.TryUnlockgame(nextGameType))
        {
            UINewModelView.Show(UI2048MainView.Instance);
           
        }
    }

    public void Addlevel(int level)
    {
        _level= _level + level;
        ObscuredPrefs.SetInt(LeveKey,_level);
    }
}
