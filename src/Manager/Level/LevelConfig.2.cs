using App.Scripts.Custom.Manager.Data;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;

namespace App.Scripts.Custom.Manager.Level
{
    /// <summary>
    /// Takes no arguments, so listeners learn only that the level ended.
    /// </summary>
    public delegate void OnLevelFinished();
}
