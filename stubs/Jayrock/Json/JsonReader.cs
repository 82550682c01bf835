// Stands in for the Jayrock JSON library's reader (JsonReader, JsonTextReader, JsonTokenClass,
// JsonException), which is not served: the vendored copy in src/Jayrock lacks it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Jayrock.Json
{
    /// <summary>
    /// Turns JSON text from a TextReader into one token per Read call, starting at BOF and throwing
    /// a JsonException on malformed input. A stack of the open '{' and '[' decides whether the next
    /// character must close the container or be a ',', and whether an object is on a member name or
    /// its value. Numbers and the true, false and null words are gathered from letters, digits and
    /// "+-." and then checked whole. After the single top-level value, only whitespace may follow
    /// before EOF, and MoveToContent steps off BOF so callers land on the first token of a value.
    /// </summary>
    public enum JsonTokenClass
    {
        BOF,
        EOF,
        Null,
        Boolean,
        Number,
        String,
        Member,
        Object,
        EndObject,
        Array,
        EndArray
    }

    [Serializable]
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }

        public JsonException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Reads JSON one token at a time. Importers start on the first token of a value and leave
    /// the reader on the token after it.
    /// </summary>
    public abstract class JsonReader
    {
        public JsonTokenClass TokenClass { get; protected set; }

        /// <summary>The text of a string, number, boolean or member name token.</summary>
        public string Text { get; protected set; }

        /// <summary>Moves to the next token; false once the end of the text is reached.</summary>
        public abstract bool Read();

        public string ReadMember()
        {
            if (TokenClass != JsonTokenClass.Member)
                throw new JsonException("Expected a member name but found " + TokenClass + ".");
            string name = Text;
            Read();
            return name;
        }

        /// <summary>Skips the current value, with everything nested in it.</summary>
        public void Skip()
        {
            int depth = 0;
            do
            {
                if (TokenClass == JsonTokenClass.Object || TokenClass == JsonTokenClass.Array)
                    depth++;
                else if (TokenClass == JsonTokenClass.EndObject || TokenClass == JsonTokenClass.EndArray)
                    depth--;
                Read();
            }
            while (depth > 0);
        }

        internal void MoveToContent()
        {
            if (TokenClass == JsonTokenClass.BOF)
                Read();
        }
    }

    public class JsonTextReader : JsonReader
    {
        private static readonly Regex NumberPattern = new Regex(@"^-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?$");
        private readonly TextReader _reader;
        private readonly Stack<char> _open = new Stack<char>();

        public JsonTextReader(TextReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            _reader = reader;
        }

        public override bool Read()
        {
            if (TokenClass == JsonTokenClass.EOF)
                return false;
            int c = NextNonSpace();
            if (TokenClass == JsonTokenClass.Member)
            {
                if (c != ':')
                    throw Unexpected(c, "':'");
                return ReadValue(NextNonSpace());
            }
            if (_open.Count == 0)
            {
                if (TokenClass == JsonTokenClass.BOF)
                    return ReadValue(c);
                if (c != -1)
                    throw Unexpected(c, "the end of the text");
                TokenClass = JsonTokenClass.EOF;
                Text = null;
                return false;
            }
            bool inObject = _open.Peek() == '{';
            if (c == (inObject ? '}' : ']'))
            {
                _open.Pop();
                TokenClass = inObject ? JsonTokenClass.EndObject : JsonTokenClass.EndArray;
                Text = null;
                return true;
            }
            if (TokenClass != JsonTokenClass.Object && TokenClass != JsonTokenClass.Array)
            {
                if (c != ',')
                    throw Unexpected(c, "',' or '" + (inObject ? '}' : ']') + "'");
                c = NextNonSpace();
            }
            if (!inObject)
                return ReadValue(c);
            if (c != '"')
                throw Unexpected(c, "a member name");
            Text = ReadString();
            TokenClass = JsonTokenClass.Member;
            return true;
        }

        private bool ReadValue(int c)
        {
            Text = null;
            switch (c)
            {
                case '{':
                case '[':
                    _open.Push((char)c);
                    TokenClass = c == '{' ? JsonTokenClass.Object : JsonTokenClass.Array;
                    return true;
                case '"':
                    Text = ReadString();
                    TokenClass = JsonTokenClass.String;
                    return true;
                case -1:
                    throw Unexpected(c, "a value");
            }
            StringBuilder sb = new StringBuilder().Append((char)c);
            while (_reader.Peek() != -1 && (char.IsLetterOrDigit((char)_reader.Peek()) || "+-.".IndexOf((char)_reader.Peek()) >= 0))
                sb.Append((char)_reader.Read());
            Text = sb.ToString();
            if (Text == "true" || Text == "false")
                TokenClass = JsonTokenClass.Boolean;
            else if (Text == "null")
                TokenClass = JsonTokenClass.Null;
            else if (NumberPattern.IsMatch(Text))
                TokenClass = JsonTokenClass.Number;
            else
                throw new JsonException("Invalid JSON value '" + Text + "'.");
            return true;
        }

        private string ReadString()
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int c = _reader.Read();
                if (c == -1)
                    throw new JsonException("Unterminated JSON string.");
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append((char)c);
                    continue;
                }
                c = _reader.Read();
                switch (c)
                {
                    case '"': case '\\': case '/': sb.Append((char)c); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        char[] hex = new char[4];
                        int code;
                        if (_reader.ReadBlock(hex, 0, 4) != 4 || !int.TryParse(new string(hex), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw new JsonException("Invalid \\u escape in JSON string.");
                        sb.Append((char)code);
                        break;
                    default:
                        throw Unexpected(c, "an escape character");
                }
            }
        }

        private int NextNonSpace()
        {
            int c;
            do
            {
                c = _reader.Read();
            }
            while (c != -1 && char.IsWhiteSpace((char)c));
            return c;
        }

        private static JsonException Unexpected(int c, string expected)
        {
            return new JsonException("Expected " + expected + " but found " + (c == -1 ? "the end of the text" : "'" + (char)c + "'") + ".");
        }
    }
}
