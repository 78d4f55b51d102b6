/*
 * Parses a command line made of a name followed by positional values and /option switches, checks
 * it against a registered Command definition, converts each value to its declared type, and hands
 * the resulting argument array to a subclass's ExecuteCommand. ParseCommand is a character state
 * machine that produces a TextCommand. ExecuteCommand(string) looks the name up in _commands
 * regardless of case, validates and converts the values, then calls the abstract overload and
 * sends any non-null result and every error through Output. Errors are wrapped in ErrorMessage so
 * an output can tell them from results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    /// <summary>
    /// Marks error text so outputs can format it differently from ordinary results.
    /// </summary>
    public struct ErrorMessage
    {
        public string Text;

        public override string ToString()
        {
            return Text;
        }
    }

    [ComVisibleAttribute(true)]
    public abstract class BaseCommandProvider : ServiceObject, ICommandProvider
    {
        public class TextCommandArgument
        {
            /// <summary>
            /// Position among the unnamed arguments counting from 0, or -1 for a named /option.
            /// </summary>
            public int Index;
            public string Name;
            public string Value;

            /// <summary>
            /// Shared instance for commands that have no arguments.
            /// </summary>
            public static readonly TextCommandArgument[] EmptyList = new TextCommandArgument[0];
        }

        public class TextCommand
        {
            public string Name;
            public TextCommandArgument[] Arguments;
        }

        /// <summary>
        /// Command definitions keyed by name; lookups ignore case, as set up in the constructor.
        /// </summary>
        protected Dictionary<string, Command> _commands;
        protected ICommandOutput _output;

        public BaseCommandProvider()
        {
            _commands = new Dictionary<string, Command>(System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Must be set before a command runs, since Out writes through it.
        /// </summary>
        public ICommandOutput Output { get { return _output; } set { _output = value; } }

        /// <summary>
        /// Receives the definition and one converted value per entry of its Arguments, in the same
        /// order; a non-null return is written to Output.
        /// </summary>
        protected abstract object ExecuteCommand(Command command, object[] arguments);
        
        public void ExecuteCommand(string commandText)
        {
            var command = ParseCommand(commandText);

            if (command != null)
            {
                Command cmdDef;
                if (_commands.TryGetValue(command.Name, out cmdDef))
                {
                    // Only positional values are counted here, and named options are checked
                    // separately below. Passing more positional values than there are mandatory
                    // arguments stops before any conversion.
                    var passedArgumentsCount = command.Arguments.Where(a => a.Index != -1).Count();
                    var mandatoryArgumentsCount = cmdDef.Arguments.Where(a => !a.Optional).Count();

                    if (passedArgumentsCount > mandatoryArgumentsCount)
                    {
                        OutError(string.Format("Invalid arguments, expected {0}, passed {1}", mandatoryArgumentsCount, passedArgumentsCount));
                        return;
                    }

                    var arguments = new object[cmdDef.Arguments.Length];
                    bool valid = true;
                    
                    // Named options must match a defined argument name exactly, case included;
                    // every unknown one is reported, and the command is then not run.
                    foreach (var argument in command.Arguments)
                    {
                        if (!string.IsNullOrEmpty(argument.Name) && !cmdDef.Arguments.Any(a => a.Name == argument.Name))
                        {
                            OutError(string.Format("Invalid option /{0}", argument.Name));
                            valid = false;
                        }
                    }

                    for (int i = 0; i < arguments.Length; i++)
                    {
                        var argument = cmdDef.Arguments[i];
                        string[] argumentValues = null;
                        bool valueOk = true;

                        // Optional arguments are filled from named /options and mandatory ones
                        // from positional values by Index, so a mandatory argument cannot be
                        // supplied by name.
                        if (argument.Optional)
                        {
                            argumentValues = command.Arguments.Where(a => a.Name == argument.Name).Select(a => a.Value).ToArray();
                            if (argumentValues.Count() > 1 && !argument.Multiple)
                            {
                                OutError(string.Format("Argument {0} was specified too many times.", argument.Name));
                                valueOk = false;
                            }
                        }
                        else
                        {
                            argumentValues = command.Arguments.Where(a => a.Index == argument.Index).Select(a => a.Value).ToArray();
                            if (!argumentValues.Any())
                            {
                                OutError(string.Format("Argument {0} is required.", argument.Name));
                                valueOk = false;
                            }
                        }
                        
                        if (valueOk)
                        {
                            // An optional argument that was not passed takes its DefaultValue.
                            if (argumentValues.Length == 0)
                            {
                                arguments[i] = argument.DefaultValue;
                            }
                            else
                            {
                                bool error = false;
                                object[] values = new object[argumentValues.Length];
                                // convert into valid type
                                for (int j = 0; j < argumentValues.Length; j++)
                                {
                                    object value = null;
                                    var argVal = argumentValues[j];

                                    // A bare switch such as /force has no value; for a bool
                                    // argument that means true, otherwise the default is used.
                                    if (string.IsNullOrEmpty(argVal))
                                    {
                                        if (argument.Type == typeof(bool))
                                        {
                                            value = true;
                                        }
                                        else
                                        {
                                            value = argument.DefaultValue;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Enum names are matched ignoring case and other types
                                            // go through Convert.ChangeType; any failure is
                                            // reported as an invalid value of that type.
                                            if (argument.Type.IsEnum)
                                            {
                                                value = System.Enum.Parse(argument.Type, argVal, true);
                                            }
                                            else
                                            {
                                                value = System.Convert.ChangeType(argVal, argument.Type);
                                            }
                                        }
                                        catch
                                        {
                                            OutError(string.Format("Argument {0} must be a valid {1}.", argument.Name, argument.Type.Name));
                                            error = true;
                                        }
                                    }
                                    values[j] = value;
                                }

                                if (!error)
                                {
                                    // Example: /n 1 /n 2 for an optional Multiple int argument is
                                    // unboxed into an int array holding 1 and 2, not an object
                                    // array.
                                    if (argument.Multiple)
                                    {
                                        // The method takes an array of the element type.
                                        var array = System.Array.CreateInstance(argument.Type, values.Length);
                                        System.Array.Copy(values, array, values.Length);
                                        arguments[i] = array;
                                    }
                                    else
                                    {
                                        // At most one value reaches this point, because repeats of
                                        // a non-Multiple option were rejected above and positional
                                        // indexes are unique.
                                        arguments[i] = values.SingleOrDefault();
                                    }
                                }
                                else
                                {
                                    valid = false;
                                }
                            }
                        }
                        else
                        {
                            valid = false;
                        }
                    }

                    // An error above only suppresses the call; all of its messages have already
                    // been written.
                    if (valid)
                    {
                        try
                        {
                            var res = ExecuteCommand(cmdDef, arguments);
                            if (res != null)
                            {
                                Out(res);
                            }
                        }
                        catch(System.Reflection.TargetInvocationException e)
                        {
                            // A TargetInvocationException is reported by its inner exception's
                            // message; other exceptions are not caught here.
                            OutError(e.InnerException.Message);
                        }
                    }
                }
                else
                {
                    OutError("Unknown command.");
                    return;
                }
            }
            else
            {
                OutError("Syntax error.");
            }
        }

        /// <summary>
        /// Errors go to Out wrapped in ErrorMessage; subclasses may override either method.
        /// </summary>
        protected virtual void OutError(string text)
        {
            Out(new ErrorMessage() { Text = text });
        }

        protected virtual void Out(object obj)
        {
            _output.Out(obj);
        }


        /// <summary>
        /// Reads one character past the end as '\0', which acts as a final separator so the last
        /// name, option or value is completed. This method itself never returns null; an empty text
        /// gives an empty name and no arguments. Example: copy a /f gives name copy, a positional
        /// argument a with Index 0, and a named argument f with Index -1 and a null Value.
        /// </summary>
        public TextCommand ParseCommand(string text)
        {
            int textPtr = 0;

            // States: 0 command name, 1 spaces after it, 2 start of an argument, 3 option name, 4
            // spaces after an option name, 5 start of an option value, 6 unquoted value, 7 spaces
            // after a value, 8 quoted value.
            int state = 0;

            var curText = new StringBuilder();
            TextCommandArgument curArg = null;

            var result = new TextCommand();
            List<TextCommandArgument> arguments = null;
            bool argumentComplete = false;

            int argIndexer = 0;

            while (textPtr <= text.Length)
            {
                char curChar = textPtr == text.Length ? '\0' : text[textPtr];
                // Cleared when a state passes the same character on to the next state without
                // consuming it.
                bool increment = true;

                switch (state)
                {
                    case 0:
                        if (curChar == ' ' || curChar == '\0')
                        {
                            state = 1;
                            result.Name = curText.ToString();
                        }
                        else
                        {
                            curText.Append(curChar);
                        }
                        break;

                    case 1:
                        if (curChar != ' ' && curChar != '\0')
                        {
                            state = 2;
                            increment = false;
                        }
                        break;

                    case 2: // new argument
                        if (curChar == '/')
                        {
                            state = 3;
                        }
                        else if (curChar == '"')
                        {
                            state = 8;
                        }
                        else
                        {
                            // Plain text starts a positional value, and the character is read
                            // again in state 6.
                            state = 6;
                            increment = false;
                        }
                        curText.Length = 0;
                        // Tells the block below to store the previous argument, if there is one,
                        // and start a fresh one; the first time, there is none to store.
                        argumentComplete = true;
                        break;

                    case 3:
                        if (curChar == ' ' || curChar == '\0')
                        {
                            curArg.Name = curText.ToString();
                            state = 4;
                        }
                        else
                        {
                            curText.Append(curChar);
                        }
                        break;

                    case 4:
                        if (curChar != ' ')
                        {
                            state = 5;
                            increment = false;
                        }
                        break;

                    case 5: // argument value
                        // A slash right after an option name means that option was a bare switch,
                        // so it is stored without a value and a new option begins.
                        if (curChar == '/')
                        {
                            state = 3;
                            argumentComplete = true;
                        }
                        else if (curChar == '"')
                        {
                            state = 8;
                            curText.Length = 0;
                        }
                        else
                        {
                            state = 6;
                            curText.Length = 0;
                            increment = false;
                        }
                        break;

                    case 6:
                        if (curChar == ' ' || curChar == '\0')
                        {
                            curArg.Value = curText.ToString();
                            state = 7;
                        }
                        else
                        {
                            curText.Append(curChar);
                        }
                        break;

                    case 7:
                        if (curChar != ' ' && curChar != '\0')
                        {
                            state = 2;
                            increment = false;
                        }
                        break;

                    case 8: // argument value quoted
                        // A missing closing quote is tolerated, because the end of the text closes
                        // the value.
                        if (curChar == '"' || curChar == '\0')
                        {
                            curArg.Value = curText.ToString();
                            state = 7;
                        }
                        else
                        {
                            curText.Append(curChar);
                        }
                        break;
                }

                if (curArg != null)
                {
                    // At the end of the text, an argument still being built is stored here, since
                    // no later state 2 will store it.
                    if (argumentComplete || (curChar == '\0' && increment))
                    {
                        if (string.IsNullOrEmpty(curArg.Name))
                        {
                            curArg.Index = argIndexer++;
                        }
                        else
                        {
                            curArg.Index = -1;
                        }

                        arguments.Add(curArg);
                    }
                }

                // Runs after the storing step, so the previous argument is saved before curArg is
                // replaced.
                if (argumentComplete)
                {
                    if (arguments == null)
                        arguments = new List<TextCommandArgument>();
                    curArg = new TextCommandArgument();
                    curText.Length = 0;
                    argumentComplete = false;
                }

                if (increment)
                    textPtr++;
            }

            if (arguments != null)
            {
                result.Arguments = arguments.ToArray();
            } 
            else
            {
                result.Arguments = TextCommandArgument.EmptyList;
            }

            return result;
        }
        
    }
}
