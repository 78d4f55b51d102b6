/*
 * Builds a command provider, gives it to a shell bound to the standard console, imports the
 * shell's attributed methods as commands, then runs the read-execute loop until quit closes it.
 * The shell must exist before the import, because ImportCommands takes this instance and binds its
 * methods.
 */
using Mirelio.Lex;
using Mirelio.Nodes;

var provider = new MethodCommandProvider();
var shell = new LexShell(new StandardConsole(), provider);
provider.ImportCommands(shell);
shell.Run();

/// <summary>
/// A console shell that scans files with lexer rules.
/// </summary>
class LexShell : CommandLineOutput
{
    public LexShell(ITextConsole console, ICommandProvider commandProvider)
        : base(console, commandProvider)
    {
    }

    [Command("quit", Description = "Leave the shell.")]
    public void Quit()
    {
        Close();
    }

    [Command("scan", Description = "Print the tokens of a file: line, start, length, rule and text.")]
    public string[] Scan(
        [CommandArgument(Description = "The file to scan.")] string file,
        [CommandArgument(Description = "The rules file; the shipped rules.xml when left out.")] string rules)
    {
        var scanner = new SimpleLexScanner();
        // A null rules argument means the option was left out; rules.xml is then taken from the
        // executable's folder rather than the working directory.
        scanner.LoadFile(rules ?? Path.Combine(AppContext.BaseDirectory, "rules.xml"));
        var lines = File.ReadAllLines(file);
        return scanner.Scan(lines)
            .Select(t => $"{t.Line} {t.StartIndex} {t.Length} {t.Item.Name} {lines[t.Line].Substring(t.StartIndex, t.Length)}")
            .ToArray();
    }
}
