// Stand-in for the Glide tweening library, which no package registry serves: only the members
// that the game calls, written from its callers.
using System;
using System.Reflection;

namespace Glide
{
    /// <summary>
    /// One public property or field of a tween's target, found by name.
    /// </summary>
    public class GlideInfo
    {
        private readonly object _target;
        private readonly PropertyInfo _property;
        private readonly FieldInfo _field;
        private readonly Type _type;

        public string PropertyName { get; private set; }

        public GlideInfo(object target, string property, bool writeRequired = true)
        {
            _target = target;
            PropertyName = property;
            Type targetType = target.GetType();
            _property = targetType.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
            _field = _property == null ? targetType.GetField(property, BindingFlags.Public | BindingFlags.Instance) : null;

            if (_property == null && _field == null)
                throw new Exception(string.Format("'{0}' has no public property or field '{1}'", targetType.Name, property));
            if (writeRequired && _property != null && !_property.CanWrite)
                throw new Exception(string.Format("'{0}.{1}' cannot be written", targetType.Name, property));

            _type = _property != null ? _property.PropertyType : _field.FieldType;
            if (!ValidatePropertyType(_type))
                throw new InvalidCastException(string.Format("'{0}.{1}' is a {2}, which cannot be tweened", targetType.Name, property, _type.Name));
        }

        protected virtual bool ValidatePropertyType(Type type)
        {
            return type.IsPrimitive && type != typeof(bool) && type != typeof(char) || type == typeof(decimal);
        }

        public object Value
        {
            get { return _property != null ? _property.GetValue(_target) : _field.GetValue(_target); }
            set
            {
                object converted = _type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, _type);
                if (_property != null) _property.SetValue(_target, converted);
                else _field.SetValue(_target, converted);
            }
        }
    }
}
