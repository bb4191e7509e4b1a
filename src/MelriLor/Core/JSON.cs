using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MelriLor.Core
{
    // Plain JSON: objects read back as Dictionary<string, object>, arrays as List<object>,
    // whole numbers as long, other numbers as double. Enums are written by name.
    public static class JSON
    {
        public static string Serialise(object value)
        {
            StringBuilder builder = new StringBuilder();
            Write(builder, value);
            return builder.ToString();
        }

        // Returns null if the text is not valid JSON.
        public static object Deserialise(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser parser = new Parser(json);
            try
            {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                return parser.AtEnd ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void Write(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string || value is char || value is Enum)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    Write(builder, entry.Value);
                }
                builder.Append('}');
            }
            else if (value is IEnumerable)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    Write(builder, item);
                }
                builder.Append(']');
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private class Parser
        {
            private readonly string m_text;
            private int m_position;

            public Parser(string text)
            {
                m_text = text;
            }

            public bool AtEnd
            {
                get { return m_position >= m_text.Length; }
            }

            public void SkipWhitespace()
            {
                while (!AtEnd && char.IsWhiteSpace(m_text[m_position]))
                {
                    m_position++;
                }
            }

            public object ParseValue()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new FormatException("Unexpected end of JSON");
                }
                char c = m_text[m_position];
                switch (c)
                {
                    case '{': return ParseObject();
                    case '[': return ParseArray();
                    case '"': return ParseString();
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                    default:
                        if (c == '-' || char.IsDigit(c))
                        {
                            return ParseNumber();
                        }
                        throw new FormatException("Unexpected character '" + c + "' in JSON");
                }
            }

            private Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                m_position++;
                SkipWhitespace();
                if (Take('}'))
                {
                    return result;
                }
                do
                {
                    SkipWhitespace();
                    if (AtEnd || m_text[m_position] != '"')
                    {
                        throw new FormatException("Expected a key in JSON object");
                    }
                    string key = ParseString();
                    SkipWhitespace();
                    if (!Take(':'))
                    {
                        throw new FormatException("Expected ':' in JSON object");
                    }
                    result[key] = ParseValue();
                    SkipWhitespace();
                }
                while (Take(','));
                if (!Take('}'))
                {
                    throw new FormatException("Expected '}' in JSON object");
                }
                return result;
            }

            private List<object> ParseArray()
            {
                List<object> result = new List<object>();
                m_position++;
                SkipWhitespace();
                if (Take(']'))
                {
                    return result;
                }
                do
                {
                    result.Add(ParseValue());
                    SkipWhitespace();
                }
                while (Take(','));
                if (!Take(']'))
                {
                    throw new FormatException("Expected ']' in JSON array");
                }
                return result;
            }

            private string ParseString()
            {
                StringBuilder builder = new StringBuilder();
                m_position++;
                while (!AtEnd)
                {
                    char c = m_text[m_position++];
                    if (c == '"')
                    {
                        return builder.ToString();
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        break;
                    }
                    char escape = m_text[m_position++];
                    switch (escape)
                    {
                        case '"': builder.Append('"'); break;
                        case '\\': builder.Append('\\'); break;
                        case '/': builder.Append('/'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case 'u':
                            if (m_position + 4 > m_text.Length)
                            {
                                throw new FormatException("Bad \\u escape in JSON string");
                            }
                            builder.Append((char)int.Parse(m_text.Substring(m_position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            m_position += 4;
                            break;
                        default:
                            throw new FormatException("Bad escape in JSON string");
                    }
                }
                throw new FormatException("Unterminated JSON string");
            }

            private object ParseNumber()
            {
                int start = m_position;
                while (!AtEnd && "+-.eE0123456789".IndexOf(m_text[m_position]) >= 0)
                {
                    m_position++;
                }
                string number = m_text.Substring(start, m_position - start);
                long whole;
                if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
                {
                    return whole;
                }
                double real;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                {
                    return real;
                }
                throw new FormatException("Bad number '" + number + "' in JSON");
            }

            private void Expect(string word)
            {
                if (string.CompareOrdinal(m_text, m_position, word, 0, word.Length) != 0)
                {
                    throw new FormatException("Unexpected word in JSON");
                }
                m_position += word.Length;
            }

            private bool Take(char c)
            {
                if (!AtEnd && m_text[m_position] == c)
                {
                    m_position++;
                    return true;
                }
                return false;
            }
        }
    }
}
