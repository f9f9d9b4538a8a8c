using System.ComponentModel;
using App.Scripts.Custom.Manager.Data;
using App.Scripts.Custom.Manager.Localization.Data;
using App.Scripts.Custom.Manager.Pool;
using Cysharp.Threading.Tasks;
using I2.Loc;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Localization
{
    public enum I2Language
    {
        /// <summary>
        /// The Description text carries the spaced language name, e.g. "Chinese (Simplified)",
        /// which differs from the member name.
        /// </summary>
        [Description("English")]
        English,
        [Description("Chinese (Simplified)")]
        ChineseSimplified,
    }
}
