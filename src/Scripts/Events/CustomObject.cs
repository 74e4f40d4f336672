using System;

namespace Assets.Scripts.Events
{
    /// <summary>
    /// The payload of an event or a button command.
    /// </summary>
    public class CustomObject
    {
        public static readonly CustomObject Empty = new CustomObject(null);

        private readonly object _value;

        public CustomObject(object value)
        {
            _value = value;
        }

        /// <summary>
        /// The payload as T, or default when it is not a T. Asked for a Type, a payload that is not
        /// itself a Type answers with its own type, so one predicate can tell senders apart.
        /// </summary>
        public T GetValue<T>()
        {
            if (_value is T)
            {
                return (T)_value;
            }
            if (typeof(T) == typeof(Type) && _value != null)
            {
                return (T)(object)_value.GetType();
            }
            return default(T);
        }
    }
}
