/*
 * Loads lexer rules from XML, where each element kind is a rule, scans lines into tokens of line,
 * start, length, rule and state, and tests rule items on their own. A group left open at a line's
 * end leaves state 1 on the token, and the next line resumes inside that group.
 */
using System.Xml.Linq;
using Mirelio.Lex;
using Xunit;

namespace Mirelio.Tests;

// Job 1: lexing with XML rules.
public class LexTests
{
	const string Rules = """
		<lex>
		  <regexp name="space">[ ]+</regexp>
		  <string name="if">if</string>
		  <regexp name="ident">[a-z]+</regexp>
		  <list name="op"><string>=</string><string>==</string></list>
		  <group name="comment"><start><string>/*</string></start><end><string>*/</string></end></group>
		  <group name="text"><start><string>"</string></start><end><string>"</string></end><escape><string>\"</string></escape></group>
		  <string name="tab">\t</string>
		  <unknown>x</unknown>
		</lex>
		""";

	static SimpleLexScanner Scanner()
	{
		var scanner = new SimpleLexScanner();
		scanner.Load(XDocument.Parse(Rules));
		return scanner;
	}

	static string[] Describe(IEnumerable<LexToken> tokens) =>
		tokens.Select(t => $"{t.Line}:{t.StartIndex}:{t.Length}:{t.Item.Name}:{t.State}").ToArray();

	[Fact]
	public void LoadFileAndScanLinesIntoTokens()
	{
		// The file is deleted right after LoadFile, so the rules must be read entirely at load.
		var file = Path.GetTempFileName();
		File.WriteAllText(file, Rules);
		var scanner = new SimpleLexScanner();
		scanner.LoadFile(file);
		File.Delete(file);

		var tokens = scanner.Scan(new[] { "a == b /* x", "y */ if" });

		Assert.Equal(new[] {
			"0:0:1:ident:0", "0:1:1:space:0", "0:2:2:op:0", "0:4:1:space:0", "0:5:1:ident:0", "0:6:1:space:0",
			"0:7:4:comment:1", "1:0:4:comment:0", "1:4:1:space:0", "1:5:2:if:0" }, Describe(tokens));
	}

	[Fact]
	public void LongestMatchWinsAndEarlierItemWinsTies()
	{
		var scanner = Scanner();
		// "if" matches both if and ident at length 2, and the earlier if rule wins; "iff" lets
		// ident win by length.
		Assert.Equal("if", scanner.ScanSingle("if", 0, 2).Item.Name);
		Assert.Equal("ident", scanner.ScanSingle("iff", 0, 3).Item.Name);
		Assert.Equal(1, scanner.ScanSingle("ab", 1, 1).Length);
	}

	[Fact]
	public void ScanStopsAtTextNoRuleMatches()
	{
		Assert.Equal(new[] { "0:0:1:ident:0", "0:1:1:space:0", "1:0:1:ident:0" },
			Describe(Scanner().Scan(new[] { "a # b", "c" })));
		Assert.Null(Scanner().ScanSingle("#", 0, 1));
	}

	[Fact]
	public void UpDirectionCountsLinesDown()
	{
		// Going Up, line numbers start at the given 5 and decrease with each input line.
		Assert.Equal(new[] { 5, 4, 3 }, Scanner().Scan(new[] { "a", "b", "c" }, 5, ScanDirection.Up).Select(t => t.Line));
		Assert.Equal(new[] { "5:0:1:ident:0", "5:1:1:space:0", "5:2:2:comment:1", "4:0:1:ident:0" },
			Describe(Scanner().Scan(new[] { "a /*", "b" }, 5, ScanDirection.Up)));
	}

	[Fact]
	public void GroupSkipsEscapesAndStaysOpenOverEmptyLines()
	{
		var scanner = Scanner();
		// The escaped quote does not close the text, so the token spans all 6 characters; the
		// empty line yields no token while the comment stays open.
		Assert.Equal(new[] { "0:0:6:text:0", "0:6:1:space:0" }, Describe(scanner.Scan(new[] { "\"a\\\"b\" " })));
		Assert.Equal(new[] { "0:0:2:comment:1", "2:0:2:comment:0" }, Describe(scanner.Scan(new[] { "/*", "", "*/" })));
	}

	[Fact]
	public void LiteralsMatchOrdinally()
	{
		var scanner = Scanner();
		// Literals compare ordinally: the soft hyphen blocks a match at 0, and "=\0=" matches only
		// the first "=".
		Assert.Null(scanner.ScanSingle("\u00AD=", 0, 2));
		Assert.Equal("op", scanner.ScanSingle("\u00AD=", 1, 1).Item.Name);
		Assert.Equal(1, scanner.ScanSingle("=\0=", 0, 3).Length);
	}

	[Fact]
	public void ItemsMatchOnTheirOwn()
	{
		var text = new LexString();
		text.Load(XElement.Parse("<string name='t'>\\t</string>"));
		int state = 0;
		// The XML "\t" loads as a tab; Match returns the length matched at the start position, or
		// -1.
		Assert.Equal(1, text.Match("a\tb", 1, 2, ref state));
		Assert.Equal(-1, text.Match("a\tb", 0, 3, ref state));

		var regexp = new LexRegExp();
		regexp.Load(XElement.Parse("<regexp>[0-9]+</regexp>"));
		// The pattern must match at the start position, so "a12" from 0 fails.
		Assert.Equal(-1, regexp.Match("a12", 0, 3, ref state));
		Assert.Equal(2, regexp.Match("a12", 1, 2, ref state));

		var list = new LexList();
		list.Load(XElement.Parse("<list><string>a</string><string>ab</string></list>"));
		// A list returns its longest matching entry, so "ab" beats "a".
		Assert.Equal(2, list.Match("abc", 0, 3, ref state));
		Assert.Equal(-1, list.Match("c", 0, 1, ref state));

		var group = new LexGroup();
		group.Load(XElement.Parse("<group><start><string>(</string></start><end><string>)</string></end></group>"));
		Assert.Equal(-1, group.Match("x(a)", 0, 4, ref state));
		Assert.Equal(3, group.Match("(a)b", 0, 4, ref state));
		Assert.Equal(0, state);
		// An unclosed group returns the rest of the line and sets state to 1; the next call with
		// that state consumes up to and including ")", length 2, and resets state to 0.
		Assert.Equal(2, group.Match("(a", 0, 2, ref state));
		Assert.Equal(1, state);
		Assert.Equal(2, group.Match("b)c", 0, 3, ref state));
		Assert.Equal(0, state);
	}
}
