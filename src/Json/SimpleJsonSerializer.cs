/*
 * Turns .NET values into JSON text by recursive descent into one StringBuilder per instance.
 * Serialize makes a fresh instance, then serializeObject dispatches on the runtime type: nulls,
 * numbers and booleans are written directly, strings and dates are quoted and escaped, and
 * dictionaries, lists and JsonData values are walked, each nested value going back through
 * serializeObject. Other types are written as their quoted ToString text.
 */
using System.Collections;
using System.Globalization;
using System.Text;

using DayPilot.Json;

namespace DayPilot.Web.Ui.Json
{
    public class SimpleJsonSerializer
    {
        /// <summary>
        /// Backslash is replaced first so the backslashes added by the later replacements are not
        /// doubled again; e.g. a tab becomes \t, not \\t.
        /// </summary>
        public static string EscapeString(string str)
        {
            return str.Replace("\\", "\\\\")
                .Replace("\t", "\\t")
                .Replace("\n", "\\n")
                .Replace("\r", "\\r")
                .Replace("\f", "\\f")   // formfeed
                .Replace("\b", "\\b")
                .Replace("'", "\\'")
                .Replace("\"", "\\\"");
        }

        /// <summary>
        /// JsonData is dispatched on its own type tag and cast to the matching .NET type before
        /// being written.
        /// </summary>
        private void serialize(JsonData data)
        {
            switch (data.GetJsonType())
            {
                // A None tag is written as the literal null.
                case JsonType.None:
                    serializeObject(null);
                    break;

                case JsonType.Object:
                    serialize((IDictionary)data);
                    break;
                case JsonType.Array:
                    serialize((IList)data);
                    break;

                case JsonType.String:
                    serialize((string)data);
                    break;
                case JsonType.Int:
                    serializeObject((int)data);
                    break;
                case JsonType.Long:
                    serializeObject((long)data);
                    break;
                case JsonType.Double:
                    serializeObject((double)data);
                    break;
                case JsonType.Boolean:
                    serializeObject((bool)data);
                    break;
            }
        }

        /// <summary>
        /// Each key is cast to string and written through the string overload, so keys come out
        /// quoted and escaped; e.g. a dictionary holding a=1 gives {"a":1}.
        /// </summary>
        private void serialize(IDictionary dict)
        {
            sb.Append("{");

            // The flag puts a comma before every entry but the first, so an empty dictionary
            // yields {}.
            bool first = true;
            foreach (string key in dict.Keys)
            {
                if (!first)
                    sb.Append(",");

                serialize(key);
                sb.Append(":");
                serializeObject(dict[key]);

                first = false;
            }

            sb.Append("}");
        }

        /// <summary>
        /// Same comma rule as for dictionaries; an empty list yields [].
        /// </summary>
        private void serialize(IList list)
        {
            bool first = true;

            sb.Append("[");
            foreach (object value in list)
            {
                if (!first)
                    sb.Append(",");

                serializeObject(value);

                first = false;
            }
            sb.Append("]");
        }

        /// <summary>
        /// A null string becomes the bare literal null rather than a quoted value.
        /// </summary>
        private void serialize(string str)
        {
            if (str == null)
            {
                sb.Append("null");
                return;
            }

            sb.Append("\"");
            sb.Append(EscapeString(str));
            sb.Append("\"");
        }

        /// <summary>
        /// Each call uses a new instance, so no text carries over from an earlier call.
        /// </summary>
        public static string Serialize(object obj)
        {
            SimpleJsonSerializer serializer = new SimpleJsonSerializer();
            serializer.serializeObject(obj);
            return serializer.sb.ToString();
        }

        private void serializeObject(object obj)
        {
            if (obj == null)
            {
                sb.Append("null");
            }
            else if (obj is int)
            {
                // Numbers are written in the invariant culture, so a double always has a dot as
                // its decimal separator.
                sb.Append(((int) obj).ToString(CultureInfo.InvariantCulture));
            }
            else if (obj is long)
            {
                sb.Append(((long) obj).ToString(CultureInfo.InvariantCulture));
            }
            else if (obj is double)
            {
                sb.Append(((double) obj).ToString(CultureInfo.InvariantCulture));
            }
            else if (obj is bool)
            {
                // bool.ToString gives "True" or "False", so lowering it yields JSON true and
                // false.
                sb.Append(obj.ToString().ToLower());
            }
            else if (obj is System.DateTime)
            {
                // Dates use the sortable "s" format, with no time zone offset, and are written as
                // quoted strings.
                serialize(((System.DateTime) obj).ToString("s"));
            }
            else if (obj is string)
            {
                serialize(obj as string);
            }
            else if (obj is JsonData)
            {
                // JsonData is tested before IDictionary and IList, so it goes through its type
                // tag; serialize(JsonData) itself casts it to those collection types.
                serialize(obj as JsonData);
            }
            else if (obj is IDictionary)
            {
                serialize(obj as IDictionary);
            }
            else if (obj is IList)
            {
                serialize(obj as IList);
            }
            else
            {
                // Any other type falls back to its ToString text, quoted and escaped as a string.
                serialize(obj.ToString());
            }
        }

        /// <summary>
        /// Shared by every private method of one instance; all output accumulates here until
        /// Serialize reads it.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
    }
}
