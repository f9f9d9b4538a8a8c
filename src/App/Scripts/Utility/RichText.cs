using UnityEngine;

namespace App.Scripts.Utility
{
    /// <summary>
    /// A text in a colour, as Unity's console rich text: ToString gives &lt;color=#RRGGBB&gt;text&lt;/color&gt;.
    /// </summary>
    public class RichText
    {
        private readonly string text;
        private readonly Color color;

        public RichText(string text, Color color)
        {
            this.text = text;
            this.color = color;
        }

        public override string ToString()
        {
            return $"<color=#{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}>{text}</color>";
        }

        private static int ToByte(float channel)
        {
            return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
        }
    }
}
