using UnityEngine.UI;

namespace TaskMoney
{
    /// <summary>
    /// The home screen's money buttons; clicked like any Button (onClick).
    /// </summary>
    public class TELRAVIKButton : Button
    {
    }
}
