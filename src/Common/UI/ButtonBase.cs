using UnityEngine.UI;

namespace App.Scripts.Custom.Common.UI
{
    /// <summary>
    /// The game's button; it works as Unity's Button.
    /// </summary>
    public class ButtonBase : Button
    {
    }
}
