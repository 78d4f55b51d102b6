/*
 * Imports Calc's attributed methods into a MethodCommandProvider, runs text lines through
 * ExecuteCommand, and collects every result or error in a Recorder. The tests cover positional and
 * named arguments, type conversion, arrays, case-insensitive names, error messages and the
 * built-in help command.
 */
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

public class Recorder : ICommandOutput
{
	public List<object> Items = new();
	public void Out(object obj) => Items.Add(obj);
	/// <summary>
	/// Errors get an "error: " prefix so expected lines can tell them apart from results.
	/// </summary>
	public string[] Lines => Items.Select(a => a is ErrorMessage ? "error: " + a : a.ToString()).ToArray();
}

public class Calc
{
	/// <summary>
	/// With no name given, the command takes the method's name.
	/// </summary>
	[Command(Description = "Adds two numbers.")]
	public int Add(int a, int b) => a + b;

	/// <summary>
	/// In the help and in the tests, every parameter here is passed as a /name option; "greet"
	/// alone yields "" because name arrives null, times defaults to 1, and string.Join renders null
	/// as empty.
	/// </summary>
	[Command("greet", Description = "Greets someone.")]
	public string Greet([CommandArgument(Description = "who")] string name, [CommandArgument(Default = 1)] int times, bool? loud)
		=> string.Join(" ", Enumerable.Repeat(loud == true ? name.ToUpper() : name, times));

	[Command]
	public string Paint(ConsoleColor color, double size) => $"{color} {size}";

	[Command]
	public string Join(string[] word, int[] n) => string.Join(" ", word ?? new string[0]) + " " + (n ?? new int[0]).Sum();

	[Command]
	public void Fail() => throw new InvalidOperationException("boom");

	/// <summary>
	/// Without the Command attribute this method is not imported, so typing it gives "Unknown
	/// command.".
	/// </summary>
	public int NotACommand() => 0;
}

// Jobs 2 and 3: typed text commands and their help.
public class CommandTests
{
	/// <summary>
	/// A fresh provider and recorder are made per call; lines in one call share them.
	/// </summary>
	static string[] Run(params string[] lines)
	{
		var provider = new MethodCommandProvider();
		provider.ImportCommands(new Calc());
		var output = new Recorder();
		provider.Output = output;
		foreach (var line in lines)
			provider.ExecuteCommand(line);
		return output.Lines;
	}

	[Fact]
	public void ImportedCommandsRunTypedLines()
	{
		Assert.Equal(new[] { "5" }, Run("add 2 3"));
	}

	[Fact]
	public void OptionalParametersComeAsNamedOptions()
	{
		// A quoted value keeps its space, and /loud with no value sets the nullable bool to true.
		Assert.Equal(new[] { "Ann Lee", "ann ann ann", "BO BO", "" },
			Run("greet /name \"Ann Lee\"", "greet /times 3 /name ann", "greet /loud /name bo /times 2", "greet"));
	}

	[Fact]
	public void EnumsAndNumbersAreConverted()
	{
		Assert.Equal(new[] { "Red 2.5" }, Run("paint red 2.5"));
	}

	[Fact]
	public void BadLinesGiveErrors()
	{
		Assert.Equal(new[] {
			"error: Unknown command.",
			"error: Unknown command.",
			"error: Argument b is required.",
			"error: Invalid arguments, expected 2, passed 3",
			"error: Argument a must be a valid Int32.",
			"error: Argument name was specified too many times.",
			"error: Invalid option /bogus",
			"error: Argument color must be a valid ConsoleColor.",
			"error: boom" },
			Run("nope", "notacommand", "add 1", "add 1 2 3", "add x 2", "greet /name a /name b", "greet /bogus 1", "paint mauve 1", "fail"));
	}

	[Fact]
	public void ParseCommandSplitsNamesValuesAndQuotes()
	{
		var command = new MethodCommandProvider().ParseCommand("cmd 1 /a /b \"x y\" 2");
		Assert.Equal("cmd", command.Name);
		// Positional values get indexes 0, 1, and so on, and named options get -1; /a is followed
		// by another option, so its value is empty, while /b takes the quoted "x y".
		Assert.Equal(new[] { "0::1", "-1:a:", "-1:b:x y", "1::2" },
			command.Arguments.Select(a => $"{a.Index}:{a.Name}:{a.Value}"));
		Assert.Empty(new MethodCommandProvider().ParseCommand("cmd").Arguments);
	}

	[Fact]
	public void HelpListsCommandsSorted()
	{
		// Help is itself an imported command; names are upper-cased and padded to the longest,
		// GREET.
		Assert.Equal(new[] {
			"ADD   - Adds two numbers.",
			"FAIL  - ",
			"GREET - Greets someone.",
			"HELP  - Show this help.",
			"JOIN  - ",
			"PAINT - " }, Run("help"));
		Assert.Equal(new[] { "error: command nope not found" }, Run("help /commandName nope"));
		// A trailing space gives the same output as no arguments.
		Assert.Equal(Run("help"), Run("help "));
	}

	[Fact]
	public void HelpDescribesOneCommand()
	{
		Assert.Equal(new[] {
			"GREET - Greets someone.",
			"  name (String, /name) - who",
			"  times (Int32, /times, default 1)",
			"  loud (Boolean, /loud)",
			"JOIN - ",
			"  word (String, /word, several values)",
			"  n (Int32, /n, several values)",
			"ADD - Adds two numbers.",
			"  a (Int32, position 0)",
			"  b (Int32, position 1)" }, Run("help /commandName greet", "help /commandName join", "help /commandName ADD"));
	}

	[Fact]
	public void ArrayParametersTakeSeveralValues()
	{
		// Repeated options fill array parameters in order; left out, they arrive null, giving an
		// empty join, a space, and the sum 0.
		Assert.Equal(new[] { "a b 3", " 0" }, Run("join /word a /n 1 /word b /n 2", "join"));
	}

	[Fact]
	public void TypedNamesFindCommandsWhateverTheirCase()
	{
		Assert.Equal(new[] { "3", "3" }, Run("ADD 1 2", "Add 1 2"));
	}
}
