/*
 * Maps each key to several values and keeps two orders. A sorted dictionary records, for each key,
 * the first and last node and the count of that key's run inside one shared linked list. A
 * separate list records the nodes in the order they were added. The indexer walks Count nodes from
 * FirstNode, while Values follows the order in which values were added across all keys.
 */
namespace Mirelio.Nodes;

public class MultipleDictionary<TKey,TValue>
{
	protected LinkedList<TValue> _valuesList;
	protected SortedDictionary<TKey, ElementInfo> _dictionary;
	protected List<LinkedListNode<TValue>> _values;

	public MultipleDictionary()
	{
		_values = new List<LinkedListNode<TValue>>();
		_valuesList = new LinkedList<TValue>();
		_dictionary = new SortedDictionary<TKey, ElementInfo>();
	}

	public void RemoveKey(TKey key)
	{
		if (!_dictionary.TryGetValue(key, out var element)) return;
		// Removes the key's own run of nodes, reading each node's successor before removing it.
		var node = element.FirstNode;
		for (int ix = 0; ix < element.Count; ix++)
		{
			var next = node.Next;
			_values.Remove(node);
			_valuesList.Remove(node);
			node = next;
		}
		_dictionary.Remove(key);
	}

	public void Add(TKey key, TValue value)
	{
		if (_dictionary.TryGetValue(key, out var element))
		{
			element.Count++;
			// A new value for an existing key goes right after that key's last node, so the key's
			// run stays contiguous; Add(a,1), Add(b,2), Add(a,3) gives the list 1,3,2.
			element.LastNode = element.LastNode.List.AddAfter(element.LastNode, value);
		}
		else
		{
			element = new ElementInfo
			{
				Count = 1,
				FirstNode = _valuesList.AddLast(value)
			};
			element.LastNode = element.FirstNode;
			_dictionary[key] = element;
		}
		// The node is recorded in order of addition for Values; for the example above, Values
		// yields 1,2,3.
		_values.Add(element.LastNode);
	}

	/// <summary>
	/// An unknown key yields an empty sequence instead of throwing.
	/// </summary>
	public IEnumerable<TValue> this[TKey key]
	{
		get {
			if (_dictionary.TryGetValue(key, out var element))
			{ 
				var curNode = element.FirstNode;
				for (int ix=0; ix<element.Count; ix++)
				{
					yield return curNode.Value;
					curNode = curNode.Next;
				}
			}
		}
	}

	/// <summary>
	/// This counts all values across all keys, not the number of keys.
	/// </summary>
	public int Count => _valuesList.Count;

	public void Clear()
	{
		_valuesList.Clear();
		_dictionary.Clear();
		_values.Clear();
	}

	public IEnumerable<TValue> Values => _values.Select(node => node.Value);

	public IEnumerable<TKey> Keys => _dictionary.Keys;

	protected class ElementInfo
	{
		public LinkedListNode<TValue> FirstNode;
		public LinkedListNode<TValue> LastNode;
		public int Count;
	}
}
