/*
 * Declares a text console service with a prompt, input and output streams, line reading, and
 * clearing.
 */
using System.IO;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public interface ITextConsole : IService
	{
		string PromptText { get; set; }
		TextWriter Out { get; }
		TextReader In { get; }
		string ReadLine();
		void Clear();
	}
}
