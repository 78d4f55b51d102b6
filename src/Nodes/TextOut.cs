using System;

namespace Mirelio.Nodes
{
    /// <summary>
    /// Defines a text output with formatting</summary>
    public struct TextOut : ITextWritable, IValueProvider
    {
        /// <summary>
        /// Text output</summary>
        public string Text;

        /// <summary>
        /// Constructor</summary>
        /// <param name="text">Text output</param>
        public TextOut(string text)
        {
            Text = text;
        }

        #region ITextWritable Members

        public void WriteTo(IIndentTextWriter writer)
        {
            writer.Write(Text);
        }
        
        #endregion

        #region IValueProvider Members

        public object Value(Type requiredType)
        {
            // A null requiredType is accepted; otherwise string must be assignable to it, so
            // object and string pass.
            if (requiredType != null && !requiredType.IsAssignableFrom(typeof(string)))
                throw new ArgumentException(string.Format("'{0}' type is not supported.", requiredType.FullName));
            return Text;
        }

        #endregion
    }

    /// <summary>
    /// Positive IndentLevel adds indentation with IndentChars, negative removes that many levels,
    /// and zero leaves it unchanged.
    /// </summary>
    public struct TextOutCommand : ITextWritable
    {
        public int IndentLevel;
        public TextOutCommandType CommandType;
        public string SectionName;
        public string IndentChars;

        #region ITextWritable Members

        public void WriteTo(IIndentTextWriter writer)
        {
            if (IndentLevel > 0)
                writer.IndentAdd(IndentLevel, IndentChars);
            if (IndentLevel < 0)
                writer.IndentSub(-IndentLevel);
            // A Line command writes a line break after the indent change, so the new indent
            // applies to the next line.
            if (CommandType == TextOutCommandType.Line)
                writer.WriteLine("");
        }

        public override string ToString()
        {
            return string.Format("<{0} ({1})>", CommandType.ToString().ToLower(), IndentLevel);
        }
        #endregion
    }
}
