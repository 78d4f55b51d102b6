/*
 * Turns public methods marked with CommandAttribute into named commands, reflecting over their
 * parameters to describe each argument, and runs those commands through reflection. The
 * constructor imports the provider's own methods, so help and any attributed method of a subclass
 * are available at once; ImportCommands can add methods of other objects, which are then invoked
 * on those objects. Commands are stored in _commands under their lowercase name, and
 * ExecuteCommand passes its argument array unchanged to MethodInfo.Invoke on the stored target.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Mirelio.Nodes
{
    /// <summary>
    /// Represent an option provider that run commands defined in a class
    /// Command are extended by using the CommandAttribute attribute.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MethodCommandProvider : BaseCommandProvider
    {
        public MethodCommandProvider()
            : base()
        {
            // GetType() returns the runtime type, so the attributed methods of a subclass are
            // imported too, bound to this instance.
            this.ImportCommands(this);
        }

        [CommandAttribute("help", Description = "Show this help.")]
        public void Help([CommandArgumentAttribute(Optional = true)] string commandName)
        {
            // With a name, prints the full entry for that command; with null or empty, prints one
            // summary line per command in name order.
            if (!string.IsNullOrEmpty(commandName))
            {                
                Command command;
                if (!_commands.TryGetValue(commandName, out command))
                {
                    OutError(string.Format("command {0} not found", commandName));
                    return;
                }
                OutCommandInfo(command, simpleMode:false);
                return;
            }
            foreach (Command command in _commands.Values.OrderBy(a => a.Name))
            {
                OutCommandInfo(command, simpleMode:true);
            }
        }

        protected void OutCommandInfo(Command command, bool simpleMode)
        {
            // Width of the longest command name, used to line descriptions up in a column; with
            // the names help and run the width is 4, so RUN is padded to "RUN ".
            int maxLen = _commands.Keys.Max(a => a.Length);
            if (simpleMode)
            {
                Out(string.Format("{0} - {1}", command.Name.ToUpper().PadRight(maxLen, ' '), command.Description));
                return;
            }
            Out(string.Format("{0} - {1}", command.Name.ToUpper(), command.Description));
            foreach (var argument in command.Arguments)
            {
                // An optional string argument called name with no default prints "  name (String,
                // /name)"; a required int at index 0 prints "  count (Int32, position 0)".
                Out(string.Format("  {0} ({1}, {2}{3}{4}){5}", argument.Name, argument.Type.Name,
                    argument.Optional ? "/" + argument.Name : "position " + argument.Index,
                    argument.Multiple ? ", several values" : "",
                    argument.DefaultValue != null ? ", default " + argument.DefaultValue : "",
                    string.IsNullOrEmpty(argument.Description) ? "" : " - " + argument.Description));
            }
        }

        public void ImportCommands(object obj)
        {
            foreach (MethodInfo method in obj.GetType().GetMethods())
            {
                // SingleOrDefault throws if a method carries more than one CommandAttribute.
                CommandAttribute attr = method.GetCustomAttributes(true).OfType<CommandAttribute>().SingleOrDefault();
                if (attr != null)
                {
                    Command c = new Command();
                    // The name falls back to the method name and is lowercased, so Help becomes
                    // help; a later method with the same name replaces the earlier entry in
                    // _commands.
                    c.Name = (string.IsNullOrEmpty(attr.Name) ? method.Name : attr.Name).ToLower();
                    c.CommandData = method;
                    c.Context = obj;
                    c.Description = attr.Description;
                    var p = method.GetParameters();
                    c.Arguments = new CommandArgument[p.Length];
                    int argCount = 0;
                    for (int i = 0; i < p.Length; i++)
                    {
                        var parameter = p[i];
                        var a = new CommandArgument();
                        a.Name = parameter.Name;
                        a.Type = parameter.ParameterType;
                        // An array parameter is described by its element type and accepts several
                        // values.
                        if (a.Type.IsArray)
                        {
                            a.Type = a.Type.GetElementType();
                            a.Multiple = true;
                        }

                        // Nullable value types are optional and are reported by their underlying
                        // type, so int? shows as Int32; otherwise reference-type parameters are
                        // optional, and because that test uses the declared type, every array
                        // parameter counts as optional too.
                        if (a.Type.IsGenericType && a.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            a.Optional = true;
                            a.Type = a.Type.GetGenericArguments()[0];
                        }
                        else if (parameter.ParameterType.IsClass || a.Type == typeof(string) /*string is already a class so this is redudan but just to make sure*/)
                        {
                            a.Optional = true;
                        }

                        // The argument attribute applies, in order, its description, its default
                        // (which also makes the argument optional), its name, and then an explicit
                        // Optional, which wins over every earlier rule.
                        var attr1 = parameter.GetCustomAttributes(true).OfType<CommandArgumentAttribute>().SingleOrDefault();
                        if (attr1 != null)
                        {
                            a.Description = attr1.Description;
                            if (attr1.Default != null)
                            {
                                a.DefaultValue = attr1.Default;
                                a.Optional = true;
                            }
                            if (!string.IsNullOrEmpty(attr1.Name))
                            {
                                a.Name = attr1.Name;
                            }
                            if (attr1.IsOptionalSet)
                            {
                                a.Optional = attr1.Optional;
                            }
                        }
                        // Optional arguments take index -1; required ones are numbered among
                        // required arguments only, so (string a, int b, int c) gives a -1, b 0, c
                        // 1.
                        if (a.Optional)
                        {
                            a.Index = -1;
                        }
                        else
                        {
                            a.Index = argCount++;
                        }
                        c.Arguments[i] = a;
                    }
                    _commands[c.Name] = c;
                }
            }
        }

        protected override object ExecuteCommand(Command command, object[] arguments)
        {
            // The method runs on the object it was imported from; exceptions it throws reach the
            // caller wrapped in TargetInvocationException.
            var method = command.CommandData as MethodInfo;
            return method.Invoke(command.Context, arguments);
        }
    }

    
}
