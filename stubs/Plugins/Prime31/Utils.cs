// Stand-in for Prime31.Utils: logObject writes a readable dump of an object (lists, dictionaries, public fields and properties) to the log.
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        private const int MaxDepth = 4;

        /// <summary>Logs the object's contents.</summary>
        public static void logObject(object obj)
        {
            StringBuilder builder = new StringBuilder();
            Describe(obj, builder, 0);
            Debug.Log(builder.ToString());
        }

        private static void Describe(object obj, StringBuilder builder, int depth)
        {
            if (obj == null)
            {
                builder.Append("null");
                return;
            }
            if (obj is string || obj.GetType().IsPrimitive || obj is decimal || obj is Enum)
            {
                builder.Append(obj);
                return;
            }
            if (depth >= MaxDepth)
            {
                builder.Append(obj.GetType().Name);
                return;
            }
            IDictionary dictionary = obj as IDictionary;
            if (dictionary != null)
            {
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dictionary)
                {
                    builder.Append(first ? " " : ", ");
                    first = false;
                    builder.Append(entry.Key).Append(": ");
                    Describe(entry.Value, builder, depth + 1);
                }
                builder.Append(" }");
                return;
            }
            IEnumerable sequence = obj as IEnumerable;
            if (sequence != null)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in sequence)
                {
                    builder.Append(first ? " " : ", ");
                    first = false;
                    Describe(item, builder, depth + 1);
                }
                builder.Append(" ]");
                return;
            }
            Type type = obj.GetType();
            builder.Append(type.Name).Append(" {");
            bool firstMember = true;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                builder.Append(firstMember ? " " : ", ");
                firstMember = false;
                builder.Append(field.Name).Append(": ");
                Describe(field.GetValue(obj), builder, depth + 1);
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                builder.Append(firstMember ? " " : ", ");
                firstMember = false;
                builder.Append(property.Name).Append(": ");
                Describe(property.GetValue(obj, null), builder, depth + 1);
            }
            builder.Append(" }");
        }
    }
}
