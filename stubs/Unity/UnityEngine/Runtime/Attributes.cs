// Stand-in for Unity (UnityEngine): inspector and component attributes, UnityEngine.Scripting, UnityEngine.Rendering enums,
// UnityEngine.Assertions. Not the real engine.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)] public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep }
    public enum CompareFunction { NotEqual = 6 }
    [Flags] public enum ColorWriteMask { All = 15 }
}

// src imports UnityEngine.Assertions but calls nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
