/*
 * Parses JSON text by recursive descent over one string, with one cursor that all the reader
 * methods share. Deserialize reads one value and then rejects anything but whitespace after it.
 * readValue picks a reader from the first non-space character, and the object and array readers
 * call it back for each member. Every reader starts with pos on its first character and leaves pos
 * just past what it consumed. Single-quoted strings are accepted as well as double-quoted ones,
 * and every error is a FormatException that carries the cursor position.
 */
using System;
using System.Globalization;
using System.Text;

using DayPilot.Json;

namespace DayPilot.Web.Ui.Json
{
    /// <summary>
    /// Reads JSON text into JsonData; the counterpart of SimpleJsonSerializer. Each Deserialize call
    /// uses a new instance, so nothing carries over.
    /// </summary>
    public class SimpleJsonDeserializer
    {
        private readonly string json;
        /// <summary>
        /// Index of the next unread character; it only ever moves forward.
        /// </summary>
        private int pos;

        private SimpleJsonDeserializer(string json)
        {
            this.json = json;
        }

        public static JsonData Deserialize(string json)
        {
            SimpleJsonDeserializer deserializer = new SimpleJsonDeserializer(json);
            JsonData result = deserializer.readValue();
            deserializer.skipWhiteSpace();
            // Example: "1 2" reads 1, skips the space to index 2, and throws there because a
            // second value is left over.
            if (deserializer.pos < json.Length)
                throw deserializer.error("Unexpected text after the JSON value");
            return result;
        }

        private JsonData readValue()
        {
            skipWhiteSpace();
            // Empty or all-whitespace input ends up here.
            if (pos >= json.Length)
                throw error("Unexpected end of JSON text");

            char c = json[pos];
            switch (c)
            {
                case '{':
                    return readObject();
                case '[':
                    return readArray();
                case '"':
                case '\'':
                    return readString();
                case 't':
                    readWord("true");
                    return true;
                case 'f':
                    readWord("false");
                    return false;
                case 'n':
                    readWord("null");
                    return new JsonData();
            }
            // A leading '+' or '.' cannot start a number, so ".5" fails as an unexpected
            // character.
            if (c == '-' || char.IsDigit(c))
                return readNumber();
            throw error("Unexpected character '" + c + "'");
        }

        private JsonData readObject()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Object);
            pos++; // {
            skipWhiteSpace();
            if (peek() == '}')
            {
                pos++;
                return data;
            }
            while (true)
            {
                skipWhiteSpace();
                // Property names must be quoted. A trailing comma such as {"a":1,} also fails
                // here, because the loop comes back after the comma and finds '}'.
                if (peek() != '"' && peek() != '\'')
                    throw error("Expected a property name");
                string key = (string) readString();
                skipWhiteSpace();
                expect(':');
                // readValue skips its own leading whitespace, so none is skipped after the colon.
                data[key] = readValue();
                skipWhiteSpace();
                if (peek() == ',')
                {
                    pos++;
                    continue;
                }
                // At the end of the text peek gives '\0', so an unclosed object fails here with a
                // FormatException and not an index error.
                expect('}');
                return data;
            }
        }

        private JsonData readArray()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Array);
            pos++; // [
            skipWhiteSpace();
            if (peek() == ']')
            {
                pos++;
                return data;
            }
            while (true)
            {
                // A trailing comma such as [1,] fails inside readValue with "Unexpected character
                // ']'".
                data.Add(readValue());
                skipWhiteSpace();
                if (peek() == ',')
                {
                    pos++;
                    continue;
                }
                expect(']');
                return data;
            }
        }

        private JsonData readString()
        {
            // The opening quote decides the closing one, so the other kind of quote may appear
            // unescaped inside.
            char quote = json[pos++];
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (pos >= json.Length)
                    throw error("Unterminated string");
                char c = json[pos++];
                if (c == quote)
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= json.Length)
                    throw error("Unterminated string");
                char esc = json[pos++];
                switch (esc)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'u':
                        if (pos + 4 > json.Length)
                            throw error("Bad unicode escape");
                        sb.Append((char) int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    // Any other escaped character stands for itself, so "\q" gives "q".
                    default: sb.Append(esc); break; // \" \\ \/ \'
                }
            }
        }

        private JsonData readNumber()
        {
            int start = pos;
            // Collects the longest run of number characters without checking their order; the
            // parsers below judge it.
            while (pos < json.Length && "+-0123456789.eE".IndexOf(json[pos]) >= 0)
                pos++;
            string number = json.Substring(start, pos - start);
            int i;
            long l;
            double d;
            // The first type that holds the value wins: "42" gives int, "3000000000" is above
            // int's 2147483647 and gives long, and "1.5e3" fails both and gives the double 1500.
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                return l;
            if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            // A run such as "1-2" fails all three parsers.
            throw error("Bad number '" + number + "'");
        }

        private void readWord(string word)
        {
            // The match is case-sensitive, so "True" fails. "trueish" passes here but leaves "ish"
            // to fail in the caller.
            if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0)
                throw error("Unexpected text");
            pos += word.Length;
        }

        private void expect(char c)
        {
            if (peek() != c)
                throw error("Expected '" + c + "'");
            pos++;
        }

        private char peek()
        {
            return pos < json.Length ? json[pos] : '\0';
        }

        private void skipWhiteSpace()
        {
            while (pos < json.Length && char.IsWhiteSpace(json[pos]))
                pos++;
        }

        private FormatException error(string message)
        {
            // The position is the zero-based index of the cursor when the error is raised.
            return new FormatException(message + " at position " + pos + " of the JSON text.");
        }
    }
}
