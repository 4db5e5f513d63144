/*
 * A yes/no dialog. Show stores two callbacks and a message through UIMgr, OnShow writes the
 * message into the bound text, and each button closes the view before running its callback.
 */
using UnityEngine;

public class UICommView : UIInstance
{
    private UICommViewBind _bind;

    private System.Action _yesAction;

    private System.Action _noAction;
   
    private string _des;
    public static void Show(System.Action yesAction ,System.Action noAction,string des)
    {
        UIMgr.Show<UICommView>((obj) =>
        {
            obj._yesAction = yesAction;
            obj._noAction = noAction;
            obj._des = des;
        });
    }

    public static void Close()
    {
        UIMgr.Close<UICommView>();
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UICommViewBind>();
        
        // Button listeners are added here, when the view finishes loading, rather than on each
        // show.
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
        // Reads the message that Show's callback stored in the view.
        _bind.Des.text = _des;
    }

    private void OnYesBtn()
    {
        OnClose();
        // The view is closed before the callback runs, and a null callback is skipped.
        _yesAction?.Invoke();
    }
    

    private void OnNoBtn()
    {
        OnClose();
        _noAction?.Invoke();
    }
}
