// Stand-in for UniWeb's HTTP.JsonSerializer: JSON text to plain .NET values (Decode) and back to compact JSON text (Encode).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace HTTP
{
    /// <summary>
    /// Decode gives Dictionary&lt;string, object&gt; for objects (fields in order), List&lt;object&gt; for
    /// arrays, double for numbers, string, bool and null; malformed text gives null.
    /// Encode writes such values (and other numbers, dictionaries and sequences) as compact JSON.
    /// </summary>
    public static class JsonSerializer
    {
        public static object Decode(string text)
        {
            return ToPlain(new JSONObject(text));
        }

        public static string Encode(object value)
        {
            return ToJson(value).ToString();
        }

        private static object ToPlain(JSONObject json)
        {
            if (json == null || json.IsNull)
            {
                return null;
            }
            if (json.IsString)
            {
                return json.str;
            }
            if (json.IsNumber)
            {
                return json.NumberValue;
            }
            if (json.IsArray)
            {
                List<object> items = new List<object>();
                for (int i = 0; i < json.Count; i++)
                {
                    items.Add(ToPlain(json[i]));
                }
                return items;
            }
            if (json.keys != null)
            {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                for (int i = 0; i < json.keys.Count; i++)
                {
                    fields[json.keys[i]] = ToPlain(json.list[i]);
                }
                return fields;
            }
            return json.b;
        }

        private static JSONObject ToJson(object value)
        {
            if (value == null)
            {
                return new JSONObject();
            }
            string text = value as string;
            if (text != null)
            {
                return JSONObject.CreateString(text);
            }
            if (value is bool)
            {
                return JSONObject.CreateBool((bool)value);
            }
            if (value is double || value is float || value is decimal || value is int || value is long
                || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte)
            {
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(number) || double.IsInfinity(number))
                {
                    return new JSONObject();
                }
                return JSONObject.CreateNumber(number, value is float);
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
                foreach (DictionaryEntry entry in dictionary)
                {
                    result.AddField(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), ToJson(entry.Value));
                }
                return result;
            }
            IEnumerable sequence = value as IEnumerable;
            if (sequence != null)
            {
                JSONObject result = new JSONObject(JSONObject.Type.ARRAY);
                foreach (object item in sequence)
                {
                    result.Add(ToJson(item));
                }
                return result;
            }
            return JSONObject.CreateString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
