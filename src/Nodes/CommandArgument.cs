/*
 * Defines one command argument: its type, whether it is optional or may repeat, its default value
 * and its positional Index.
 */
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public class CommandArgument
    {
        public object ArgumentData;
        public string Name;
        public string Description;
        public System.Type Type;
        public bool Multiple;
        public bool Optional;
        public object DefaultValue;
        public int Index;
    }
}
