// Stand-in for DOTween (outside library, not served by NuGet): ease and loop enums and the callback delegates.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>Restart jumps back to the start each loop, Yoyo plays back and forth, Incremental goes on from the end.</summary>
    public enum LoopType
    {
        Restart, Yoyo, Incremental
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of Vector3 tweens (DOMove, DOScale...): named by src as a type argument only.</summary>
    public struct VectorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct NoOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct QuaternionOptions
    {
    }
}
