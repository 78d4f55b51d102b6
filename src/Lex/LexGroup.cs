/*
 * Matches a delimited span: a start marker, then text up to an end marker, with escape sequences
 * (tried only where no end marker matches) consumed whole. The ref state makes Match resumable.
 * State 0 is outside the span and 1 is inside, so a span still open when the text runs out returns
 * state 1, and a later call with state 1 skips the start marker. Load reads the marker lists from
 * child elements named start, end and escape.
 */
using System.Linq;
using System.Xml.Linq;

namespace Mirelio.Lex
{
    public class LexGroup : ILexItem
    {
        public ILexItem[] Start;
        public ILexItem[] End;
        public ILexItem[] Escape;
        public string Name { get; set; }
        public int ItemId { get; set; }

        /// <summary>
        /// Returns the characters consumed, or -1 when starting outside and no start marker
        /// matches. Example with start and end a double quote and escape a backslash-quote pair, on
        /// the six characters "a\"b": start 1, a skipped 1, escape 2, b 1, end 1, giving 6 with
        /// state 0.
        /// </summary>
        public int Match(string text, int startIndex, int length, ref int state)
        {
            int st = state, idx = startIndex, len = length;
            bool loopIteration = true;
            while (loopIteration && len > 0)
            {
                switch (st)
                {
                    case 0:
                        var startLen = SimpleLexScanner.MatchAny(Start, text, idx, len, ref state);
                        if (startLen == -1)
                            return -1;
                        st = 1;
                        idx += startLen;
                        len -= startLen;
                        break;
                    case 1:
                        var endLen = SimpleLexScanner.MatchAny(End, text, idx, len, ref state);
                        if (endLen != -1)
                        {
                            st = 0;
                            idx += endLen;
                            len -= endLen;
                            loopIteration = false;
                        }
                        else
                        {
                            var escapeLen = SimpleLexScanner.MatchAny(Escape, text, idx, len, ref state);
                            if (escapeLen != -1)
                            {
                                idx += escapeLen;
                                len -= escapeLen;
                            }
                            else
                            {
                                idx++;
                                len--;
                            }
                        }
                        break;
                }
            }
            state = st;
            return idx - startIndex;
        }

        public void Load(XElement element)
        {
            Start = SimpleLexScanner.LoadList(element.Element("start")).ToArray();
            End = SimpleLexScanner.LoadList(element.Element("end")).ToArray();
            Escape = SimpleLexScanner.LoadList(element.Element("escape")).ToArray();
            if (element.Attribute("name") != null)
                Name = element.Attribute("name").Value;
        }
    }
}
