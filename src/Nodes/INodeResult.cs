namespace Mirelio.Nodes;

using System.Collections;

/// <summary>
/// Rappresenta il risultato dell'esecuzione di una regola per il nodo, indicando una regola che non ha risultato nessun valore, un valore semplice oppure una lista di nodi.
/// </summary>
public interface INodeResult : IValueProvider, IEnumerable
{
	/// <summary>
	/// Holds the node list when the result consists of nodes.
	/// </summary>
	IEnumerable<INode> Nodes();
	INode? SingleNode();

	/// <summary>
	/// These flags tell which of the three result kinds applies: no value, a single value or a list
	/// of nodes.
	/// </summary>
	bool HasOnlyNodes { get; }
	bool HasSingleValue { get; }
	bool IsEmpty { get; }

}
