/*
 * Secondary menu whose only wired control, the return button, closes the menu and reopens
 * UIMainView.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMoreView : UIInstance
{
	UIMoreViewBind _bind;

	public static void Show()
	{
		UIMgr.Show<UIMoreView>();
	}

	public static void Close()
	{
		Close<UIMoreView>();
	}

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
		_bind = GetComponent<UIMoreViewBind>();
		_bind.ReturnBtn.onClick.AddListener(OnReturnBtn);
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnShow()
	{
		Debug.Log("UIMoreView.OnShow call");
		base.OnShow();
        Init();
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

    }

	void OnReturnBtn()
	{
		// Closes first and then shows the home screen, whose OnShow restarts the home music that
		// UIMainView.OnClose stopped.
		OnClose();
		UIMainView.Show();
	}
}
