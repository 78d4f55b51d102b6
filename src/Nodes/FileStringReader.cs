/*
 * A StringReader that also keeps its whole text and a file name, so in-memory text can be read
 * like a file and report both through IFileStream; ToString returns the text.
 */
using System.IO;

namespace Mirelio.Nodes
{
    public class FileStringReader : StringReader, IFileStream
    {
        protected string _text;
        protected string _fileName;

        public FileStringReader(string text, string fileName)
            : base(text)
        {
            _fileName = fileName;
            _text = text;
        }

        #region IFileStream Members

        public string Text
        {
            get { return _text; }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        #endregion

        public override string ToString()
        {
            return _text;
        }
    }
}
