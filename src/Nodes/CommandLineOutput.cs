/*
 * Runs an interactive loop that reads a line from a text console, passes it to a command provider,
 * and writes the provider's results back to the console. The constructor registers the instance as
 * the provider's Output, so results and errors come back through Out. Service requests are
 * answered by the base first, then the console's context, then the provider's context.
 */
using System;
using System.Collections.Generic;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public abstract class CommandLineOutput : ServiceObject, ICommandOutput
    {
        protected ICommandProvider _commandProvider;
        protected ITextConsole _console;
        protected bool _running;

        public CommandLineOutput(ITextConsole console, ICommandProvider commandProvider)
        {
            _console = console;
            _commandProvider = commandProvider;

            _commandProvider.Output = this;
        }

        public override object RequireLocal(IServiceRequest request)
        {
            var result = base.RequireLocal(request);
            if (result != null)
                return result;

            result = _console.Context().Require(request);
            if (result != null)
                return result;

            return _commandProvider.Context().Require(request);
        }

        public ITextConsole Console { get { return _console; } }
        public ICommandProvider CommandProvider { get { return _commandProvider; } }

        public void Run()
        {
            // A second call while the loop is running returns at once.
            if (_running)
                return;

            _running = true;

            // Close takes effect only after the current command has finished.
            while (_running)
            {
                string command = ReadCommand();
                _commandProvider.ExecuteCommand(command);
            }
        }

        protected virtual string GetPrompt()
        {
            return "> ";
        }

        protected string ReadCommand()
        {
            _console.PromptText = GetPrompt();
            return _console.ReadLine();
        }

        protected void Close()
        {
            _running = false;
        }

        protected virtual string FormatObject(object value)
        {
            // Errors get an error: prefix; a null value yields null, which WriteLine writes as an
            // empty line.
            if (value is ErrorMessage)
            {
                return string.Format("error: {0}", value.ToString());
            }
            return value?.ToString();
        }

        public virtual void Out(object obj)
        {
            // Collections other than strings are written one element per line.
            if (obj is System.Collections.IEnumerable && !(obj is string))
            {
                foreach (var item in (System.Collections.IEnumerable)obj)
                {
                    _console.Out.WriteLine(FormatObject(item));
                }
            }
            else
            {
                _console.Out.WriteLine(FormatObject(obj));
            }
        }
    }
}
