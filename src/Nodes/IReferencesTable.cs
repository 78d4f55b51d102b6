/*
 * Declares a service that registers reference objects under integer ids and returns them by id.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface IReferencesTable : IServiceObject, IServiceRequestHandler
{
	int RegisterObject(IReferenceObject obj);
	IReferenceObject GetObject(int id);
}
