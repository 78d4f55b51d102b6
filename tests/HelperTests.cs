/*
 * Exercises the helper extensions: identifier cleaning, sequence joins and comparisons, pair
 * enumeration, type classification, collection element types, member lookup, attribute search,
 * generic type names and the file-backed string reader. Each fact checks typical inputs together
 * with the empty or null edge.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Extension;
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

// Jobs 15 to 18: identifiers, sequences, types and the file string reader.
public class HelperTests
{
	[Fact]
	public void CleanIdentifierJoinsWordsCapitalised()
	{
		// Underscore, hyphen, space and dot split words; each word is capitalised and the words
		// are joined, so input made only of separators gives "".
		Assert.Equal("MyFieldName2", GeneratorHelper.CleanIdentifier("my_field-name 2"));
		Assert.Equal("Ab", GeneratorHelper.CleanIdentifier("a.b"));
		Assert.Equal("", GeneratorHelper.CleanIdentifier("_ -"));
	}

	[Fact]
	public void SequenceHelpers()
	{
		Assert.Equal("1, 2, 3", new[] { 1, 2, 3 }.Concat(", "));
		// An empty sequence joins to "".
		Assert.Equal("", new int[0].Concat(", "));
		Assert.True(new[] { 1, 2, 3 }.ContainsAll(new[] { 3, 1 }));
		Assert.False(new[] { 1, 2 }.ContainsAll(new[] { 4 }));
		Func<int, int, bool> same = (a, b) => a == b;
		Assert.True(new[] { 1, 2, 3 }.StartsWithSequence(new[] { 1, 2 }, same));
		Assert.True(new[] { 1 }.StartsWithSequence(new[] { 1 }, same));
		// A source shorter than the prefix is false even when the part it has matches.
		Assert.False(new[] { 1 }.StartsWithSequence(new[] { 1, 2 }, same));
		Assert.False(new[] { 1, 3 }.StartsWithSequence(new[] { 1, 2 }, same));
		Assert.True(new[] { 1, 2 }.SequenceEqual(new[] { 1, 2 }, same));
		Assert.False(new[] { 1, 2 }.SequenceEqual(new[] { 1 }, same));
		Assert.False(new[] { 1, 2 }.SequenceEqual(new[] { 1, 3 }, same));
		Assert.Equal(new[] { "x" }, SingleEnumerable.Create("x"));

		// Combinations are unordered pairs with the first position before the second: 4 items give
		// 6.
		Assert.Equal(new[] { "12", "13", "14", "23", "24", "34" }, new[] { 1, 2, 3, 4 }.EnumCombinations().Select(p => $"{p.First}{p.Second}"));
		Assert.Equal(new[] { "12", "21" }, new[] { 1, 2, 2 }.EnumDispositions().Select(p => $"{p.First}{p.Second}").Distinct());
		// Dispositions are ordered pairs; the count is 4 rather than 6, so the pairing of the two
		// equal 2s is left out, and Distinct removes the repeats of (1,2) and (2,1).
		Assert.Equal(4, new[] { 1, 2, 2 }.EnumDispositions().Count());
	}

	class Sample
	{
		public int Count;
		public string Title { get; set; }
	}

	[Description("iface")]
	interface IMarked { }

	class Marked : IMarked { }

	class Holder
	{
		public Marked Field;
		[Description("own")] public Marked Own;
		public int Plain;
	}

	[Fact]
	public void TypesAreClassified()
	{
		// IsAnyOf is true when the type is assignable to any given type, as List<int> is to
		// IEnumerable.
		Assert.True(typeof(List<int>).IsAnyOf(typeof(string), typeof(IEnumerable)));
		Assert.False(typeof(int).IsAnyOf(typeof(string)));
		Assert.All(new[] { typeof(int), typeof(string), typeof(Guid), typeof(DateTime), typeof(DayOfWeek), typeof(decimal) }, t => Assert.True(t.IsSimple()));
		Assert.False(typeof(object).IsSimple());
		// char counts as an integer type, and sbyte counts as both integer and numeric.
		Assert.True(typeof(char).IsInteger());
		Assert.True(typeof(sbyte).IsInteger());
		Assert.True(typeof(sbyte).IsNumeric());
		Assert.False(typeof(double).IsInteger());
		Assert.True(typeof(float).IsReal());
		Assert.True(typeof(ulong).IsNumeric());
		Assert.False(typeof(string).IsNumeric());
		// Arrays, non-generic collections, generic collection interfaces and sets count as
		// collections; string and null do not.
		Assert.True(typeof(int[]).IsCollection());
		Assert.True(typeof(ArrayList).IsCollection());
		Assert.True(typeof(ICollection<int>).IsCollection());
		Assert.True(typeof(IList<int>).IsCollection());
		Assert.True(typeof(HashSet<int>).IsCollection());
		Assert.False(typeof(string).IsCollection());
		Assert.False(((Type)null).IsCollection());
		// With true the walk starts at the type itself, then object; by default it also yields
		// interfaces such as IList.
		Assert.Equal(new[] { typeof(ArrayList), typeof(object) }, typeof(ArrayList).EnumBaseTypes(true).Take(2));
		Assert.Contains(typeof(IList), typeof(ArrayList).EnumBaseTypes());
	}

	[Fact]
	public void MembersAndElementTypes()
	{
		Assert.Equal(typeof(string), typeof(string[]).GetCollectionElementType());
		// A dictionary's element type is its key type, ArrayList gives object, and
		// NameValueCollection gives string.
		Assert.Equal(typeof(int), typeof(Dictionary<int, string>).GetCollectionElementType());
		Assert.Equal(typeof(object), typeof(ArrayList).GetCollectionElementType());
		Assert.Null(typeof(object).GetCollectionElementType());
		Assert.Equal(typeof(string), typeof(NameValueCollection).GetCollectionElementType());
		// Lookup ignores case and also finds fields, since Count is a field.
		Assert.Equal(typeof(int), typeof(Sample).GetPropertyType("count"));
		Assert.Equal(typeof(string), typeof(Sample).GetPropertyType("TITLE"));
		Assert.Null(typeof(Sample).GetPropertyType("missing"));
		Assert.Equal(typeof(Sample), typeof(Sample).GetMemberType());
		// GetMemberType of a Type is that type, while a method gives null.
		Assert.Null(typeof(Sample).GetMethod("ToString").GetMemberType());
	}

	[Fact]
	public void AttributesAreFoundOnMemberTypeOrInterface()
	{
		// The member's own attribute wins; otherwise the attribute on the interface of the
		// member's type is found; Plain has neither.
		Assert.Equal("own", typeof(Holder).GetField("Own").FindAttribute<DescriptionAttribute>().Description);
		Assert.Equal("iface", typeof(Holder).GetField("Field").FindAttribute<DescriptionAttribute>().Description);
		Assert.Null(typeof(Holder).GetField("Plain").FindAttribute<DescriptionAttribute>());
	}

	[Fact]
	public void TypeNamesShowGenericArguments()
	{
		Assert.Equal("System.Collections.Generic.Dictionary<System.Int32,System.Collections.Generic.List<System.String>>",
			typeof(Dictionary<int, List<string>>).Format());
		Assert.Equal("System.String", typeof(string).Format());
		// Nested types use '+' and generic arguments sit in angle brackets with no spaces.
		Assert.Equal("System.Collections.Generic.List+Enumerator<System.Int32>", typeof(List<int>.Enumerator).Format());
	}

	[Fact]
	public void FileStringReaderKeepsTextAndName()
	{
		// Reading advances like a StringReader, while Text and ToString keep the whole text
		// whatever the position.
		var reader = new FileStringReader("one\ntwo", "a.txt");
		Assert.Equal("one", reader.ReadLine());
		Assert.Equal("one\ntwo", reader.Text);
		Assert.Equal("a.txt", ((IFileStream)reader).FileName);
		Assert.Equal("one\ntwo", reader.ToString());
		Assert.Equal("two", reader.ReadToEnd());
	}
}
