// Stand-in for UnityEngine namespaces that the game names by a using only (Unity engine, not rebuilt).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Bindings
{
    /// <summary>Named by a using only.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NativeNameAttribute : Attribute
    {
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>Named by a using only.</summary>
    public class VisualElement
    {
    }
}
