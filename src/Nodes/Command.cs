/*
 * Holds a command's name, description, argument definitions and two untyped data slots.
 */
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public class Command
    {
        public string Name;
        public string Description;
        public object Context;
        public object CommandData;
        public CommandArgument[] Arguments;
    }
}
