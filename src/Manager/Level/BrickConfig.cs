using Shapes2D;
using UnityEngine;
using UnityEngine.Rendering;

namespace App.Scripts.Custom.Manager.Level
{
    public enum AnimType
    {
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
    }

    /// <summary>
    /// Shares its name with DOTween's LoopType, so files importing both namespaces must qualify it.
    /// </summary>
    public enum LoopType
    {
        Restart, //重复，graph做完一个动作后，回到起始位置，重新开始这个动作
        YoYo, //yoyo类的，会反方向再做一次
    }
}
