/*
 * Matches whichever of its child items gives the longest match at the position and passes back
 * that child's state; the children are loaded directly from its own element's child elements.
 */
using System.Linq;
using System.Xml.Linq;

namespace Mirelio.Lex
{
    public class LexList : ILexItem
    {
        public ILexItem[] List;
        public string Name {get;set;}
        public int ItemId { get; set; }

        public int Match(string text, int startIndex, int length, ref int state)
        {
            return SimpleLexScanner.MatchAny(List, text, startIndex, length, ref state);
        }

        public void Load(XElement element)
        {
            List = SimpleLexScanner.LoadList(element).ToArray();
            if (element.Attribute("name") != null)
                Name = element.Attribute("name").Value;
        }
    }
}
