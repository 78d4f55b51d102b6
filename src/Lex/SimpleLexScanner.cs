/*
 * Tokenizes text line by line against a set of lexical items loaded from XML. Load builds the
 * top-level items through LoadList and numbers them from 1, so -1 can mean no previous item. Scan
 * calls ScanSingle repeatedly along each line, passing the previous token's item id and state, so
 * an item left open on one line is the only one tried when the next line starts. ScanSingle and
 * MatchAny both keep the longest match, and earlier items win ties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirelio.Lex
{
    public class SimpleLexScanner
    {
        public ILexItem[] Items;

        /// <summary>
        /// Yields lazily, so each child is loaded only when enumerated; a null element gives an
        /// empty sequence, and child elements with other names are skipped.
        /// </summary>
        public static IEnumerable<ILexItem> LoadList(XElement element)
        {
            if (element != null)
            {
                foreach (var item in element.Elements())
                {
                    ILexItem lexItem = null;

                    switch (item.Name.LocalName)
                    {
                        case "string":
                            lexItem = new LexString();
                            break;
                        case "regexp":
                            lexItem = new LexRegExp();
                            break;
                        case "list":
                            lexItem = new LexList();
                            break;
                        case "group":
                            lexItem = new LexGroup();
                            break;
                    }

                    if (lexItem != null)
                    {
                        lexItem.Load(item);
                        yield return lexItem;
                    }
                }
            }
        }

        /// <summary>
        /// Tries every item with its own copy of the incoming state and keeps the longest match,
        /// zero-length matches included; returns -1 and leaves state unchanged when nothing
        /// matches.
        /// </summary>
        public static int MatchAny(IEnumerable<ILexItem> items, string text, int startIndex, int length, ref int state)
        {
            int matchLen = -1;
            int matchState = state;

            foreach (var item in items)
            {
                int itemState = state;
                int len = item.Match(text, startIndex, length, ref itemState);
                if (len > -1 && len > matchLen)
                {
                    matchLen = len;
                    matchState = itemState;
                }
            }

            state = matchState;
            return matchLen;
        }

        /// <summary>
        /// Line numbers count down from baseLineIndex when scanning Up; state carries down across
        /// lines through the previous token, and each line scanned Up starts afresh.
        /// </summary>
        public IEnumerable<LexToken> Scan(IEnumerable<string> lines, int baseLineIndex = 0, ScanDirection direction = ScanDirection.Down)
        {
            int lineIndex = baseLineIndex;
            LexToken itemToken = null;
            int increment = direction == ScanDirection.Up ? -1 : 1;

            foreach (var line in lines)
            {
                int startIndex = 0;
                // When scanning Up, the previously scanned line lies below this one, so its open
                // state would not apply here.
                if (direction == ScanDirection.Up)
                    itemToken = null;
                while (true)
                {
                    var item = ScanSingle(line, startIndex, line.Length - startIndex, itemToken == null ? -1 : itemToken.Item.ItemId, itemToken == null ? 0 : itemToken.State);

                    // No item matches a non-empty stretch here, so the rest of the line is left
                    // unscanned and scanning moves to the next line.
                    if (item == null)
                        break;

                    item.Line = lineIndex;

                    yield return item;

                    itemToken = item;
                    startIndex += item.Length;
                }
                lineIndex += increment;
            }
        }

        public LexToken ScanSingle(string text, int startIndex, int length)
        {
            return ScanSingle(text, startIndex, length, -1, 0);
        }

        public LexToken ScanSingle(string text, int startIndex, int length, int itemId, int state)
        {
            LexToken result = null;

            IEnumerable<ILexItem> items = Items;

            // A state above 0 means the previous token ended inside an open item, so only that
            // item may continue it; with state 0 every item competes.
            if (itemId != -1 && state > 0)
                items = items.Where(a => a.ItemId == itemId);

            foreach (var item in items)
            {
                int itemState = state;
                int len = item.Match(text, startIndex, length, ref itemState);
                // Zero-length matches are ignored, so Scan always advances along the line.
                if (len > 0)
                {
                    if (result == null || result.Length < len)
                    {
                        if (result == null)
                            result = new LexToken();

                        result.Length = len;
                        result.State = itemState;
                        result.StartIndex = startIndex;
                        result.Item = item;
                    }
                }
            }

            return result;
        }

        public void Load(XDocument document)
        {
            Items = LoadList(document.Root).ToArray();

            // Only top-level items are numbered here; nested items keep ItemId 0.
            int itemId = 1;
            foreach (var item in Items)
                item.ItemId = itemId++;
        }

        public void LoadFile(string fileName)
        {
            Load(XDocument.Load(fileName));
        }
    }
}
