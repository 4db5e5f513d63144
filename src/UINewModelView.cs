/*
 * Pop-up announcing a newly unlocked game and showing the next game's icon from GameTypeMgr.
 * Continue only closes the pop-up. Play-new-game closes it and the view passed to Show, advances
 * the current game type to the configured next one and starts that game.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UINewModelView : UIInstance
{
	UINewModelViewBind _bind;
	/// <summary>
	/// The view that opened this pop-up; it is closed along with this one when the player picks the
	/// new game.
	/// </summary>
	private UIInstance _uIInstance;

	public static void Show(UIInstance uIInstance)
	{
		UIMgr.Show<UINewModelView>((obj) =>
		{
			obj._uIInstance = uIInstance;
		});
	}

	public static void Close()
	{
		Close<UINewModelView>();
	}

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
		_bind = GetComponent<UINewModelViewBind>();
		_bind.ContinuBtn.onClick.AddListener(OnContinuBtn);
		_bind.PlayNewGameBtn.onClick.AddListener(OnPlaynewgameBtn);
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnShow()
	{
		Debug.Log("UINewModelView.OnShow call");
		base.OnShow();
        AudiosMgr.Instance().PlaySound(SoundName.unlock);
        Init();
	}

	protected override void Disable()
	{
		base.Disable();
		UIUtility.Setactive(_bind.Effect, false);
	}

	protected override void Enable()
	{
		base.Enable();
		UIUtility.Setactive(_bind.Effect, true);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	private void Init()
	{
        UIUtility.SetSprite(_bind.GameSprite, EImagePath.icon, GameController.Instance.GameTypeMgr.GetNextgameUnlckSprite());
        _bind.GameSprite.SetNativeSize();
    }

	void OnContinuBtn()
	{
		OnClose();
	}

	void OnPlaynewgameBtn()
	{
		OnClose();
        _uIInstance.OnClose();  
        // The next type comes from the config of the type that is current before the switch, so
        // this read must come before SetCurGameType.
        var config=GameController.Instance.GameTypeMgr.GetLeveCustomConfig(GameController.Instance.GameTypeMgr.GetCurGameType());
		GameController.Instance.GameTypeMgr.SetCurGameType(config.Next);
		// CloseGame is handed to StartGame and closes both views again.
		GameController.Instance.GameTypeMgr.StartGame(CloseGame);
    }

	void CloseGame()
	{
		OnClose();
        _uIInstance.OnClose();
    }
}
