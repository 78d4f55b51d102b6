// Stand-in for the outside Talnovia.ServiceModel: only the members this library uses.
namespace Talnovia.ServiceModel;

/// <summary>
/// Anything that can be asked for services.
/// </summary>
public interface IService
{
}

public interface IServiceObject : IService
{
}

/// <summary>
/// Names the type of the service wanted.
/// </summary>
public interface IServiceRequest
{
	Type ServiceType { get; }
}

public class ServiceRequest : IServiceRequest
{
	public ServiceRequest(Type serviceType)
	{
		ServiceType = serviceType;
	}

	public Type ServiceType { get; }
}

public interface IServiceRequestHandler
{
	/// <summary>
	/// Answers the request from this object alone, or null.
	/// </summary>
	object RequireLocal(IServiceRequest request);
}

public class ServiceObject : IServiceObject, IServiceRequestHandler
{
	public virtual object RequireLocal(IServiceRequest request)
	{
		return request.ServiceType.IsInstanceOfType(this) ? this : null;
	}
}

/// <summary>
/// Asks a service for what a request names.
/// </summary>
public class ServiceContext
{
	readonly IService _service;

	public ServiceContext(IService service)
	{
		_service = service;
	}

	public object Require(IServiceRequest request)
	{
		if (_service is IServiceRequestHandler handler)
			return handler.RequireLocal(request);
		return request.ServiceType.IsInstanceOfType(_service) ? _service : null;
	}
}

public static class ServiceExtension
{
	public static ServiceContext Context(this IService service)
	{
		return new ServiceContext(service);
	}
}

public interface INamed
{
	string Name { get; }
}

public interface ICatalogable : INamed
{
}

/// <summary>
/// Names a class in a catalogue.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class CatalogableAttribute : Attribute
{
	public CatalogableAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}
