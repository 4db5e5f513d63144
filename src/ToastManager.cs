using UnityEngine;

/// <summary>
/// The ad code's debug toasts; they go to the log, not to the player's tip line.
/// </summary>
public class ToastManager
{
    public static readonly ToastManager Instance = new ToastManager();

    public void ShowToast(string message)
    {
        Debug.Log(message);
    }
}
