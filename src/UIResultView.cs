/*
 * End-of-round reward panel. Show stores the calling view, a callback and the score. OnShow fills
 * in the target icon, the number and the diamond reward for the current game type, plays the prize
 * sound and starts the delayed reveal of the no-reward button. Each of the three buttons closes
 * the panel and then passes the score to the callback. The two reward buttons first add diamonds
 * and refresh the caller's diamond display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIResultView : UIInstance
{
    UIResultViewBind _bind;

	/// <summary>
	/// The caller's UpdateDioman is invoked after diamonds are added, so that its displayed balance
	/// updates.
	/// </summary>
	private UIInstance _uiinstance;

	private Action<int> _action;

	/// <summary>
	/// Score from the finished round; it drives the icon, the number shown and the diamond reward.
	/// </summary>
	private int _sorce;

	public static void Show(UIInstance instance,Action<int> action,int sorce)
	{
		UIMgr.Show<UIResultView>((obj) =>
		{
			obj._uiinstance = instance;
			obj._action = action;
			obj._sorce = sorce;
		});
	}

	public static void Close()
	{
		Close<UIResultView>();
	}

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
		_bind = GetComponent<UIResultViewBind>();
		_bind.RewardBtn.onClick.AddListener(OnRewardBtn);
		_bind.DoubleRewardBtn.onClick.AddListener(OnDoubleRewardBtn);
		_bind.NoBtn.onClick.AddListener(OnNORewardBtn);
		
	}

	public override void OnClose()
	{
		base.OnClose();
	    // Leaves the no-reward button transparent and disabled, so each show starts with it hidden
	    // and the fade runs again.
	    _bind.NoBtn.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
        _bind.NoBtn.interactable = false;
    }

	protected override void OnShow()
	{
		Debug.Log("UIResultView.OnShow call");
		base.OnShow();
        Init();
        AudiosMgr.Instance().PlaySound(SoundName.prize);
        StartCoroutine(ShowNoBtn());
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

	/// <summary>
	/// The button is activated and made interactable at once, and its image keeps the alpha that
	/// OnClose left until, 3 s later, a 0.5 s tween raises it to 1.
	/// </summary>
	IEnumerator ShowNoBtn()
	{
		UIUtility.Setactive(_bind.NoBtn.gameObject, true);
		_bind.NoBtn.interactable = true;
		yield return new WaitForSeconds(3f);
		_bind.NoBtn.GetComponent<Image>().DOFade(1, 0.5f);

	}
    private void Init()
    {
	    var game = GameController.Instance.GameTypeMgr.GetCurGameType();
	    // n is the value derived from the score; the panel shows it as the target and passes it to
	    // GetUntil to pick the icon colour.
	    var n = Utility.GetObjectBallNum(_sorce);
    	    // A game type with no matching branch below leaves the icon, number and reward text as
    	    // the previous show set them.
    	    if (game == GameType.Game2048)
    	    {
		        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("Block{0}",Utility.GetBallColor(_sorce, Utility.GetUntil(n))));
		        _bind.TagetIcon.SetNativeSize();
		        _bind.TagetIcon.color = new Color(1f,1f,1f,1);
			        
			    // Values above 4096 are shortened with SwitchUnit, from the value n.
			    _bind.TagetNum.text = n > 4096 ? Utility.SwitchUnit(n) : n.ToString();
		        _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
                _bind.TagetIcon.transform.localScale = Vector3.one;
                _bind.TagetNum.transform.localScale = Vector3.one;
		    }
    	    else if (game == GameType.tieline)
    	    {
		        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.icon, string.Format("circular"));
		        _bind.TagetIcon.SetNativeSize();
		        // In this branch the icon is a fixed circle tinted with the computed colour
		        // instead of a sprite per colour, and it is drawn at twice its size.
		        _bind.TagetIcon.color = UIUtility.GetColorNum(Utility.GetBallColor(_sorce, Utility.GetUntil(n)));
		        _bind.TagetNum.text = n > 4096 ? Utility.SwitchUnit(n) : n.ToString();
		        _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
                _bind.TagetIcon.transform.localScale = Vector3.one * 2;
                _bind.TagetNum.transform.localScale = Vector3.one ;
		    }
    	    else if (game == GameType.card)
    	    {
			        // The arguments are constants, so the card icon and the 2048 label do not
			        // depend on the score; only the diamond count does.
			        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("Card{0}", Utility.GetBallColor(11, Utility.GetUntil(2048))));
			        _bind.TagetIcon.SetNativeSize();
                    _bind.TagetIcon.transform.localScale = Vector3.one*0.3f;
			        _bind.TagetIcon.color = new Color(1f,1f,1f,1);
			        
			        _bind.TagetNum.text = 2048.ToString();
                    _bind.TagetNum.transform.localScale = Vector3.one*2;
			        _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
		    }
    	    else if (game == GameType.zuma)
    	    {
		        
			        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("ball{0}", Utility.GetBallColor(_sorce, Utility.GetUntil(n))));
			        _bind.TagetIcon.SetNativeSize();
			        _bind.TagetIcon.color = new Color(1f,1f,1f,1);
			        _bind.TagetNum.text = n > 4096 ? Utility.SwitchUnit(n) : n.ToString();
			        _bind.TagetIcon.transform.localScale = Vector3.one*2;
                    _bind.TagetNum.transform.localScale = Vector3.one ;
			        _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
		    }
    	    else if (game == GameType.tetris)
    	    {
			        UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("Tetris{0}", Utility.GetBallColor(_sorce, Utility.GetUntil(n))));
			        _bind.TagetIcon.SetNativeSize();
			        _bind.TagetIcon.color = new Color(1f,1f,1f,1);
			        
			        _bind.TagetNum.text = n > 4096 ? Utility.SwitchUnit(n) : n.ToString();
                    _bind.TagetIcon.transform.localScale = Vector3.one;
                    _bind.TagetNum.transform.localScale = Vector3.one;
			        _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
		    }
           else if (game == GameType.hexagon)
            {
                // As in the card branch, the hexagon icon and label are fixed, and only the
                // diamond count follows the score.
                UIUtility.SetSprite(_bind.TagetIcon, EImagePath.num, string.Format("Hexagon{0}", 11));
                _bind.TagetIcon.SetNativeSize();
                _bind.TagetIcon.color = new Color(1f, 1f, 1f, 1);

                _bind.TagetNum.text = 2048.ToString();
                _bind.TagetIcon.transform.localScale = Vector3.one;
                _bind.TagetNum.transform.localScale = Vector3.one;
                _bind.DiomondCount.text = GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce).ToString();
            }

	}

	void OnRewardBtn()
	{
		// Single reward: the diamond count shown by Init is added unchanged.
		GameController.Instance.UserDateMgr.OnAddCurency(GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce), RewardTpye.Diomand);
		_uiinstance.UpdateDioman?.Invoke();
		OnClose();
		// The callback runs last, after the diamonds are added and the panel is closed.
		_action?.Invoke(_sorce);
    }

	void OnDoubleRewardBtn()
	{
		// Double reward adds twice that count; for example, a reward of 30 adds 60.
		GameController.Instance.UserDateMgr.OnAddCurency(GameController.Instance.GameTypeMgr.GetRewardDimandCount(_sorce) * 2, RewardTpye.Diomand);
		_uiinstance.UpdateDioman?.Invoke();
		OnClose();
		_action?.Invoke(_sorce);
	}

	void OnNORewardBtn()
	{
		OnClose();
		_action?.Invoke(_sorce);
	}
}
