/*
 * Tracks the card mode's saved progress: current and best score, the target card value, a level, a
 * count of 2048 merges, and whether the tutorial is done. Init must run first. It reads each value
 * back from ObscuredPrefs, replaces bad negatives with defaults, and creates the item manager that
 * Save later uses. Gameplay code then calls AddSorce, UpdateTagetNum and the ShowRewardView
 * coroutine. Each writes its change to storage at once and refreshes UICardMainView, and the last
 * two also ask GameTypeMgr to unlock the next game type. Update saves the board and items every
 * 13th frame.
 */
using System;
using System.Collections;
using System.Numerics;
using Card;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Num2048;
using UnityEngine;
using UnityEngine.UI;


public class CardController
{
    private const string CardHistorySorceKey = "CardHistorySorceKey";
    /// <summary>
    /// Best score ever reached. Only AddSorce raises it, and Restart does not clear it.
    /// </summary>
    private BigInteger _cardHistorySorce;
    private const string CardSorcekey = "CardSorcekey";
    private const string CardTagetNumkey = "CardTagetNumkey";
    private BigInteger _cardSorce;
    /// <summary>
    /// The card value the player is aiming at. It starts at 7, and Restart sets it back to 7.
    /// </summary>
    private ObscuredInt _cardTagetNum;
    private string LeveCardKey = "LeveCardKey";
    
    private string CountCompund2048CardKey = "CountCompund2048CardKey";
    private ObscuredInt _level;
    private ObscuredInt _unlockSorceIndex;
    private ObscuredBool _iscardUnlockNewgame;
    private string IsCardUnlockNewgamekey = "IsCardUnlockNewgamekey";

    private ObscuredBool _isNewGuid;
    public BigInteger CardHistorySorce => _cardHistorySorce;
    private void PlayerPrefsSetCardHistorySorce()
    {
        Utility.PlayerPrefsSetBigInt(CardHistorySorceKey, _cardHistorySorce);
    }

    private BigInteger PlayerPrefsGetCardHistorySorce()
    {
        return Utility.PlayerPrefsGetBigInt(CardHistorySorceKey);
    }
    private void PlayerPrefsSetCardSorce()
    {
        Utility.PlayerPrefsSetBigInt(CardSorcekey, _cardSorce);
    }

    private BigInteger PlayerPrefsGetCardSorce()
    {
        return Utility.PlayerPrefsGetBigInt(CardSorcekey);
    }

    public ItemCardMgr ItemCardMgr;
    private ObscuredBool _isCardNewGuid;

    /// <summary>
    /// The two scores are read only when their key exists; otherwise they stay at zero. The int
    /// values use ObscuredPrefs defaults. A negative stored value falls back: scores to 0, target
    /// to 7, level to 1, merge count to 0. A level of 0 is kept.
    /// </summary>
    public void Init()
    {
        if (ObscuredPrefs.HasKey(CardSorcekey)) _cardSorce = PlayerPrefsGetCardSorce();
        _cardSorce = _cardSorce < 0  ? 0 : _cardSorce;
        if (ObscuredPrefs.HasKey(CardHistorySorceKey)) _cardHistorySorce = PlayerPrefsGetCardHistorySorce();
        _cardHistorySorce = _cardHistorySorce < 0  ? 0 : _cardHistorySorce;
        _cardTagetNum = ObscuredPrefs.GetInt(CardTagetNumkey, 7);
        _cardTagetNum = _cardTagetNum.GetDecrypted() < 0 ? 7 : _cardTagetNum.GetDecrypted();
        _level = ObscuredPrefs.GetInt(LeveCardKey, 1);
        _level = _level.GetDecrypted() < 0 ? 1 : _level.GetDecrypted();
        _countCompund2048 = ObscuredPrefs.GetInt(CountCompund2048CardKey, 0);
        _countCompund2048 = _countCompund2048.GetDecrypted() < 0 ? 0 : _countCompund2048.GetDecrypted();
        _iscardUnlockNewgame = ObscuredPrefs.GetBool(IsCardUnlockNewgamekey, false);
        ItemCardMgr = new ItemCardMgr();
        ItemCardMgr.Init();

        // This tutorial flag decides in StartGame whether the main view or the guide view opens.
        // The string key must match the one CompletedNewGuid writes.
        _isCardNewGuid = ObscuredPrefs.GetBool("纸牌新手引导", false);
    }

    public void AddSorce(int count)
    {
       
        // Negative amounts are refused, so the score only grows here; Restart is what sets it back
        // to 0.
        if (count < 0)
        {
            Debug.LogError(string.Format("Cant count < 0, use AddSorce"));
            return;
        }

        _cardSorce = _cardSorce + count;
        PlayerPrefsSetCardSorce();
        UICardMainView.Instance.UpdateSorce();
        // The best score follows the current one. With score 90 and best 100, adding 20 gives 110,
        // which exceeds 100, so best becomes 110 and is saved.
        if (_cardSorce > _cardHistorySorce)
        {
            _cardHistorySorce = _cardSorce;
            PlayerPrefsSetCardHistorySorce();
            UICardMainView.Instance.UpdateHistorySorce();
        }
    }

    public void PayComboSound(int index)
    {
      
        // Indexes 1 to 7 each play their own combo sound, and any other index plays nothing.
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
        
    }
    private void Addlevel(int level)
    {
        _level = _level + level;
        ObscuredPrefs.SetInt(LeveCardKey, _level);
    }

    /// <summary>
    /// The target is raised only when the reached card index is at or above it, so lower merges
    /// change nothing.
    /// </summary>
    public void UpdateTagetNum(int index)
    {
        if (index >= _cardTagetNum)
        {
            // Index 11 sets the target to the highest card on the board plus one. Any other index
            // gives index + 1; for example, target 7 and index 7 give 8.
            if (index == 11)
            {
                _cardTagetNum = CardMgr.Instance.GetMaxCard() + 1;
            }
            else
            {
                _cardTagetNum = index + 1;
            }

            ObscuredPrefs.SetInt(CardTagetNumkey, _cardTagetNum);
            UICardMainView.Instance.UpdateTaget();

            int nextMaxIndex = GameController.Instance.GameTypeMgr.CurUnlockSorceIndex();

            GameType cuGameType = GameController.Instance.GameTypeMgr.GetCurGameType();
            GameType nextGameType = GameController.Instance.GameTypeMgr.GetLeveCustomConfig(cuGameType).Next;
            // && stops at the first false test, so TryUnlockgame is called only when the index
            // reaches GameTypeMgr's current unlock index. The new-mode view shows only if that
            // unlock succeeds.
            if (index>= nextMaxIndex&&GameController.Instance.GameTypeMgr.TryUnlockgame(nextGameType))
            {
                UINewModelView.Show(UICardMainView.Instance);
            }
        }
    }

    private ObscuredInt _countCompund2048;
    public ObscuredInt CountCompund2048 => _countCompund2048;
    /// <summary>
    /// This is a coroutine, so a MonoBehaviour must start it. The one-second wait comes before the
    /// target, background and counter change.
    /// </summary>
    public IEnumerator ShowRewardView(int sorce)
    {
        yield return new WaitForSeconds(1);
       
           
                _cardTagetNum = CardMgr.Instance.GetMaxCard() + 1;
                ObscuredPrefs.SetInt(CardTagetNumkey, _cardTagetNum);
                UICardMainView.Instance.UpdateTaget();
                UIUtility.Setactive(CardMgr.Instance.Bg2048.gameObject, false);
                AudiosMgr.Instance().PlaySound(SoundName.prize);
              // The merge counter is raised and saved before the result view opens, so the view
              // gets the new count, with UnLockNewgame as its callback.
              _countCompund2048++;
              ObscuredPrefs.SetInt(CountCompund2048CardKey, _countCompund2048);
              UIResultView.Show(UICardMainView.Instance,UnLockNewgame,_countCompund2048);
    }

    /// <summary>
    /// Adds one level, then makes the same unlock test as UpdateTagetNum on the value the result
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
            UINewModelView.Show(UICardMainView.Instance);
           
        }
    }

    public void CompletedNewGuid()
    {
        // The flag is stored before the field is set, using the same key Init reads.
        ObscuredPrefs.SetBool("纸牌新手引导",true);
        _isCardNewGuid = true;
    }

    public void StartGame( Action action)
    {
        if (_isCardNewGuid)
        {
             // Only this branch passes the action on; the guide view opens without it.
             UICardMainView.Show(action);
        }
        else
        {
            UICardGuidView.Show();
        }
    }

    public void UpdateHistorySocre(long sorce)
    {
        
    }

    public void UpdateTagetnum(int index)
    {
        
        
    }

    public ObscuredBool IsCardNewGuid => _isCardNewGuid;

    private void ShowRewarView(int curNum)
    {
    }

    private void UnLocknewGame(int sorce)
    {
    }

    public bool IsUnlockNewgame(int sorce)
    {

        return false;
    }
    public BigInteger CardSorce => _cardSorce;
    public ObscuredInt CardTagetNum => _cardTagetNum;
    public ObscuredInt Level => _level;

    public void Update()
    {
        // Saving every 13th frame limits writes, but changes since the last save can be lost on a
        // crash.
        if (Time.frameCount % 13 == 0)
        {
            Save();
        }
    }

    public void Save()
    {
        // CardMgr may not exist yet, hence the null check. ItemCardMgr has no check, so Init must
        // have run first.
        CardMgr.Instance?.Save();
       
        ItemCardMgr.SaveItemDate();
    }
    public bool IsGameFail()
    {
        // With no card manager there is no board to judge, so the game counts as not failed.
        if (CardMgr.Instance == null)
        {
            return false;
        }

        if (CardMgr.Instance.CheckFail())
        {
            return true;
        }
         
        
        return false;
    }

    public void FailAni()
    {
        // Needs CardMgr to exist; unlike IsGameFail, this method has no null check.
        CardMgr.Instance.FailShowAni();
    }

    public void ShowfailView()
    {
    }

    public void UpdateTagetNum()
    {
    }


    public bool TryUseItem(ItemType itemType)
    {
        return UICardMainView.Instance.TryUsetItem(itemType);
    }

    public void UseSociorIteme()
    {
        UICardMainView.Instance.OnScissorBtn();
    }

    public void UseUniverCardItem()
    {
        UICardMainView.Instance.OnUniversalCardBtn();
    }

    public void Restart()
    {
        // The target goes back to the same 7 that Init uses as a default. The board is reset
        // before the score is zeroed and saved, and the best score is left as it is.
        _cardTagetNum = 7;
        ObscuredPrefs.SetInt(CardTagetNumkey, _cardTagetNum);
        UICardMainView.Instance.UpdateTaget();
        CardMgr.Instance.OnRestart();
        _cardSorce = 0;
        PlayerPrefsSetCardSorce();
        UICardMainView.Instance.UpdateSorce();
    }

    public void GiveRestart()
    {
    }

    public void OnReturnHome()
    {
    }
}
