/*
 * Confirmation dialog for restarting the current game. Yes closes this dialog and the view that
 * opened it, then asks GameTypeMgr to restart; No closes only this dialog.
 */
using UnityEngine;

public class UIRestartView : UIInstance
{
    UIRestartViewBind _bind;

	private UIInstance _lastview;

	private GameType _gameType;

	public static void Show(UIInstance uIInstance,GameType gameType)
	{
		UIMgr.Show<UIRestartView>((obj) =>
		{
			obj._lastview = uIInstance;
			obj._gameType = gameType;
		});
	}

	public static void Close()
	{
		Close<UIRestartView>();
	}

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
		_bind = GetComponent<UIRestartViewBind>();
		_bind.YesBtn.onClick.AddListener(OnYesBtn);
		_bind.NoBtn.onClick.AddListener(OnNoBtn);
    }

	public override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnShow()
	{
		base.OnShow();
        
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
    
	
	void OnYesBtn()
	{
		OnClose();
		// When UIStopView opens this dialog, the caller is the pause panel, so Yes also dismisses
		// that panel before the restart.
		_lastview.OnClose();
		ResetStartGame();
    }

	void OnNoBtn()
	{
		OnClose();
	}

	public void ResetStartGame()
	{ 
		GameController.Instance.GameTypeMgr.Restart();
	}
}
