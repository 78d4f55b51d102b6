/*
 * Declares a command provider service that runs text commands and hands results to a settable
 * output object.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface ICommandOutput
{
	void Out(object obj);
}

public interface ICommandProvider : IServiceObject, IServiceRequestHandler
{
	void ExecuteCommand(string command);

	ICommandOutput Output { get; set; }
}
