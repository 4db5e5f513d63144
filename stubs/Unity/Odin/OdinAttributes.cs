// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector-only label attributes that src/ uses; they
// change nothing at run time. Not the real library.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LabelWidthAttribute : Attribute
    {
        public LabelWidthAttribute(float width) { }
    }
}
