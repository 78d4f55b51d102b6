/*
 * Matches a literal string by ordinal prefix comparison; backslash-n, backslash-t and backslash-r
 * in the element text become control characters when loaded.
 */
using System.Xml.Linq;

namespace Mirelio.Lex
{
    public class LexString : ILexItem
    {
        public string Value;
        public string Name { get; set; }
        public int ItemId { get; set; }

        public int Match(string text, int startIndex, int length, ref int state)
        {
            // Cutting the text to the window keeps the comparison from running past length.
            if (startIndex > 0 || length != text.Length)
                text = text.Substring(startIndex, length);

            if (text.StartsWith(Value, System.StringComparison.Ordinal))
                return Value.Length;

            return -1;
        }

        public void Load(XElement element)
        {
            Value = element.Value.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\r", "\r");
            if (element.Attribute("name") != null)
                Name = element.Attribute("name").Value;
        }
    }
}
