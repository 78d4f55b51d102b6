/*
 * Builds a PascalCase identifier from free text: space, underscore and hyphen are removed and
 * capitalise the next kept character, while other characters that are not letters or digits are
 * dropped silently.
 */
using System;
using System.Text;

namespace Mirelio.Nodes
{
    public static class GeneratorHelper
    {
        public static string CleanIdentifier(string name)
        {
            StringBuilder b = new StringBuilder();
            // Starts true, so "my-node name" yields "MyNodeName"; kept letters are never
            // lowercased.
            bool upper = true;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];

                switch (c)
                {
                    case ' ':
                    case '_':
                    case '-':
                        upper = true;
                        continue;
                }
                if (char.IsLetterOrDigit(c))
                {
                    if (upper)
                    {
                        c = char.ToUpper(c);
                    }
                    b.Append(c);
                    upper = false;
                }
            }
            return b.ToString();
        }
    }
}
