/*
 * Tests check two things: a per-file parse cache and a table that hands out reference ids. The
 * cache tests open StreamReaders on temp files and pass flags. They check that UseCache returns
 * the stored result until the file's write time moves, that None skips the cache, and that partial
 * results are parsed again each time. A static counter on PartialParser records how many parses
 * actually ran.
 */
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

// Job 13: parsing text to lines, with a per-file cache.
public class ParserCacheTests
{
	/// <summary>
	/// Each call opens and disposes its own reader, so every parse sees the file as it currently is
	/// on disk.
	/// </summary>
	static object Parse(LanguageParserCache<TextLinesParser> cache, string file, LanguageParseFlags flags)
	{
		using var reader = new StreamReader(file);
		return cache.Parse(reader, flags);
	}

	[Fact]
	public void CacheReusesResultWhileFileIsUnchanged()
	{
		var file = Path.GetTempFileName();
		File.WriteAllText(file, "a\r\nb\n");
		var cache = new LanguageParserCache<TextLinesParser>();
		try
		{
			var first = Parse(cache, file, LanguageParseFlags.UseCache);
			Assert.Equal(new[] { "a", "b" }, (List<string>)first);
			Assert.Same(first, Parse(cache, file, LanguageParseFlags.UseCache));
			// With None the cache is bypassed, so a new list comes back even though one is stored.
			Assert.NotSame(first, Parse(cache, file, LanguageParseFlags.None));

			File.WriteAllText(file, "c");
			// The write time is pushed a minute ahead so the file counts as changed; the next
			// UseCache call must return the new content, not the stored list.
			File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
			Assert.Equal(new[] { "c" }, (List<string>)Parse(cache, file, LanguageParseFlags.UseCache));
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void PartialResultsAreReturnedButNotCached()
	{
		var file = Path.GetTempFileName();
		var cache = new LanguageParserCache<PartialParser>();
		try
		{
			using (var reader = new StreamReader(file))
				Assert.IsType<PartialResult>(cache.Parse(reader, LanguageParseFlags.UseCache));
			using (var reader = new StreamReader(file))
				Assert.IsType<PartialResult>(cache.Parse(reader, LanguageParseFlags.UseCache));
			// Two calls giving two parses shows the first partial result was not stored.
			Assert.Equal(2, PartialParser.Parses);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void ReadersWithoutAFileAreParsedDirectly()
	{
		var cache = new LanguageParserCache<TextLinesParser>();
		var text = new FileStringReader("x\ny", "virtual.txt");
		Assert.Equal(new[] { "x", "y" }, (List<string>)cache.Parse(text, LanguageParseFlags.UseCache));
		// Empty input yields an empty list, not null.
		Assert.Empty((List<string>)new TextLinesParser().Parse(new StringReader(""), LanguageParseFlags.None));
	}
}

public class PartialResult : IParseResult
{
	public bool IsPartial => true;
}

public class PartialParser : ILanguageParser
{
	/// <summary>
	/// Shared by all instances and incremented on every Parse call.
	/// </summary>
	public static int Parses;
	public string Name => "Partial";
	public object Parse(TextReader inputText, LanguageParseFlags flags) { Parses++; return new PartialResult(); }
}

public class Referenced : IReferenceObject
{
	public int ReferenceId { get; set; }
}

// Job 14: the reference table.
public class ReferencesTableTests
{
	[Fact]
	public void RegisteredObjectsAreFetchedById()
	{
		var table = new ReferencesTable();
		var objects = Enumerable.Range(0, 150).Select(_ => new Referenced()).ToArray();
		// Ids follow registration order from 0, and RegisterObject also writes the id back into
		// ReferenceId.
		var ids = objects.Select(table.RegisterObject).ToArray();
		Assert.Equal(Enumerable.Range(0, 150), ids);
		Assert.Equal(149, objects[149].ReferenceId);
		Assert.Same(objects[42], table.GetObject(42));
		// 150 is one past the last registered id.
		Assert.Throws<ArgumentOutOfRangeException>(() => table.GetObject(150));
	}
}
