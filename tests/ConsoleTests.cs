/*
 * Drives CommandLineOutput's console loop with ScriptConsole, which feeds scripted lines and
 * records the prompt at each read, and with StandardConsole over a redirected Console. Shell adds
 * quit and a two-value command. The tests also check the order in which RequireLocal answers
 * service requests.
 */
using Mirelio.Nodes;
using Talnovia.ServiceModel;
using Xunit;

namespace Mirelio.Tests;

public class ScriptConsole : ITextConsole
{
	public ScriptConsole(params string[] lines) { In = new StringReader(string.Join("\n", lines)); }
	public List<string> Prompts = new();
	public string PromptText { get; set; }
	public TextWriter Out { get; } = new StringWriter();
	public TextReader In { get; }
	/// <summary>
	/// The prompt is recorded at each read, so Prompts counts how many lines the loop asked for.
	/// </summary>
	public string ReadLine() { Prompts.Add(PromptText); return In.ReadLine(); }
	public void Clear() { }
}

public class Shell : CommandLineOutput
{
	public Shell(ITextConsole console, ICommandProvider provider) : base(console, provider) { }

	[Command]
	public void Quit() => Close();

	[Command]
	public string[] Both(string a, string b) => new[] { a, b };
}

// Job 4: the console loop.
public class ConsoleTests
{
	static Shell Start(ITextConsole console, out MethodCommandProvider provider)
	{
		provider = new MethodCommandProvider();
		var shell = new Shell(console, provider);
		// Both the shell and Calc are imported into one provider, so the loop sees both command
		// sets.
		provider.ImportCommands(shell);
		provider.ImportCommands(new Calc());
		return shell;
	}

	[Fact]
	public void RunPrintsResultsAndErrorsUntilClose()
	{
		var console = new ScriptConsole("add 1 2", "both /a x /b y", "both /a x", "nope", "quit", "add 5 5");
		Start(console, out _).Run();
		// An array result prints one item per line, so a missing b prints an empty line; after
		// quit, "add 5 5" is never read, hence five prompts for six lines.
		Assert.Equal("3\nx\ny\nx\n\nerror: Unknown command.\n", console.Out.ToString().Replace("\r", ""));
		Assert.Equal(new[] { "> ", "> ", "> ", "> ", "> " }, console.Prompts);
	}

	[Fact]
	public void StandardConsoleReadsAndWritesTheRealConsole()
	{
		// The real Console streams are swapped and restored in finally, so later tests see the
		// original ones.
		var (oldIn, oldOut) = (Console.In, Console.Out);
		var written = new StringWriter();
		try
		{
			Console.SetIn(new StringReader("add 2 2\nquit\n"));
			Console.SetOut(written);
			Start(new StandardConsole(), out _).Run();
		}
		finally
		{
			Console.SetIn(oldIn);
			Console.SetOut(oldOut);
		}
		// StandardConsole writes a line break before each "> " prompt, and the result 4 follows
		// the first prompt on the same line.
		Assert.Equal("\n> 4\n\n> ", written.ToString().Replace("\r", ""));
	}

	[Fact]
	public void RequestIsAnsweredByItselfThenConsoleThenProvider()
	{
		var console = new StandardConsole();
		var shell = Start(console, out var provider);
		// RequireLocal answers first from the shell, then from its console, then from its
		// provider, and returns null when none fits.
		Assert.Same(shell, shell.RequireLocal(new ServiceRequest(typeof(ICommandOutput))));
		Assert.Same(console, shell.RequireLocal(new ServiceRequest(typeof(ITextConsole))));
		Assert.Same(provider, shell.RequireLocal(new ServiceRequest(typeof(BaseCommandProvider))));
		Assert.Null(shell.RequireLocal(new ServiceRequest(typeof(string))));
	}
}
