// Stand-in for the engine's script attributes: markers only, except RequireComponent and RuntimeInitializeOnLoadMethod.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Header, Tooltip and Range drop their arguments, and RequireComponent keeps a single type,
    /// lacking the engine's two- and three-type constructors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class ExecuteInEditMode : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t0) { m_Type0 = t0; }
    }

    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
