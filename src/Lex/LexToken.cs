namespace Mirelio.Lex
{
    /// <summary>
    /// One scanned token: position, length, matched item and the state to resume with.
    /// </summary>
    public class LexToken
    {
        public int Line;        // zero based
        public int StartIndex;  // zero based index
        public int Length;
        /// <summary>
        /// Non-zero when a multi-line item such as a group is still open at the end of the token.
        /// </summary>
        public int State;
        public ILexItem Item;
    }
}
