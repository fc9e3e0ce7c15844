// Stand-in for the LitJson fork the game was built with: JsonFormatter, which lays out JSON text one value a line.
using System.Text;

namespace LitJson
{
    public static class JsonFormatter
    {
        const string Indent = "    ";

        /// <summary>
        /// Re-indents JSON text with four spaces a level; text inside strings is kept as it is and
        /// empty objects and arrays stay on one line.
        /// </summary>
        public static string FormatJson(string json)
        {
            var builder = new StringBuilder();
            int depth = 0;
            bool inString = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (inString)
                {
                    builder.Append(c);
                    if (c == '\\' && i + 1 < json.Length)
                    {
                        builder.Append(json[++i]);
                    }
                    else if (c == '"')
                    {
                        inString = false;
                    }
                    continue;
                }
                switch (c)
                {
                    case '"':
                        inString = true;
                        builder.Append(c);
                        break;
                    case '{':
                    case '[':
                        builder.Append(c);
                        int next = NextNonSpace(json, i + 1);
                        if (next < json.Length && (json[next] == '}' || json[next] == ']'))
                        {
                            builder.Append(json[next]);
                            i = next;
                        }
                        else
                        {
                            NewLine(builder, ++depth);
                        }
                        break;
                    case '}':
                    case ']':
                        NewLine(builder, --depth);
                        builder.Append(c);
                        break;
                    case ',':
                        builder.Append(c);
                        NewLine(builder, depth);
                        break;
                    case ':':
                        builder.Append(": ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(c))
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            return builder.ToString();
        }

        static int NextNonSpace(string json, int i)
        {
            while (i < json.Length && char.IsWhiteSpace(json[i]))
            {
                i++;
            }
            return i;
        }

        static void NewLine(StringBuilder builder, int depth)
        {
            builder.Append('\n');
            for (int i = 0; i < depth; i++)
            {
                builder.Append(Indent);
            }
        }
    }
}
