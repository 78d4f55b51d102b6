/*
 * Keeps two collections and treats one as active; every ICollection and IList member acts only on
 * the active one. AddRangeDistinct with replace fills the inactive collection with distinct
 * non-null items, then swaps, so the active contents change in one step. Each collection is
 * created on first access.
 */
namespace Mirelio.Nodes;

using System.Collections;
using System.Collections.ObjectModel;

public class SwapCollection<T> : ICollection<T>, ICollection, IList<T>
{
	protected Collection<T>[] _collections;
	protected int _activeIndex;

	public SwapCollection()
	{
		_collections = new Collection<T>[2];
	}

	protected void Swap()
	{
		// With two slots, the index alternates 0, 1, 0, and so on.
		_activeIndex = (_activeIndex + 1) % _collections.Length;
	}

	/// <summary>
	/// Null items are never added. With replace, the active collection is cleared even for a null
	/// item, which leaves it empty.
	/// </summary>
	public void AddDistinct(T item, bool replace = false)
	{
		if (replace)
		{
			Clear();
			if (item != null)
			{
				Add(item);
			}
		}
		else if (item != null && !Contains(item))
		{
			Add(item);
		}
	}

	public void AddRangeDistinct(IEnumerable<T> items, bool replace = false)
	{
		if (replace)
		{
			// The incoming items may come from this collection itself, because the active
			// collection stays untouched until Swap.
			NotActive.Clear();
			foreach (var item in items)
			{
				if (item != null && !NotActive.Contains(item))
				{
					NotActive.Add(item);
				}
			}
			Swap();
		}
		else
		{
			foreach (var item in items)
			{
				AddDistinct(item, false);
			}
		}
	}

	protected Collection<T> GetCollection(int index)
	{
		// A slot is created on first access; before that it is null.
		if (_collections[index] == null)
		{
			_collections[index] = new Collection<T>();
		}
		return _collections[index];
	}

	protected Collection<T> Active => GetCollection(_activeIndex);

	protected Collection<T> NotActive => GetCollection((_activeIndex + 1) % _collections.Length);

	#region ICollection interface

	public void Add(T item)
	{
		Active.Add(item);
	}

	public void Clear()
	{
		Active.Clear();
	}

	public bool Contains(T item)
	{
		return Active.Contains(item);
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		Active.CopyTo(array, arrayIndex);
	}

	public int Count => Active.Count;

	public bool IsReadOnly => false;

	public bool Remove(T item)
	{
		return Active.Remove(item);
	}

	#endregion

	#region IEnumerable interface

	public IEnumerator<T> GetEnumerator()
	{
		return Active.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return Active.GetEnumerator();
	}

	void ICollection.CopyTo(Array array, int index)
	{
		((ICollection)Active).CopyTo(array, index);
	}

	bool ICollection.IsSynchronized => ((ICollection)Active).IsSynchronized;

	object ICollection.SyncRoot => ((ICollection)Active).SyncRoot;

	#endregion

	#region IList interface

	public int IndexOf(T item)
	{
		return Active.IndexOf(item);
	}

	public void Insert(int index, T item)
	{
		Active.Insert(index, item);
	}

	public void RemoveAt(int index)
	{
		Active.RemoveAt(index);
	}

	public T this[int index] {
		get => Active[index];
		set => Active[index] = value;
	}

	#endregion
}
