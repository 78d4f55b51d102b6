/*
 * Exercises four collections: a generic tree with value lookup and XPath-like axes, a history
 * collection that records changes and rolls back to earlier versions, a double-buffered collection
 * with distinct and replacing adds, and a dictionary holding several values per key. Each test
 * builds a small instance, mutates it, then checks both contents and bookkeeping such as parents,
 * versions and counts.
 */
using System.Collections.Specialized;
using Mirelio.Nodes;
using Xunit;

namespace Mirelio.Tests;

// Job 9: generic trees.
public class TreeTests
{
	[Fact]
	public void ChildrenKeepTheirParentAndTreeDraws()
	{
		var root = new TreeNode<string>("root");
		root.Nodes.Add("a");
		root.Nodes.Add(new TreeNode<string>("b", "kind"));
		// The indexer finds a child by its value, and Nodes.Add accepts either a plain value or a
		// ready node with a node type.
		root["a"].Nodes.Add("c");

		// Parent yields the parent's value ("root"), while ParentNode yields the parent node
		// itself.
		Assert.Equal("root", root["a"].Parent);
		Assert.Same(root, root["b"].ParentNode);
		Assert.Equal("kind", root["b"].NodeType);
		// Each child gets its own line with branch characters, and the last sibling gets the
		// corner; carriage returns are stripped so the check holds under any newline convention.
		Assert.Equal("root\n├──a\n│  └──c\n└──b\n", root.ToString().Replace("\r", ""));
		Assert.Equal(root.ToString(), root.ToString("I-"));

		var b = root["b"];
		// Removing a child, or overwriting its slot through the list indexer, detaches the old
		// node, so IsRoot turns true for it, while the replacing "d" gets root as parent.
		root.Nodes.Remove(b);
		Assert.True(b.IsRoot);
		var a = root["a"];
		root.Nodes[0] = "d";
		Assert.True(a.IsRoot);
		Assert.Equal("root", root["d"].Parent);
		root.Nodes.Clear();
		Assert.False(root.HasElements);
		// Assert.Throws matches the exact type: a cleared node throws InvalidOperationException
		// for a missing child, while a node that never had children throws a plain Exception.
		Assert.Throws<InvalidOperationException>(() => root["d"]);
		Assert.Throws<Exception>(() => new TreeNode<string>("x")["y"]);
		// A node converts implicitly to its value.
		string value = a;
		Assert.Equal("a", value);
	}

	[Fact]
	public void TreeAxes()
	{
		var root = new TreeNode<string>("r");
		foreach (var name in new[] { "a", "b", "c" })
			root.Nodes.Add(name);
		root["a"].Nodes.Add("a1");
		root["c"].Nodes.Add("c1");
		var b = root["b"];

		// Discendant is pre-order and excludes the start node, so a1 comes right after a and
		// before b.
		Assert.Equal(new[] { "a", "a1", "b", "c", "c1" }, root.Discendant().Select(n => n.Value));
		Assert.Equal(new[] { "r", "a", "a1", "b", "c", "c1" }, root.DiscendantOrSelf().Select(n => n.Value));
		// Ancestor on a1 yields a then r, nearest first; skipping one leaves "r", and
		// AncestorOrSelf puts a1 in front.
		Assert.Equal(new[] { "r" }, root["a"]["a1"].Ancestor().Skip(1).Select(n => n.Value));
		Assert.Equal(new[] { "a1", "a", "r" }, root["a"]["a1"].AncestorOrSelf().Select(n => n.Value));
		Assert.True(root.IsAncestorOrSelfOf(root["c"]["c1"]));
		Assert.False(b.IsAncestorOrSelfOf(root["c"]["c1"]));
		Assert.Equal(new[] { "a" }, b.PrecedingSibiling().Select(n => n.Value));
		// Preceding covers earlier siblings together with their descendants, and Following does
		// the same for later siblings; the node's own subtree is in neither.
		Assert.Equal(new[] { "a", "a1" }, b.Preceding().Select(n => n.Value));
		Assert.Equal(new[] { "c" }, b.FollowingSibiling().Select(n => n.Value));
		Assert.Equal(new[] { "c", "c1" }, b.Following().Select(n => n.Value));
		Assert.Empty(root.PrecedingSibiling());
		Assert.Empty(root.FollowingSibiling());
		Assert.Equal(new[] { "a", "b", "c" }, root.Elements);
		// On a sequence, Discendant concatenates each node's descendants in order.
		Assert.Equal(new[] { "a1", "c1" }, new[] { root["a"], root["c"] }.Discendant().Select(n => n.Value));
	}
}

// Job 10: undoable collection.
public class HistoryTests
{
	/// <summary>
	/// Recording is switched on before the adds, so the initial items count as history and version
	/// 0 means empty.
	/// </summary>
	static HistoryCollection<string> History(params string[] items)
	{
		var history = new HistoryCollection<string> { HistoryEnabled = true };
		foreach (var item in items)
			history.Add(item);
		return history;
	}

	[Fact]
	public void RollbackUndoesRecordedChanges()
	{
		var history = History("a", "b");
		history[0] = "x";
		history.Remove("b");
		history.Add("c");
		history.Move(0, 1);
		history.Clear();
		// Seven changes were made, matching ChangesVersion, while Version is 9, so history steps
		// can outnumber changes; version 7 is the state right after Move, and version 3 is the
		// state right after the replacement.
		Assert.Equal(9, history.Version);
		Assert.Equal(7, history.ChangesVersion);
		Assert.Equal(new[] { "c", "x" }, history.CreatePastVersion(7));
		Assert.Equal(new[] { "x", "b" }, history.CreatePastVersion(3));

		// Rolling back goes in decreasing order; version 0 empties both the list and the recorded
		// history.
		history.Rollback(7);
		Assert.Equal(new[] { "c", "x" }, history);
		history.Rollback(3);
		Assert.Equal(new[] { "x", "b" }, history);
		history.Rollback(0);
		Assert.Empty(history);
		Assert.Equal(0, history.Version);
		Assert.Empty(history.History);

		// Items added while recording is off are not history, so version 0 reconstructs the
		// content as it stood when recording began.
		var filled = new HistoryCollection<string> { "a" };
		filled.HistoryEnabled = true;
		filled.RemoveAt(0);
		Assert.Equal(new[] { "a" }, filled.CreatePastVersion(0));
	}

	[Fact]
	public void VersionsOutsideTheHistoryAreRejected()
	{
		var history = History("a");
		// Versions above the current one, or below zero, throw ArgumentException for both rollback
		// and reconstruction.
		Assert.Throws<ArgumentException>(() => history.Rollback(2));
		Assert.Throws<ArgumentException>(() => history.Rollback(-1));
		Assert.Throws<ArgumentException>(() => history.CreatePastVersion(2));
		history.Rollback(1);
		// With recording off, Version stays 0 while ChangesVersion still advances to 2.
		history.HistoryEnabled = false;
		history.Add("b");
		Assert.Equal(0, history.Version);
		Assert.Equal(2, history.ChangesVersion);
	}

	[Fact]
	public void RollbackRaisesOneReset()
	{
		var history = History("a", "b");
		var actions = new List<NotifyCollectionChangedAction>();
		history.CollectionChanged += (s, e) => actions.Add(e.Action);
		history.Rollback(1);
		// Undoing one add raises that step's Remove event, then a single Reset for the whole
		// rollback.
		Assert.Equal(new[] { NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, actions);
	}

	[Fact]
	public void RollbackWorksWithSeveralHandlers()
	{
		// Two handlers are attached to check that rollback still finishes and restores the earlier
		// state.
		var history = History("a", "b");
		history.CollectionChanged += (s, e) => { };
		history.CollectionChanged += (s, e) => { };
		history.Rollback(1);
		Assert.Equal(new[] { "a" }, history);
		Assert.Equal(1, history.Version);
	}
}

// Job 11: double-buffered collection.
public class SwapTests
{
	[Fact]
	public void DistinctAddsAndReplacingRangeAdd()
	{
		var swap = new SwapCollection<string>();
		// AddDistinct ignores an item already present and ignores null, so the list ends as a, b,
		// c.
		swap.AddDistinct("a");
		swap.AddDistinct("a");
		swap.AddDistinct(null);
		swap.AddRangeDistinct(new[] { "b", "a", null, "c" });
		Assert.Equal(new[] { "a", "b", "c" }, swap);

		// The source is a lazy query over the collection itself; replace still yields a, c, d with
		// the repeated c dropped, which the double buffer makes possible.
		swap.AddRangeDistinct(swap.Where(s => s != "b").Concat(new[] { "c", "d" }), replace: true);
		Assert.Equal(new[] { "a", "c", "d" }, swap);
		swap.AddDistinct("z", replace: true);
		Assert.Equal(new[] { "z" }, swap);
		// Replacing with null still clears the old content and adds nothing.
		swap.AddDistinct(null, replace: true);
		Assert.Empty(swap);
	}

	[Fact]
	public void ListOperationsActOnTheActiveBuffer()
	{
		var swap = new SwapCollection<string>();
		swap.AddRangeDistinct(new[] { "old" }, replace: true);
		// Plain Add keeps duplicates, unlike AddDistinct, and acts on the buffer filled by the
		// replacing add.
		swap.Add("x");
		swap.Add("x");
		swap.Insert(0, "y");
		Assert.Equal(new[] { "y", "old", "x", "x" }, swap);
		Assert.Equal(2, swap.IndexOf("x"));
		swap.RemoveAt(0);
		Assert.True(swap.Remove("old"));
		swap[0] = "w";
		var copy = new string[2];
		swap.CopyTo(copy, 0);
		Assert.Equal(new[] { "w", "x" }, copy);
		Assert.Equal(2, swap.Count);
		Assert.Contains("w", swap);
	}
}

// Job 12: multi-value dictionary.
public class MultipleDictionaryTests
{
	[Fact]
	public void SeveralValuesPerKeyWithSortedKeys()
	{
		// Values of one key keep insertion order, keys come out sorted, and Count counts values,
		// not keys.
		var md = new MultipleDictionary<string, int>();
		md.Add("b", 1);
		md.Add("a", 2);
		md.Add("b", 3);
		Assert.Equal(new[] { 1, 3 }, md["b"]);
		Assert.Equal(new[] { "a", "b" }, md.Keys);
		Assert.Equal(new[] { 1, 2, 3 }, md.Values);
		Assert.Equal(3, md.Count);
		// A missing key yields an empty sequence instead of throwing.
		Assert.Empty(md["c"]);

		md.RemoveKey("b");
		// Removing a key that is not present is a no-op.
		md.RemoveKey("c");
		Assert.Equal(new[] { "a" }, md.Keys);
		Assert.Equal(new[] { 2 }, md["a"]);
		Assert.Equal(1, md.Count);

		md.Add("a", 1);
		md.Add("a", 2);
		md.Add("b", 1);
		md.RemoveKey("b");
		// The existing 2 is followed by the newly added 1 and 2; duplicate values under one key
		// are kept.
		Assert.Equal(new[] { 2, 1, 2 }, md["a"]);
		Assert.Equal(3, md.Count);

		md.Clear();
		Assert.Empty(md.Keys);
		Assert.Empty(md.Values);
		Assert.Equal(0, md.Count);
	}
}
