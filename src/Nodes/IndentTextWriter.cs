/*
 * Wraps a TextWriter so that every newline written is followed by the current indentation prefix.
 * Indentation is a stack of strings. IndentAdd pushes one string per level and appends it to a
 * StringBuilder that starts with a newline; IndentSub pops each string and trims the builder by
 * that string's length. The builder's cached text replaces each \n in written text. An optional
 * transform is applied to every chunk just before it reaches the writer.
 */
namespace Mirelio.Nodes; 

using System.Text;

public class IndentTextWriter : IIndentTextWriter
{
	protected StringBuilder _indentText;
	protected string _indentTextCache;
	protected int _indentLevel;
	protected char _indentChar;
	protected int _indentCharCount;
	protected TextWriter _writer;
	protected Stack<string> _indentStack;
	protected string _defualtIndentChars;
	protected Func<string, string> _textTransform;

	/// <summary>
	/// The prefix starts as Environment.NewLine alone, so at level zero newlines pass through
	/// unchanged; the default indent is two spaces.
	/// </summary>
	public IndentTextWriter(TextWriter writer, Func<string,string> textTransform = null)
	{
		_textTransform = textTransform;
		_writer = writer;
		_indentCharCount = 2;
		_indentChar = ' ';
		_indentStack = new Stack<string>();
		_indentText = new StringBuilder();
		_indentText.AppendLine();
		_indentTextCache = _indentText.ToString();
		UpdateDefaultIndentChars();
	}

	public TextWriter Writer => _writer;

	public int IndentLevel
	{
		// The level is the number of pushed indent strings, not the total character width.
		get => _indentStack.Count;
		set
		{
			// Only the difference is applied: going from level 1 to 3 pushes two default-indent
			// strings, and going from 3 to 0 pops three.
			var change = value - _indentStack.Count;
			if (change > 0)
			{
				IndentAdd(change, _defualtIndentChars);
			}
			if (change < 0)
			{
				IndentSub(-change);
			}
		}
	}

	public void IndentAdd(int count, string chars)
	{
		// A null or empty string falls back to the default indent built from IndentChar and
		// IndentCharCount.
		if (string.IsNullOrEmpty(chars))
		{
			chars = _defualtIndentChars;
		}
		for (int ix = 0; ix < count; ix++)
		{
			_indentStack.Push(chars);
			_indentText.Append(chars);
		}
		// The cache is rebuilt once after all pushes, so later writes use the new prefix.
		_indentTextCache = _indentText.ToString();
	}

	public void IndentSub(int count)
	{
		for (int ix = 0; ix < count; ix++)
		{
			// Stack.Pop throws if count exceeds the current level. Trimming by each popped
			// string's own length lets indents of mixed widths unwind correctly.
			var chars = _indentStack.Pop();
			_indentText.Length -= chars.Length;
		}
		_indentTextCache = _indentText.ToString();
	}

	public char IndentChar
	{
		get => _indentChar;
		set
		{
			// Changing the char or the count only rebuilds the default string; levels already
			// pushed keep their old strings.
			if (_indentChar == value) return;
			_indentChar = value;
			UpdateDefaultIndentChars();
		}
	}
	
	public int IndentCharCount
	{
		get => _indentCharCount;
		set
		{
			if (_indentCharCount == value) return;
			_indentCharCount = value;
			UpdateDefaultIndentChars();
		}
	}

	public IndentTextWriter WriteFormat(string text, params object[] args)
	{
		Write(string.Format(text, args)); return this;
	}

	public IndentTextWriter Write(object value)
	{
		Write(value.ToString()); return this;
	}

	public IndentTextWriter Write(char value)
	{
		Write(value.ToString()); return this;
	}

	public IndentTextWriter Write(string value)
	{
		if (value != null)
		{
			// Carriage returns are dropped, and each \n becomes newline plus prefix. At level 2
			// with default settings, "a\nb" is written as "a", a newline, four spaces, then "b".
			WriteWork(value.Replace("\r", "").Replace("\n", _indentTextCache));
		}
		return this;
	}

	public IndentTextWriter WriteLine(string value)
	{
		Write(value);
		WriteLine();
		return this;
	}

	public IndentTextWriter WriteLine()
	{
		// The newline and the next line's indent are emitted together, before that line's text is
		// written.
		WriteWork(_indentTextCache); return this;
	}

	protected void WriteWork(string text)
	{
		// The transform receives the already-indented chunk; if it returns null or empty, nothing
		// is written.
		if (_textTransform != null) { text = _textTransform(text); }
		if (!string.IsNullOrEmpty(text))
			_writer.Write(text);
	}

	protected void UpdateDefaultIndentChars()
	{
		_defualtIndentChars = new string(_indentChar, _indentCharCount);
	}

	/// <summary>
	/// The explicit interface members forward to the public overloads, so chaining through the
	/// interface returns this same writer.
	/// </summary>
	IIndentTextWriter IIndentTextWriter.WriteLine(string text)
	{
		return WriteLine(text);
	}

	IIndentTextWriter IIndentTextWriter.Write(string text)
	{
		return Write(text);
	}
}
