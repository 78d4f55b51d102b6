/*
 * Matches a regular expression loaded from element text, counting a hit only when it begins
 * exactly at the start position.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Mirelio.Lex
{
    public class LexRegExp : ILexItem
    {
        public Regex Value;
        public string Name {get;set;}
        public int ItemId { get; set; }

        public int Match(string text, int startIndex, int length, ref int state)
        {
            var result = Value.Match(text, startIndex, length);

            // The search runs over the whole window, so a first match found later than startIndex
            // counts as no match.
            if(result.Success && result.Index == startIndex)
                return result.Length;

            return -1;
        }

        public void Load(XElement element)
        {
            Value = new Regex(element.Value, RegexOptions.Compiled | RegexOptions.Multiline);
            if (element.Attribute("name") != null)
                Name = element.Attribute("name").Value;
        }
    }
}
