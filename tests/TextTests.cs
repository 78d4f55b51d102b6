/*
 * Tests IndentTextWriter and the TextOut pieces that write through it. Each test wraps a
 * StringWriter and compares its text with the expected output. The tests show that indentation is
 * written right after each line break, using the level in force at that moment.
 */
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

// Job 8: indented text.
public class TextTests
{
	static (IndentTextWriter writer, StringWriter text) Writer(Func<string, string> transform = null)
	{
		var text = new StringWriter { NewLine = "\n" };
		return (new IndentTextWriter(text, transform), text);
	}

	[Fact]
	public void IndentFollowsEveryNewline()
	{
		var (writer, text) = Writer();
		writer.Write("a");
		writer.IndentAdd(1, "--");
		writer.Write("b\r\nc").WriteLine();
		writer.IndentLevel = 2;
		writer.WriteLine("d");
		writer.IndentSub(2);
		writer.Write("e").WriteFormat("{0}", 1).Write((object)2);
		var nl = Environment.NewLine;
		// The first WriteLine at level 1 writes "--". After IndentLevel = 2, "d" follows that
		// already written indent. The next break writes "--" plus two default spaces for level 2,
		// so IndentSub only affects later lines.
		Assert.Equal($"ab{nl}--c{nl}--d{nl}--  e12", text.ToString());
		Assert.Equal(0, writer.IndentLevel);
		// The level is already 0, so it cannot go lower.
		Assert.Throws<InvalidOperationException>(() => writer.IndentSub(1));
	}

	[Fact]
	public void IndentCharsAndTransform()
	{
		var (writer, text) = Writer(s => s.ToUpper());
		writer.IndentChar = '.';
		writer.IndentCharCount = 3;
		// A null indent string falls back to IndentChar repeated IndentCharCount times, giving
		// "...".
		writer.IndentAdd(1, null);
		writer.Write("x\ny");
		writer.Write((string)null);
		// The null write added nothing.
		Assert.Equal($"X{Environment.NewLine}...Y", text.ToString());
		Assert.Equal(1, writer.IndentLevel);
	}

	[Fact]
	public void CharNewlineIndentsLikeStringNewline()
	{
		var (writer, text) = Writer();
		writer.IndentLevel = 1;
		// A lone '\n' char triggers the indent just like a newline inside a string.
		writer.Write("a").Write('\n').Write("b");
		Assert.Equal($"a{Environment.NewLine}  b", text.ToString());
	}

	[Fact]
	public void OnlyLineCommandsWriteALineBreak()
	{
		var (writer, text) = Writer();
		new TextOutCommand { IndentLevel = 1, CommandType = TextOutCommandType.SectionStart }.WriteTo(writer);
		new TextOutCommand { CommandType = TextOutCommandType.Tab }.WriteTo(writer);
		writer.Write("a\nb");
		// SectionStart raised the level without writing a break, and Tab wrote nothing.
		Assert.Equal($"a{Environment.NewLine}  b", text.ToString());
	}

	[Fact]
	public void TextOutAndCommandsWriteThroughTheWriter()
	{
		var (writer, text) = Writer();
		new TextOut("a").WriteTo(writer);
		// A Line command writes a break and shifts the level by IndentLevel, here up one with a
		// tab. The later -1 returns "c" to column 0.
		new TextOutCommand { IndentLevel = 1, IndentChars = "\t", CommandType = TextOutCommandType.Line }.WriteTo(writer);
		new TextOut("b").WriteTo(writer);
		new TextOutCommand { IndentLevel = -1, CommandType = TextOutCommandType.Line }.WriteTo(writer);
		new TextOut("c").WriteTo(writer);
		var nl = Environment.NewLine;
		Assert.Equal($"a{nl}\tb{nl}c", text.ToString());

		Assert.Equal("t", new TextOut("t").Value(typeof(object)));
		Assert.Throws<ArgumentException>(() => new TextOut("t").Value(typeof(int)));
		Assert.Equal("<line (2)>", new TextOutCommand { IndentLevel = 2, CommandType = TextOutCommandType.Line }.ToString());
	}
}
