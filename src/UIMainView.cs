/*
 * Home screen that lists one UIGameTypeView tile per entry in GameTypeMgr.Games, with start,
 * more-games and settings buttons. OnLoadFinish builds the list asynchronously through Loadgame.
 * Each later show calls UpdateGame, which refreshes lock icons and adds tiles for game types not
 * yet in _games. Showing the view starts the home music, and closing it stops the music.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Timer = System.Threading.Timer;

public class UIMainView : UIInstance
{
    public static UIMainView Instance;
    UIMainViewBind _bind;

	/// <summary>
	/// Maps each game type to its tile; Dictionary.Add throws on a repeated key, and the check
	/// inside UpdateGame's load callback avoids that.
	/// </summary>
	Dictionary<GameType,UIGameTypeView> _games=new Dictionary<GameType, UIGameTypeView>();
	private Action _action;

    private bool _isInit;

	/// <summary>
	/// The action runs at the start of every OnShow, before the list is refreshed.
	/// </summary>
	public static void Show(Action action=null )
	{
		UIMgr.Show<UIMainView>((obj) =>
		{
			obj._action = action;
		});
	}

	public static void Close()
	{
		Close<UIMainView>();
	}

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
		Instance = this;
		_bind = GetComponent<UIMainViewBind>();
    _bind.SetBtn.onClick.AddListener(OnSetBtn);
		_bind.StartBtn.onClick.AddListener(OnStartBtn);
		_bind.MoreBtn.onClick.AddListener(OnMoreBtn);
		Loadgame();
    }

	public override void OnClose()
	{
		base.OnClose();
		AudiosMgr.Instance().ChangeBGMStatus(false);
	}

	protected override void OnShow()
	{
		base.OnShow();
		_action?.Invoke();
        Init();
		AudiosMgr.Instance().ChangeBGMStatus(true);
		AudiosMgr.Instance().PlayBGM(BgmName.background_home);
        // Set after Init, so the first show skips UpdateGame and relies on Loadgame; every later
        // show runs UpdateGame.
        _isInit = true;

	}

	protected override void Disable()
	{
		base.Disable();
	}

	protected override void Enable()
	{
		base.Enable();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	private void Init()
	{
        if (_isInit)
        {
            UpdateGame();
        }
	}

    private   void Loadgame()
    {
	    var games = GameController.Instance.GameTypeMgr.Games;
	    // The prefab loads asynchronously, and the tiles are created in the callback, one for each
	    // key of the dictionary captured before the load.
	    ResourcesDatabase.Load("ui/prefabs/UiGameView.prefab", (obj) =>
	    {
		    var game = games.Keys.ToList();
		    for (int i = 0; i < game.Count; i++)
		    {
			    var g = Instantiate(obj) as GameObject;
			    g.transform.SetParent(_bind.GameTranform);
			    g.transform.localScale = Vector3.one;
			    g.GetComponent<UIGameTypeView>().GameType = game[i];
			    g.GetComponent<UIGameTypeView>().Game = games[game[i]];
			    g.GetComponent<UIGameTypeView>().SetIcon();
			    _games.Add(game[i], g.GetComponent<UIGameTypeView>());
		    }
	    });
    }

    public void UpdateGame()
    {
        var games = GameController.Instance.GameTypeMgr.Games;

		var gamekeys = games.Keys.ToList();
        for (int i = 0; i < gamekeys.Count; i++)
        {
            if (_games.ContainsKey(gamekeys[i]))
            {
                // Only a locked state is copied onto the tile's Game before its icon is redrawn;
                // entries that are not locked leave the tile unchanged.
                if (games[gamekeys[i]].Islock)
                {
                    _games[gamekeys[i]].Game.Islock = true;
                    _games[gamekeys[i]].SetIcon();
                }
                
            }
            else
            {
                Debug.Log("&&&&"+i);
                // A copy of i, so that each load callback reads the index of its own loop pass.
                var k = i;
                ResourcesDatabase.Load("ui/prefabs/UiGameView.prefab",(obj) =>
                {
                    if (_games.ContainsKey(gamekeys[k])) return; // an earlier show's load added it
                    var g = Instantiate(obj) as GameObject;
                    g.transform.SetParent(_bind.GameTranform);
                    g.transform.localScale = Vector3.one;
                    g.GetComponent<UIGameTypeView>().GameType = gamekeys[k];
                    g.GetComponent<UIGameTypeView>().Game = games[gamekeys[k]];
                    g.GetComponent<UIGameTypeView>().SetIcon();
                    _games.Add(gamekeys[k], g.GetComponent<UIGameTypeView>());
                    Debug.Log("***" + i);
                });
                
                
            }
        }
    }

    void OnStartBtn()
	{
		// Forces a garbage collection before a game starts.
		GC.Collect();
		// OnClose is passed as the callback, so the home screen closes when StartGame invokes it.
		GameController.Instance.GameTypeMgr.StartGame(OnClose);
	}

	void OnMoreBtn()
	{
		OnClose();
		UIMoreView.Show();
	}

    void OnSetBtn()
    {
        UIsetView.Show();
    }
}
