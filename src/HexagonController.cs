/*
 * Keeps the hexagon mode's score, best score, target number and level, loading them from
 * ObscuredPrefs in Init and writing each one back as soon as it changes. Scores are BigInteger
 * values saved through Utility's big-integer prefs helpers, while the target and level are
 * ObscuredInt. Adding score can raise the best score and refreshes UI2048HexagonMainView. Reaching
 * the target advances it and may try to unlock the next game type through GameController's
 * GameTypeMgr. Init creates the item and guide managers, so those fields are null until it runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using hexagon;
using UnityEngine;

public class HexagonController
{
    /// <summary>
    /// Prefs keys; renaming any of them loses the saved value for existing players, because Init
    /// then falls back to its defaults.
    /// </summary>
    private const string HexagonHistorySorceKey = "HexagonHistorySorceKey";
    private const string HexagonSorcekey = "HexagonSorcekey";
    private const string HexagonTagetNumkey = "HexagonTagetNumkey";
    public BigInteger HexagoHistorySorce
    {
        get
        {
            return _hexagoHistorySorce;
        }
    }

    /// <summary>
    /// Sets and saves the current score without touching the best score, unlike AddSorce.
    /// </summary>
    public void SeHxagoSorce(BigInteger Sorce)
    {
        _hexagoSorce = Sorce;
        PlayerPrefsSethexagonSorce();
    }

    private void PlayerPrefsSetHexagonHistorySorce()
    {
        Utility.PlayerPrefsSetBigInt(HexagonHistorySorceKey, _hexagoHistorySorce);
    }
    private BigInteger PlayerPrefsGetHexagonHistorySorce()
    {
        return Utility.PlayerPrefsGetBigInt(HexagonHistorySorceKey);
    }

    private void PlayerPrefsSethexagonSorce()
    {
        Utility.PlayerPrefsSetBigInt(HexagonSorcekey,_hexagoSorce);
    }
    private BigInteger PlayerPrefsGetHexagonSorce()
    {
        return Utility.PlayerPrefsGetBigInt(HexagonSorcekey);
    }

    private string LeveHexagonKey = "LeveHexagonKey";

    BigInteger _hexagoHistorySorce;
    BigInteger _hexagoSorce;
    ObscuredInt _hexagoTagetNum;
    ObscuredInt _level;

    public HexagonMgr HexagonMgr;
    public ItemHexagonMgr ItemHexagonMgr;

    public HexagonGuidMgr HexagonGuidMgr;

    ObscuredBool _isHexagoNewGuid;

    public ObscuredBool IsHexagoNewGuid
    {
        get
        {
            return _isHexagoNewGuid;
        }
    }
	public ObscuredInt Level
	{
		get
		{
            return _level;
		}
	}

    public BigInteger HxagoSorce
    {
        get
        {
            return _hexagoSorce;
        }
    }

    public ObscuredInt HexagoTagetNum
    {
        get
        {
            return _hexagoTagetNum;
        }
    }

    public void Init()
    {
        // With no saved key the field keeps the BigInteger default of zero; a negative loaded
        // value is also clamped to zero.
        if (ObscuredPrefs.HasKey(HexagonSorcekey))
        {
            _hexagoSorce = PlayerPrefsGetHexagonSorce();
        }
        _hexagoSorce = _hexagoSorce < 0 ? 0 : _hexagoSorce;

        if (ObscuredPrefs.HasKey(HexagonHistorySorceKey))
        {
            _hexagoHistorySorce = PlayerPrefsGetHexagonHistorySorce();
        }
        _hexagoHistorySorce = _hexagoHistorySorce < 0 ? 0 : _hexagoHistorySorce;

        // The target starts at 2 on first launch, and a negative stored value also falls back to
        // 2.
        _hexagoTagetNum = ObscuredPrefs.GetInt(HexagonTagetNumkey, 2);
        _hexagoTagetNum = _hexagoTagetNum.GetDecrypted() < 0 ? 2 : _hexagoTagetNum.GetDecrypted();

        // The level starts at 1, and a negative stored value falls back to 1.
        _level = ObscuredPrefs.GetInt(LeveHexagonKey, 1);
        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();

        // CompletedNewGuid writes this same key, so the flag survives to the next launch.
        _isHexagoNewGuid = ObscuredPrefs.GetBool("六边形新手引导", false);

        // The managers are created only after the saved values are loaded, and Init resets them
        // each time it runs.
        ItemHexagonMgr = new ItemHexagonMgr();
        ItemHexagonMgr.Init();

        HexagonGuidMgr = new HexagonGuidMgr();
        HexagonGuidMgr.Init();
    }

    /// <summary>
    /// Rejects negative amounts with a logged error, so here the score only grows; Restart and
    /// SeHxagoSorce are the ways to lower it. Example: score 90, best 100, add 20 gives a saved
    /// score of 110, and the best becomes 110 with both labels refreshed.
    /// </summary>
    public void AddSorce(BigInteger count)
    {
        if (count < 0)
        {
            Debug.LogError(string.Format("Cant count < 0, use AddSorce"));
            return;
        }

        _hexagoSorce = _hexagoSorce + count;
        PlayerPrefsSethexagonSorce();
        UI2048HexagonMainView.Instance.UpdateSorce();

        // Strictly greater: a score that only ties the best does not rewrite it.
        if (_hexagoSorce > _hexagoHistorySorce)
        {
            _hexagoHistorySorce = _hexagoSorce;
            PlayerPrefsSetHexagonHistorySorce();
            UI2048HexagonMainView.Instance.UpdateHistorySorce();
        }
    }
    /// <summary>
    /// Combos 1 to 7 use the shared AudiosMgr sounds, 8 and above all play the hexagon combo8 clip,
    /// and 0 or a negative index plays nothing.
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
            AudiosHexagonMgr.Instance().PlaySound(hexagon.SoundName.combo8);
        }
        else if (index >= 9)
        {
            AudiosHexagonMgr.Instance().PlaySound(hexagon.SoundName.combo8);
        }
    }

    /// <summary>
    /// Adds to the level and saves it at once, so a restart of the app keeps it.
    /// </summary>
    void Addlevel(int level)
    {
        _level += level;
        ObscuredPrefs.SetInt(LeveHexagonKey, _level);
    }

    /// <summary>
    /// Only an index at or above the current target moves it. Below 11 the target steps by one
    /// (target 5, index 7 gives 6, not 8); from 11 on it jumps to one past
    /// HexagonMgr.Instance.GetMaxNumindex().
    /// </summary>
    public void UpdateTagetNum(int index)
    {
        if (index >= _hexagoTagetNum)
        {
            if(_hexagoTagetNum >=11)
            {
                _hexagoTagetNum = HexagonMgr.Instance.GetMaxNumindex() + 1;
            }
            else
            {
                _hexagoTagetNum++;
            }
            

            
            UI2048HexagonMainView.Instance.UpdateTaget();
            ObscuredPrefs.SetInt(HexagonTagetNumkey, _hexagoTagetNum);

            // The && short-circuits, so TryUnlockgame runs only when the index reaches the current
            // unlock threshold, and the new-mode view opens only if that call returns true.
            var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
            var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
            var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
            if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
            {
                UINewModelView.Show(UI2048HexagonMainView.Instance);
            }
        }
    }

    /// <summary>
    /// Coroutine: after a 0.3 s wait it sets the target one past the board's highest index, shows
    /// and saves it, then opens the result view with UnLockNewgame as the callback and the current
    /// level as the number passed.
    /// </summary>
    public IEnumerator IEShowPrizeView()
    {
        yield return new WaitForSeconds(0.3f);

        _hexagoTagetNum = HexagonMgr.Instance.GetMaxNumindex() + 1;
        UI2048HexagonMainView.Instance.UpdateTaget();
        ObscuredPrefs.SetInt(HexagonTagetNumkey, _hexagoTagetNum);

        UIResultView.Show(UI2048HexagonMainView.Instance, UnLockNewgame, _level);
    }
    private int GetDiomand(int index)
    {
        return 0;
    }

    /// <summary>
    /// Result-view callback: raises the level by one first, then runs the same unlock check as
    /// UpdateTagetNum with the given index.
    /// </summary>
    void UnLockNewgame(int index)
    {
        Addlevel(1);
        var unlockSorceIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();
        var gameType = GameController.Instance.GameTypeMgr.GetCurGameType();
        var nextType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(gameType).Next;
        if (index >= unlockSorceIndex && GameController.Instance.GameTypeMgr.TryUnlockgame(nextType))
        {
            UINewModelView.Show(UI2048HexagonMainView.Instance);
        }
    }

    public bool TryUseItem(ItemType itemType)
    {
        return UI2048HexagonMainView.Instance.TryUsetItem(itemType);
    }

    /// <summary>
    /// Sets the guide flag in prefs and in memory; StartGame opens the main view only once this
    /// flag is true.
    /// </summary>
    public void CompletedNewGuid()
    {
        ObscuredPrefs.SetBool("六边形新手引导", true);
        _isHexagoNewGuid = true;
    }

   /// <summary>
   /// Opens the main view with the callback only when the guide flag is set; otherwise it returns
   /// without doing anything.
   /// </summary>
   public void StartGame(System.Action action)
    {
        if(_isHexagoNewGuid)
        {
            UI2048HexagonMainView.Show(action);
            return;
        }
    }

    public bool IsUnlockNewgame(int sorce)
    {
        return false;
    }

    public void Save()
    {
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

    /// <summary>
    /// Resets the target to 2 and the score to 0 and saves both, while the best score and level
    /// stay. The board is then reset through HexagonMgr before the score and target labels refresh.
    /// </summary>
    public void Restart()
    {
        _hexagoTagetNum = 2;
        ObscuredPrefs.SetInt(HexagonTagetNumkey, _hexagoTagetNum);

        _hexagoSorce = 0;
        PlayerPrefsSethexagonSorce();
        HexagonMgr.Instance.ResStart();

         UI2048HexagonMainView.Instance.UpdateSorce();
         UI2048HexagonMainView.Instance.UpdateTaget();
        
    }
}
