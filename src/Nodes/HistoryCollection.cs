/*
 * Keeps an observable list that can record each insert, remove, set, move and clear as a stack of
 * undoable operations while history is on. The item overrides push operations and raise Version,
 * and every change raises ChangesVersion. CreatePastVersion rebuilds an earlier state by replaying
 * recorded operations onto the items kept when history was switched on or off. Rollback undoes
 * operations on the live collection, with a flag that stops the overrides from recording the undo
 * steps themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Mirelio.Nodes
{
    public class HistoryCollection<T> : ObservableCollection<T>
    {
        public enum OperationType
        { 
            None,
            Set,
            Remove,
            Insert
        }

        /// <summary>
        /// One recorded change: Set fills both OldItem and NewItem, Remove only OldItem and Insert
        /// only NewItem, each with the index it applied at.
        /// </summary>
        public struct Operation
        {
            public T OldItem;
            public T NewItem;
            public int Index;
            public OperationType Type;

        }

        /// <summary>
        /// Newest operation on top; its count stays equal to Version, since each push goes with one
        /// increment and each Rollback pop with one decrement.
        /// </summary>
        protected Stack<Operation> _history;
        protected bool _historyEnabled;
        protected bool _suspendHistory;
        /// <summary>
        /// Counts every change, including those made with history off or replayed by Rollback, and
        /// is not reset by HistoryEnabled or Rollback.
        /// </summary>
        protected int _changesVersion;
        protected int _version;
        /// <summary>
        /// Snapshot taken when history was last switched on or off; the base that CreatePastVersion
        /// replays onto.
        /// </summary>
        protected List<T> _initialItems;

        public HistoryCollection()
        {
            _history = new Stack<Operation>();
            _initialItems = new List<T>();
            _version = 0;
        }

        public Stack<Operation> History
        {
            get { return _history; }
        }

        public bool HistoryEnabled
        {
            get { return _historyEnabled; }
            set
            {
                // Turning history on or off clears all recorded operations, resets Version to 0 and
                // keeps the items held then as the start of past versions.
                if (_historyEnabled == value)
                    return;
                _historyEnabled = value;
                _history.Clear();
                _initialItems = this.ToList();
                _version = 0;
            }
        }

        public int Version
        {
            get { return _version; }
        }

        public int ChangesVersion
        {
            get { return _changesVersion; }
        }

        public Collection<T> CreatePastVersion(int version)
        {
            if (version > _version || version < 0)
                throw new ArgumentException("Invalid version.", "version");

            // Builds a new list so the live collection is left untouched; version 0 returns just
            // the starting items.
            Collection<T> result = new Collection<T>(_initialItems.ToList());
            // Replays the first version operations, oldest first, onto the items held when history
            // was turned on.
            foreach (Operation op in _history.Reverse().Take(version))
            {
                switch (op.Type)
                {
                    case OperationType.Set:
                        result[op.Index] = op.NewItem;
                        break;
                    case OperationType.Remove:
                        result.RemoveAt(op.Index);
                        break;
                    case OperationType.Insert:
                        result.Insert(op.Index, op.NewItem);
                        break;
                }
            }

            return result;
        }

        public void Rollback(int version)
        {
            // Rolling back to the current version returns before the range check and raises no
            // Reset.
            if (version == _version)
                return;

            if (version > _version || version < 0)
                throw new ArgumentException("Invalid version.", "version");

            try
            {
                _suspendHistory = true;
                // Pops and undoes one operation per step, newest first, so each undo meets the
                // collection in the state right after that operation.
                for (; _version != version; _version--)
                    {
                        Operation op = _history.Pop();
                        switch (op.Type)
                        {
                            case OperationType.Set:
                                // These calls go through the overridden methods, so ChangesVersion
                                // still rises per step and the usual per-item notifications are
                                // raised, while _suspendHistory keeps the stack untouched.
                                base[op.Index] = op.OldItem;
                                break;
                            case OperationType.Remove:
                                base.Insert(op.Index, op.OldItem);
                                break;
                            case OperationType.Insert:
                                RemoveAt(op.Index);
                                break;
                        }
                    }
            }
            finally
            {
                // Cleared in finally so a failing undo doesn't leave recording switched off.
                _suspendHistory = false;
            }

            // A single Reset tells listeners the contents changed as a whole after all undo steps.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        protected override void InsertItem(int index, T item)
        {
            if (_historyEnabled && !_suspendHistory)
            {
                _history.Push(new Operation {
                    Index = index,
                    NewItem = item,
                    Type = OperationType.Insert
                });
                ++_version;
            }
            ++_changesVersion;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (_historyEnabled && !_suspendHistory)
            {
                _history.Push(new Operation
                {
                    Index = index,
                    OldItem = this[index],
                    Type = OperationType.Remove
                });
                ++_version;
            }
            ++_changesVersion;
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            if (_historyEnabled && !_suspendHistory)
            {
                _history.Push(new Operation
                {
                    Index = index,
                    NewItem = item,
                    OldItem = this[index],
                    Type = OperationType.Set
                });
                ++_version;
            }
            ++_changesVersion;
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            if (_historyEnabled && !_suspendHistory)
            {
                // Records removes from the last index down, so undoing them in stack order
                // reinserts index 0 first: clearing [a, b, c] pushes Remove 2, 1, 0 and raises
                // Version by 3, and Rollback inserts a at 0, b at 1, c at 2.
                for (int i = Count - 1; i >= 0; i--)
                {
                    _history.Push(new Operation
                    {
                        Index = i,
                        OldItem = this[i],
                        Type = OperationType.Remove
                    });
                    ++_version;
                }
            }
            ++_changesVersion;
            base.ClearItems();
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            if (_historyEnabled && !_suspendHistory)
            {
                // A move is recorded as a Remove at oldIndex and then an Insert at newIndex, so
                // Rollback first removes the item at newIndex and then puts it back at oldIndex.
                _history.Push(new Operation
                {
                    Index = oldIndex,
                    OldItem = this[oldIndex],
                    Type = OperationType.Remove
                });
                _history.Push(new Operation
                {
                    Index = newIndex,
                    NewItem = this[oldIndex],
                    Type = OperationType.Insert
                });
                _version += 2;
            }
            ++_changesVersion;
            base.MoveItem(oldIndex, newIndex);
        }
    }
}
