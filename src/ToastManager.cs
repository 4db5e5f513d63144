/// <summary>
/// The ad code's toasts; they are shown as the game's own tips (TipsMgr.ShowTip).
/// </summary>
public class ToastManager
{
    public static readonly ToastManager Instance = new ToastManager();

    public void ShowToast(string message)
    {
        SingBase<TipsMgr>.Instance.ShowTip(message);
    }
}
