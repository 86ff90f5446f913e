/*
 * Holds one JSON value as a tagged node: the type field decides which storage slot is live, a
 * scalar in value, an ordered member map for an object or a list for an array. Writers such as the
 * indexers, Add and Insert switch the node to the type they need through SetJsonType, which drops
 * whatever the node held before. Readers use explicit casts that convert the stored scalar with
 * the invariant culture, and the IDictionary and IList members convert plain .NET values on the
 * way in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

namespace DayPilot.Json
{
    /// <summary>
    /// None marks a node with no value; it is the state of a new JsonData and the form ToJsonData
    /// gives a null.
    /// </summary>
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    /// <summary>
    /// One JSON value: an object (read as IDictionary, keys in insertion order), an array (read as
    /// IList), a string, a number or a boolean. A new instance has no type and is written as null.
    /// </summary>
    public class JsonData : IDictionary, IList
    {
        /// <summary>
        /// Only the slot that matches type is in use: value for scalars, members for objects, items
        /// for arrays; SetJsonType nulls the others.
        /// </summary>
        private JsonType type;
        private object value;
        private OrderedDictionary members;
        private List<JsonData> items;

        public JsonData()
        {
        }

        private JsonData(JsonType type, object value)
        {
            this.type = type;
            this.value = value;
        }

        public JsonData this[string key]
        {
            get
            {
                // A non-object gives a C# null, and OrderedDictionary also returns null for a
                // missing key, so callers must check for null as well as IsNull.
                return type == JsonType.Object ? (JsonData) members[key] : null;
            }
            set
            {
                // Assigning a key first turns an array or scalar node into an empty object; a null
                // value is stored as a None node, so the key stays present as a JSON null.
                SetJsonType(JsonType.Object);
                members[key] = value ?? new JsonData();
            }
        }

        public JsonData this[int index]
        {
            // On an object, the integer reads the member at that position in insertion order.
            get { return type == JsonType.Array ? items[index] : (JsonData) members[index]; }
            set
            {
                // This only replaces an existing slot, so index must be below Count; arrays grow
                // through Add or Insert, and a node that was not yet an array starts with an empty
                // list.
                SetJsonType(JsonType.Array);
                items[index] = value ?? new JsonData();
            }
        }

        public int Count
        {
            get
            {
                switch (type)
                {
                    case JsonType.Array:
                        return items.Count;
                    case JsonType.Object:
                        return members.Count;
                    default:
                        return 0;
                }
            }
        }

        public bool IsArray
        {
            get { return type == JsonType.Array; }
        }

        public bool IsNull
        {
            get { return type == JsonType.None; }
        }

        public ICollection Keys
        {
            get
            {
                // Every path that stores a member casts its key to string, which is why copying
                // into a string array succeeds.
                var keys = new string[type == JsonType.Object ? members.Count : 0];
                if (type == JsonType.Object)
                    members.Keys.CopyTo(keys, 0);
                return keys;
            }
        }

        public JsonType GetJsonType()
        {
            return type;
        }

        public void SetJsonType(JsonType newType)
        {
            // The same type is a no-op that keeps the contents; any other type discards them, so
            // after data["a"] = 1, data.Add(2) leaves the array [2] and no "a".
            if (type == newType)
                return;
            type = newType;
            value = null;
            members = null;
            items = null;
            if (newType == JsonType.Object)
            {
                members = new OrderedDictionary();
            }
            else if (newType == JsonType.Array)
            {
                items = new List<JsonData>();
            }
        }

        public int Add(object item)
        {
            SetJsonType(JsonType.Array);
            items.Add(ToJsonData(item));
            return items.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            if (type == JsonType.Array)
                return items.GetEnumerator();
            // Objects enumerate their member values, not key-value pairs; the pairs come from the
            // IDictionary enumerator.
            if (type == JsonType.Object)
                return members.Values.GetEnumerator();
            return new JsonData[0].GetEnumerator();
        }

        private static JsonData ToJsonData(object o)
        {
            if (o == null)
                return new JsonData();
            if (o is JsonData)
                return (JsonData) o;
            if (o is string)
                return (string) o;
            if (o is int)
                return (int) o;
            if (o is long)
                return (long) o;
            if (o is double)
                return (double) o;
            if (o is bool)
                return (bool) o;
            // Dates become text in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, which the
            // DateTime cast parses back; fractions of a second and DateTimeKind are lost.
            if (o is DateTime)
                return ((DateTime) o).ToString("s");
            throw new ArgumentException("Unsupported JSON value type: " + o.GetType());
        }

        public override string ToString()
        {
            // A string returns its raw text, without JSON quotes or escaping.
            if (type == JsonType.String)
                return (string) value;
            return DayPilot.Web.Ui.Json.SimpleJsonSerializer.Serialize(this);
        }

        #region Conversions

        public static implicit operator JsonData(string data)
        {
            // A null string yields a null reference, not a None node; the indexer setters then
            // store a None node in its place.
            return data == null ? null : new JsonData(JsonType.String, data);
        }

        public static implicit operator JsonData(bool data)
        {
            return new JsonData(JsonType.Boolean, data);
        }

        public static implicit operator JsonData(int data)
        {
            return new JsonData(JsonType.Int, data);
        }

        public static implicit operator JsonData(long data)
        {
            return new JsonData(JsonType.Long, data);
        }

        public static implicit operator JsonData(double data)
        {
            return new JsonData(JsonType.Double, data);
        }

        public static explicit operator string(JsonData data)
        {
            if (data == null || data.type == JsonType.None)
                return null;
            if (data.type == JsonType.Object || data.type == JsonType.Array)
                throw new InvalidCastException("A JSON " + data.type + " is not a string.");
            // Scalars are formatted with the invariant culture: 1.5 gives "1.5" on any server, and
            // true gives "True".
            return Convert.ToString(data.value, CultureInfo.InvariantCulture);
        }

        public static explicit operator int(JsonData data)
        {
            // Convert parses string values and rounds doubles to even, so 2.5 gives 2 and 3.5
            // gives 4; out-of-range values throw OverflowException.
            return Convert.ToInt32(Scalar(data), CultureInfo.InvariantCulture);
        }

        public static explicit operator long(JsonData data)
        {
            return Convert.ToInt64(Scalar(data), CultureInfo.InvariantCulture);
        }

        public static explicit operator double(JsonData data)
        {
            return Convert.ToDouble(Scalar(data), CultureInfo.InvariantCulture);
        }

        public static explicit operator bool(JsonData data)
        {
            return Convert.ToBoolean(Scalar(data), CultureInfo.InvariantCulture);
        }

        public static explicit operator DateTime(JsonData data)
        {
            // This goes through the string cast, so only text in the "s" pattern parses; any other
            // text throws FormatException.
            string s = (string) data;
            if (s == null)
                throw new InvalidCastException("A JSON null is not a date.");
            return DateTime.ParseExact(s, "s", CultureInfo.InvariantCulture);
        }

        private static object Scalar(JsonData data)
        {
            if (data == null || data.type == JsonType.None || data.type == JsonType.Object || data.type == JsonType.Array)
                throw new InvalidCastException("Not a JSON scalar value.");
            return data.value;
        }

        #endregion

        #region IDictionary and IList

        object IDictionary.this[object key]
        {
            get { return this[(string) key]; }
            set { this[(string) key] = ToJsonData(value); }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = ToJsonData(value); }
        }

        ICollection IDictionary.Values
        {
            get { return type == JsonType.Object ? members.Values : new JsonData[0]; }
        }

        void IDictionary.Add(object key, object item)
        {
            // Unlike a Dictionary, adding an existing key replaces its value instead of throwing,
            // and a non-object node becomes an object first.
            this[(string) key] = ToJsonData(item);
        }

        bool IDictionary.Contains(object key)
        {
            return type == JsonType.Object && members.Contains(key);
        }

        void IDictionary.Remove(object key)
        {
            if (type == JsonType.Object)
                members.Remove(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return (type == JsonType.Object ? members : new OrderedDictionary()).GetEnumerator();
        }

        public void Clear()
        {
            // type is reset to None so that SetJsonType does not return early; objects and arrays
            // get a fresh empty container, and a scalar keeps its type but loses its value.
            JsonType t = type;
            type = JsonType.None;
            SetJsonType(t);
        }

        bool IList.Contains(object item)
        {
            // Matching is by JsonData instance; a raw value such as 5 casts to null, and the list
            // never holds null, so it is never found.
            return type == JsonType.Array && items.Contains(item as JsonData);
        }

        int IList.IndexOf(object item)
        {
            return type == JsonType.Array ? items.IndexOf(item as JsonData) : -1;
        }

        void IList.Insert(int index, object item)
        {
            // Insert turns the node into an array first, discarding other content; index may range
            // from 0 to Count.
            SetJsonType(JsonType.Array);
            items.Insert(index, ToJsonData(item));
        }

        void IList.Remove(object item)
        {
            if (type == JsonType.Array)
                items.Remove(item as JsonData);
        }

        void IList.RemoveAt(int index)
        {
            if (type == JsonType.Array)
                items.RemoveAt(index);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (object item in this)
                array.SetValue(item, index++);
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion
    }
}
