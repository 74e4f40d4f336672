// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): reads and writes a target's field or property by name.
using System;
using System.Reflection;

namespace Holoville.HOTween.Core
{
    /// <summary>A named field or property of a target object (public or not, declared on its type or a base type).</summary>
    internal sealed class MemberAccessor
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly PropertyInfo _property;
        private readonly FieldInfo _field;

        private MemberAccessor(PropertyInfo property, FieldInfo field)
        {
            _property = property;
            _field = field;
        }

        internal Type ValueType
        {
            get { return _property != null ? _property.PropertyType : _field.FieldType; }
        }

        /// <summary>Finds the member, nearest type first; null when the target has no readable and writable member of that name.</summary>
        internal static MemberAccessor Find(object target, string name)
        {
            if (target == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, Flags);
                if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    return new MemberAccessor(property, null);
                }
                FieldInfo field = type.GetField(name, Flags);
                if (field != null && !field.IsInitOnly && !field.IsLiteral)
                {
                    return new MemberAccessor(null, field);
                }
            }
            return null;
        }

        internal object Get(object target)
        {
            return _property != null ? _property.GetValue(target, null) : _field.GetValue(target);
        }

        internal void Set(object target, object value)
        {
            if (_property != null)
            {
                _property.SetValue(target, value, null);
            }
            else
            {
                _field.SetValue(target, value);
            }
        }
    }
}
