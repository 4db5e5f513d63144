/*
 * Tracks which mini-game is current, which games the player has reached, and the tables that give
 * each game's diamond counts. Init loads the level tables and LeveCustomConfig rows, restores the
 * current type from ObscuredPrefs, fills a pool with the Sorce prefab and then reads or seeds the
 * saved game list. The tables must be loaded before ReadGameData runs. Most other methods switch
 * on _type and forward to the matching controller in GameController.Instance, and SaveGameData
 * writes the records in _games back as a JSON list.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using LitJson;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zuma;

/// <summary>
/// One row of LeveCustomConfig: Type is the game the row describes, Next is the game TryUnlockgame
/// adds after it, and the other fields are read by the GameTypeMgr accessors.
/// </summary>
public class LeveCustomConfig: Conditionable
{
    public int Id;
    public GameType Type;
    [LabelText("解锁了那个游戏"), LabelWidth(120)]
    public GameType Next;
    [LabelText("游戏名字"), LabelWidth(120)]
    public string CustomName;
    [LabelText("游戏标头"), LabelWidth(120)]
    public string CustomSprite;
    [LabelText(" 解锁标图"), LabelWidth(120)]
    public string LunckSprite;
    [LabelText("解锁的合成量"), LabelWidth(120)]
    public int LunckSorce;
    [LabelText("谁解锁我"), LabelWidth(120)]
    public GameType UnlockType;
}
 public    class GameTypeMgr
    {
        /// <summary>
        /// ObscuredPrefs key under which SetCurGameType stores the current type as an int.
        /// </summary>
        private const string curGameNameKey = "CurGameNameKey";
        private  GameType _type;
        
        private TableT<LevelConfig>  _levelConfigs;
        private TableT<LeveTielineConfig>  _leveTielineConfig;
        private TableT<LevelConfig>  _levelCardConfigs;
        private TableT<LevelConfig>  _levelZumaConfigs;
        private TableT<LevelConfig>  _levelTetrisConfigs;
        private TableT<LevelConfig>  _levelHexagonConfigs;
        
        
        private  TableT<LeveCustomConfig>  _leveCustomConfig;
        //所有游戏的状态
        private    Dictionary<GameType,Game> _games;
        public void Init()
        {
            _games=new Dictionary<GameType,Game>();
            // Falls back to zuma when no type has been saved yet.
            _type =(GameType)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(curGameNameKey, (int)GameType.zuma);

            _leveTielineConfig=TableDatabase.Load<LeveTielineConfig>("LeveTielineConfig");
            _levelConfigs = TableDatabase.Load<LevelConfig>("LeveConfig");
            _levelCardConfigs = TableDatabase.Load<LevelConfig>("LeveCardConfig");
            _levelZumaConfigs = TableDatabase.Load<LevelConfig>("LeveZumaConfig");
            _levelTetrisConfigs = TableDatabase.Load<LevelConfig>("LeveTetrisConfig");
            _levelHexagonConfigs = TableDatabase.Load<LevelConfig>("LeveHexagonConfig");
            
            
            _leveCustomConfig = TableDatabase.Load<LeveCustomConfig>("LeveCustomConfig");
            // Loads the prefab asynchronously and hands it to PoolMgr to pre-build a pool of 10.
            ResourcesDatabase.Load("ui/prefabs/Game2048/Sorce.prefab",(i)=>    { SingBase<PoolMgr>.Instance.InitPool(PoolType.sorce, i as GameObject, 10);});
            // Must run last: seeding a new save calls GetLeveCustomConfig, which needs the table
            // loaded above.
            ReadGameData();
        }
        
        public void ShowExpreeAd()
        {
            
        }
        
        //获取游戏类型
        public GameType GetCurGameType()
        {
            return _type;
        }
        
        
      /// <summary>
      /// 获取2048消耗
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
        private int GetNum2048Diomand(int index)
        {
            // Scans every row in table order and keeps the Diamond of the last row whose
            // TagetSroceIndex is at or below index. With rows at 0, 5 and 10 giving 1, 2 and 3,
            // index 7 gives 2 and index 12 gives 3; an index below every row, or an empty table,
            // gives 0. Only table order decides, so rows must be sorted by TagetSroceIndex for
            // this to act as a tier lookup.
            var diamond = 0;
            foreach (var tem in _levelConfigs)
            {
                if (index >= tem.TagetSroceIndex)
                {
                    diamond = tem.Diamond;
                }
            }
            return diamond;
        }
        
        /// <summary>
        /// 获取连连看的通关消耗
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetTielineDiomand(int index)
        {
            // Same last-matching-row scan as the 2048 lookup, over the tieline table.
            var diamond = 0;
            foreach (var tem in _leveTielineConfig)
            {
                if (index >= tem.TagetSroceIndex)
                {
                    diamond = tem.Diamond;
                }
            }
            return diamond;
        }
        
        /// <summary>
        /// 获取翻牌的通关消耗
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetCardDiomand(int index)
        {
             // The last row at or below index, so a count past the table keeps the last row's diamonds.
             return _levelCardConfigs.GetSectionEqualOrLess(index).Diamond;
        }
        
        /// <summary>
        /// 获取祖玛的通关消耗
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetZumaDiomand(int index)
        {
            // Same scan over the zuma table.
            var diamond = 0;
            foreach (var tem in _levelZumaConfigs)
            {
                if (index >= tem.TagetSroceIndex)
                {
                    {
                        diamond = tem.Diamond;
                    }
                }
            }
            return diamond;
        }
        
        /// <summary>
        /// 获取俄罗斯方块的通关消耗
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetTetrisDiomand(int index)
        {
            
            // Same scan over the tetris table.
            var diamond = 0;
            foreach (var tem in _levelTetrisConfigs)
            {
                if (index >= tem.TagetSroceIndex)
                {
                    {
                        diamond = tem.Diamond;
                    }
                }
            }
            
            return diamond;
        }
        private int GetHexagonDiomand(int index)
        {
            return _levelHexagonConfigs.GetSection(index).Diamond;
        }
        
        
        /// <summary>
        /// 通关消耗的钻石
        /// </summary>
        /// <returns></returns>
        public int GetRewardDimandCount(int index)
        {
            // Picks the lookup for the current type; any type not listed gives 0.
            if (_type == GameType.Game2048)
            {
                return GetNum2048Diomand(index);
            }
            
            if (_type == GameType.tieline)
            {
                return GetTielineDiomand(index);
            }        
            
            if (_type == GameType.card)
            {
                return GetCardDiomand(index);
            }       
            
            if (_type == GameType.zuma)
            {
                return GetZumaDiomand(index);
            }      
            if (_type == GameType.tetris)
            {
                return GetTetrisDiomand(index);
            }    
            if (_type == GameType.hexagon)
            {
                return GetHexagonDiomand(index);
            }
            
            
            return 0;
        }
        
        /// <summary>
        /// 添加游戏
        /// </summary>
        /// <param name="gameType"></param>
        /// 
        public void AddGame(GameType gameType)
        {
            // A type seen for the first time gets a record with Islock false and its config row;
            // calling again for a type already present sets its Islock to true. Nothing is saved
            // here, so SaveGameData must follow to persist it.
            if (!_games.ContainsKey(gameType))
            {
                _games.Add(gameType,new Game(){Islock=false,Type = gameType, LeveCustomConfig = GetLeveCustomConfig(gameType)});
            }
            else
            {
                _games[gameType].Islock = true;
            }
        }

        public LeveCustomConfig GetLeveCustomConfig(GameType gameType)
        {
           // Returns the first row whose Type matches, or null when none does; GetGameName,
           // GetLunckSorce, GetLunckType, TryUnlockgame and GetNextgameUnlckSprite dereference the
           // result, so they need a row for every type they are given.
           foreach (var item in _leveCustomConfig)
           {
               if (item.Type==gameType)
               {
                   return item;
               }
           }
           return null;
        }
        
        public void SaveGameData()
        {
            // Only the values are stored; ReadGameData rebuilds the keys from each record's Type.
            string listAsString = JsonMapper.ToJson(_games.Values.ToList());  
            ObscuredPrefs.SetString(gameDatakey,listAsString);
        }
        
        string gameDatakey= "gameDatakey";
        private void ReadGameData()
        {
            //已有存档
            if (ObscuredPrefs.HasKey(gameDatakey))
            {
                // When the saved list holds the same Type twice, the first record is kept and
                // later ones are dropped.
                _games.Clear();
                var temlist =    JsonMapper.ToObject<List<Game>>(ObscuredPrefs.GetString(gameDatakey));
                for (var index = 0; index < temlist.Count; index++)
                {
                    var element = temlist[index];
                    if (!_games.ContainsKey(element.Type))
                    {
                        _games.Add(element.Type,element);
                    }
                }
            }
            else
            {
                // First run: the save starts empty, then zuma is added with Islock true and
                // tieline with Islock false, saving after each step.
                _games.Clear();
                SaveGameData();
                if (!_games.ContainsKey(GameType.zuma))
                {
                    _games.Add(GameType.zuma, new Game() {Type = GameType.zuma, Islock = true,  LeveCustomConfig = GetLeveCustomConfig(GameType.zuma) });
                }
                SaveGameData();
                if (!_games.ContainsKey(GameType.tieline)) 
                {
                    _games.Add(GameType.tieline, new Game() {Type = GameType.tieline, Islock = false, LeveCustomConfig = GetLeveCustomConfig(GameType.tieline) });
                }
                SaveGameData();

            }
        }
        
        
        
        //获取游戏名字
        public string GetGameName(GameType gameType)
        {
            return GetLeveCustomConfig(gameType).CustomName;
        }
        
        //游戏解锁需要的合成量
        public int GetLunckSorce(GameType gameType)
        {
            return GetLeveCustomConfig(gameType).LunckSorce;
        }
        //谁解锁该游戏
        public GameType GetLunckType(GameType gameType)
        {
            return GetLeveCustomConfig(gameType).UnlockType;
        }
        
        public Dictionary<GameType, Game> Games
        {
            get => _games;
        }
        
        public bool TryUnlockgame(GameType gameType )
        {
            // Succeeds only for a game already in _games whose Islock is false. It then adds the
            // Next game with Islock false, unless Next is GameType.Null or already present, sets
            // this game's Islock to true and saves, so a second call for the same game returns
            // false. If tieline's row named card as Next, unlocking tieline would add card and
            // then flip tieline.
            if (_games.ContainsKey(gameType)&&!_games[gameType].Islock)
            {
                var temG= GetLeveCustomConfig(gameType).Next;
                if (temG!= GameType.Null)
                {
                    if (!_games.ContainsKey(temG))
                    {
                        _games.Add(temG,new Game() {Type=temG,Islock = false , LeveCustomConfig = GetLeveCustomConfig(temG)});
                    }
                    
                }
                
                _games[gameType].Islock = true;
                SaveGameData();
                return true;
            }
            return false;
        }

        public bool IsFail()
        {
            // zuma and hexagon are not checked and report false, as does any other type.
            if (_type==GameType.Game2048)
            {
                return GameController.Instance.Num2048Controller.IsGameFail();
            }
            
            if (_type==GameType.tieline)
            {
                return GameController.Instance.TieLieController.IsGameFail();
            }
            if (_type == GameType.card)
            {
                return GameController.Instance.CardController.IsGameFail();
            }
            if (_type == GameType.tetris)
            {
                return GameController.Instance.TetrisController.IsGameFail();
            }
            
            return false;
        }

        public bool IsCanUserItem(ItemType itemType)
        {
            if (_type==GameType.Game2048)
            {
                // Both the general check and the per-item count check must pass; only 2048 and
                // tieline can use items here.
                return GameController.Instance.Num2048Controller.Item2048Mgr.IsCanUseItem()
                       && GameController.Instance.Num2048Controller.Item2048Mgr.IsCanuseItemCount(itemType);
            }
            if (_type==GameType.tieline)
            {
                return GameController.Instance.TieLieController.ItemTielineMgr.IsCanUseItem()
                       &&GameController.Instance.TieLieController.ItemTielineMgr.IsCanuseItemCount(itemType);
            }
            return false;
        }
        
        public void SetBgImage(GameType gameType)
        {
            
            
            // Draws on the Image of the Loading object's first child, so that child must carry an
            // Image; a type with no case leaves the sprite as it was.
            var panelImage=  GameController.Instance.UiMgrBind.Loading.transform.GetChild(0).GetComponent<Image>();
            
            switch (gameType)
            {
      
                case GameType.Game2048:
                {
                     UIUtility.SetSprite(panelImage, EImagePath.icon, "HomeBg",false);
                }
                    break;
                case GameType.tieline:
                {
                    UIUtility.SetSprite(panelImage, EImagePath.icon, "2048ConnectBg",false);
                }
                    break;
                case GameType.card:
                {
                    UIUtility.SetSprite(panelImage, EImagePath.icon, "2048Card_Bg",false);
                }
                    break;
                case GameType.tetris:
                {
                   
                    UIUtility.SetSprite(panelImage, EImagePath.icon, "Bg",false);
                }
                    break;
                case GameType.zuma:
                {
                    UIUtility.SetSprite(panelImage, EImagePath.icon, "2048ZuMa_Bg",false);
                }
                    break;
                case GameType.hexagon:
                {
                    UIUtility.SetSprite(panelImage, EImagePath.icon, "zumaBg",false);
                }
                    break;
            }
            
        }
        
        public void FailAni()
        {
            // Only 2048, tieline, card and tetris have a fail animation; other types do nothing.
            if (_type==GameType.Game2048)
            {
                GameController.Instance.Num2048Controller.FailAni();
            }
            if (_type==GameType.tieline)
            {
                GameController.Instance.TieLieController.FailAni();
            }
            if (_type==GameType.card)
            {
                GameController.Instance.CardController.FailAni();
            }
            if (_type==GameType.tetris)
            {
                    GameController.Instance.TetrisController.FailAni();
            }
        }

        public void SetCurGameType(GameType type)
        {
            // Persisted at once so Init restores the same game on the next launch.
            _type = type;
            ObscuredPrefs.SetInt(curGameNameKey, (int) _type);
        }
        
        public void StartGame(Action action)
        {
            
            // The background is set before the view is shown; action is handed to that view or
            // controller rather than run here, and an unlisted type shows nothing.
            GameController.Instance.GameTypeMgr.SetBgImage(_type);
            
            switch (_type)
            {
                case GameType.Game2048:
                {
                    Num2048.UI2048MainView.Show(action);
                }
                    break;
                case GameType.tieline:
                {
                    GameController.Instance.TieLieController.StartGame(action);
                }
                    break;
                case GameType.card:
                {
                    GameController.Instance.CardController.StartGame(action);
                }
                    break;
                case GameType.zuma:
                {
                    Zuma.UIZumaMainView.Show(action);
                }
                    break;case GameType.hexagon:
                {
                    hexagon.UI2048HexagonMainView.Show(action);
                }
                    break;case GameType.tetris:
                {
                    Tetris.UITetrisView.Show(action);
                }
                    break;
            }
        }
        
        
        public void GiveRestart()
        {
            // Covers the same four types as FailAni; zuma and hexagon are skipped.
            if (_type==GameType.Game2048)
            {
                GameController.Instance.Num2048Controller.GiveRestart();
            }
            
            if (_type==GameType.tieline)
            {
                GameController.Instance.TieLieController.GiveRestart();
            }
            if (_type==GameType.card)
            {
                GameController.Instance.CardController.GiveRestart();
            }
            if (_type==GameType.tetris)
            {
                GameController.Instance.TetrisController.GiveRestart();
            }
        }
        
        
                
        public void Restart()
        {
            // Unlike GiveRestart, this reaches all six game types.
            if (_type==GameType.Game2048)
            {
                GameController.Instance.Num2048Controller.Restart();
            }
            
            if (_type==GameType.tieline)
            {
                GameController.Instance.TieLieController.Restart();
            }
            if (_type==GameType.card)
            {
                GameController.Instance.CardController.Restart();
            }
            if (_type==GameType.zuma)
            {
                GameController.Instance. ZumaController.Restart();
            }
            if (_type==GameType.tetris)
            {
                GameController.Instance.TetrisController.Restart();
            }
            
            if (_type==GameType.hexagon)
            {
                GameController.Instance. HexagonController.Restart();
            }
            
        }


        public int CurUnlockSorceIndex()
        {
            // LunckSorce from the current game's own config row.
            return GetLunckSorce( _type);
        }
        
        public string GetNextgameUnlckSprite()
        {
           // Gives the unlock sprite of the game that follows the current one; when Next is
           // GameType.Null there is no such game and no sprite name.
           var temt= GetLeveCustomConfig(_type).Next;
           if (temt!=GameType.Null)
           {
               return GetLeveCustomConfig(temt).LunckSprite;
           }
            
            return "";
        }
        
    }
