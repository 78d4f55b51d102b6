/*
 * Reads text into a List<string> with one entry per line until the reader ends; the flags are
 * ignored, and the class is tagged with the catalog name TextLines.
 */
using System.Collections.Generic;
using Talnovia.ServiceModel;
using System.IO;

namespace Mirelio.Nodes
{
    [Catalogable("TextLines")]
    public class TextLinesParser : ServiceObject, ILanguageParser, ICatalogable, INamed
    {
        #region ILanguageParser Members

        public object Parse(TextReader inputText, LanguageParseFlags flags)
        {
            List<string> lines = new List<string>();
            string line;
            // ReadLine strips line terminators, so a trailing newline adds no empty entry.
            while ((line = inputText.ReadLine()) != null)
            {
                lines.Add(line);
            }
            return lines;
        }

        #endregion

        #region INamed Members

        public string Name
        {            
            get { return "TextLines"; }
        }

        #endregion
    }
}
