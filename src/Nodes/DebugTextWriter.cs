/*
 * A TextWriter that sends character arrays written to it to the debugger output and reports ASCII
 * as its encoding.
 */
using System.Text;
using System.IO;

namespace Mirelio.Nodes
{
    public class DebugTextWriter : TextWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.ASCII; }
        }

        public override void Write(char[] buffer)
        {
            System.Diagnostics.Debug.Write(new string(buffer));
        }
    }
}
