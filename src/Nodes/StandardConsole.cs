/*
 * Adapts the process console to the text console interface: Out and In expose the console streams,
 * and ReadLine writes a blank line and the optional prompt before it reads.
 */
using Mirelio.Nodes;
using System;
using Talnovia.ServiceModel;
using System.IO;

namespace Mirelio.Nodes
{
    public class StandardConsole : ServiceObject, ITextConsole
    {
        #region ITextConsole Members

        protected string _promptText;
        public string PromptText
        {
            get
            {
                return _promptText;
            }
            set
            {
                _promptText = value;
            }
        }

        public TextWriter Out
        {
            get { return Console.Out; }
        }

        public TextReader In
        {
            get { return Console.In; }
        }

        public string ReadLine()
        {
            Console.WriteLine();
            if (!string.IsNullOrEmpty(_promptText))
            {
                Console.Write(_promptText);
            }
            // Returns null once standard input has ended.
            return Console.ReadLine();
        }

        public void Clear()
        {
            Console.Clear();
        }
        #endregion
    }
}
