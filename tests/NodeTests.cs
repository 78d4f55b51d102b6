/*
 * Covers the node model: GenericNode, ConstantNode, NameValueNode, NameContentNode and lazy
 * BaseNode subclasses in trees, the parent dispositions applied by AppendChild, and the query
 * extensions over nodes and node sequences. It also covers conversion into NodeSingleResult,
 * NodeMultipleResult and NodeMixedResult and how those results expose nodes, items and values.
 * Test helpers LazyNode and TemplateNode stand for loader-driven and instanciable nodes.
 */
using Mirelio.Nodes;
using Talnovia.ServiceModel;
using Xunit;

namespace Mirelio.Tests;

/// <summary>
/// Loads counts LoadValue calls so tests can show the value is loaded at most once, and never when
/// set first.
/// </summary>
public class LazyNode : BaseNode
{
	public int Loads;
	public override string Name => "lazy";
	protected override object LoadValue() { Loads++; return 42; }
	protected override IEnumerable<NodeType> LoadTypes() => new[] { new NodeType { Name = "Number", Level = 1 } };
	/// <summary>
	/// The first child is named "one"; the second, unnamed, takes its name from its value's kind.
	/// </summary>
	protected override IEnumerable<INode> LoadChildNodes() => new INode[] { new ConstantNode(1, "one"), new ConstantNode("x") };
}

/// <summary>
/// CreateInstance requires exactly one argument, because Single throws otherwise, and wraps it in a
/// ConstantNode named "instance".
/// </summary>
public class TemplateNode : GenericNode, IInstanciableNode
{
	public TemplateNode() : base("template", NodeParentDisposition.UseDeafault) { }
	public INode CreateInstance(IEnumerable<object> arguments) => new ConstantNode(arguments.Single(), "instance");
}

// Job 5: node trees.
public class NodeTreeTests
{
	[Fact]
	public void BuildTreeAndFilterChildren()
	{
		var root = new GenericNode("root", NodeParentDisposition.UseDeafault);
		var item = new GenericNode("item", new[] { new NodeType { Name = "A" }, new NodeType { Name = "B", Level = 1 } }, "v", NodeParentDisposition.UseDeafault);
		root.AppendChild(item);
		root.AppendChild(new ConstantNode(7));
		// A NameValueNode named "item" also matches the name filter, so two children answer
		// "item".
		root.AppendChild(new NameValueNode("item", 3, null));

		Assert.Same(root, item.Parent);
		Assert.Equal(2, root.ChildNodes("item", null).Count());
		// The type filter needs every listed type, so "A" and "B" match item, while "A" and "C"
		// match nothing.
		Assert.Same(item, root.ChildNodes(null, new[] { "A", "B" }).Single());
		Assert.Empty(root.ChildNodes(null, new[] { "A", "C" }));
		// An unnamed ConstantNode of 7 is named "Integer" and can be found by that name.
		Assert.Equal(7, root.ChildNodes("Integer", null).Single().Value);
		Assert.Equal("v", ((INode)item).Value);
		// A GenericNode with no value of its own exposes its children list as Value, and null when
		// it has none.
		Assert.Equal(3, ((IList<INode>)((INode)root).Value).Count);
		Assert.Null(((INode)new GenericNode("empty", NodeParentDisposition.UseDeafault)).Value);
	}

	[Fact]
	public void ParentDispositionDecidesTheChildsParent()
	{
		var other = new GenericNode("other", NodeParentDisposition.UseDeafault);
		var preserving = new GenericNode("p", NodeParentDisposition.Preserve);
		var child = new GenericNode("c", NodeParentDisposition.UseDeafault) { Parent = other };
		// Under Preserve, a child that already has a parent keeps it; an explicit Override on the
		// call wins, and an explicit Preserve on the call beats the node's Override default.
		preserving.AppendChild(child);
		Assert.Same(other, child.Parent);
		preserving.AppendChild(child, NodeParentDisposition.Override);
		Assert.Same(preserving, child.Parent);
		child.Parent = other;
		new GenericNode("d", NodeParentDisposition.Override).AppendChild(child, NodeParentDisposition.Preserve);
		Assert.Same(other, child.Parent);
	}

	[Fact]
	public void ConstantNodeInfersTypeAndConvertsValue()
	{
		// string and char give "String", int and sbyte give "Integer", decimal gives "Real", bool
		// gives "Boolean", TextOutCommand gives "OutCommand", and any other object gives "".
		Assert.Equal(new[] { "String", "String", "Integer", "Integer", "Real", "Boolean", "OutCommand", "" },
			new object[] { "s", 'c', 5, (sbyte)1, 1.5m, true, new TextOutCommand(), new object() }.Select(v => new ConstantNode(v).Name));
		Assert.Empty(new ConstantNode(new object()).Types());
		// A named constant has exactly one type, its name, and prints as "name = value"; null
		// prints "<null>".
		Assert.Equal(new NodeType { Name = "named" }, new ConstantNode(1, "named").Types().Single());
		Assert.Equal("named = 1", new ConstantNode(1, "named").ToString());
		Assert.Equal("<null>", new ConstantNode(null).ToString());

		IValueProvider value = new ConstantNode("12");
		// Asking for int parses the string, asking for object returns it as is, and a non-numeric
		// string throws FormatException.
		Assert.Equal(12, value.Value(typeof(int)));
		Assert.Equal("12", value.Value(typeof(object)));
		Assert.Throws<FormatException>(() => ((IValueProvider)new ConstantNode("x")).Value(typeof(int)));
	}

	[Fact]
	public void BaseNodesLoadOnceAndAdoptOrphanContent()
	{
		var lazy = new LazyNode();
		Assert.Equal(42, lazy.Value);
		Assert.Equal(42, lazy.Value);
		Assert.Equal(1, lazy.Loads);
		Assert.Equal("Number", lazy.Types().Single().Name);
		// Children come from LoadChildNodes and can be filtered by name or by the type "String" of
		// the unnamed child.
		Assert.Single(lazy.ChildNodes("one", null));
		Assert.Single(lazy.ChildNodes(null, new[] { "String" }));
		// BaseNode children come only from loading, so AppendChild throws NotSupportedException.
		Assert.Throws<NotSupportedException>(() => lazy.AppendChild(new ConstantNode(1), NodeParentDisposition.UseDeafault));

		var owner = new GenericNode("owner", NodeParentDisposition.UseDeafault);
		var owned = new ConstantNode(1) { Parent = owner };
		var orphan = new ConstantNode(2);
		// Children that already have a parent keep it; only the parentless one is adopted by the
		// content node.
		var content = new NameContentNode("content", new INode[] { owned, orphan }, owner);
		Assert.Same(owner, owned.Parent);
		Assert.Same(content, orphan.Parent);
		Assert.Equal(2, content.ChildNodes(null, null).Count());
		Assert.Equal("content", content.Types().Single().Name);
		Assert.Equal("x", new NameValueNode("n", "x", null).Value);
	}

	[Fact]
	public void SetValueIsKeptOverLoadValue()
	{
		// A value set before the first read is returned as is, and LoadValue is never called.
		var content = new NameContentNode("content", new INode[0], null) { Value = 5 };
		Assert.Equal(5, content.Value);
		var lazy = new LazyNode { Value = 7 };
		Assert.Equal(7, lazy.Value);
		Assert.Equal(0, lazy.Loads);
	}
}

// Job 6: node queries.
public class NodeQueryTests
{
	/// <summary>
	/// Builds root &gt; a (type Kind, level 2) &gt; an unnamed node &gt; a ConstantNode 5 named
	/// "Integer".
	/// </summary>
	static (GenericNode root, GenericNode a, GenericNode unnamed, ConstantNode leaf) Tree()
	{
		var root = new GenericNode("root", NodeParentDisposition.UseDeafault);
		var a = new GenericNode("a", new[] { new NodeType { Name = "Kind", Level = 2 } }, null, NodeParentDisposition.UseDeafault);
		var unnamed = new GenericNode("", NodeParentDisposition.UseDeafault);
		var leaf = new ConstantNode(5);
		root.AppendChild(a);
		a.AppendChild(unnamed);
		unnamed.AppendChild(leaf);
		return (root, a, unnamed, leaf);
	}

	[Fact]
	public void QueryTreeByPathAxesAndValues()
	{
		var (root, a, unnamed, leaf) = Tree();
		// Path joins names from the root with backslashes and leaves out the empty name of the
		// unnamed node.
		Assert.Equal("root\\a\\Integer", leaf.Path());
		Assert.Same(root, leaf.Root());
		// Ancestors lists the nearest first and ends at the root.
		Assert.Equal(new INode[] { unnamed, a, root }, leaf.Ancestors());
		Assert.Equal(new INode[] { leaf, unnamed }, leaf.AncestorsOrSelf().Take(2));
		Assert.Same(a, root.Child("a"));
		// Three ChildNodes steps reach the leaf, and Value(null) on the resulting value gives 5.
		Assert.Equal(5, new INode[] { root }.ChildNodes().ChildNodes().ChildNodes().Value().Value(null));
	}

	[Fact]
	public void TypeTestsUseNameOrTypes()
	{
		var (_, a, _, _) = Tree();
		// Is accepts the node's name or any of its type names; an empty IsAnyOf is false and an
		// empty IsAll is true.
		Assert.True(a.Is("a"));
		Assert.True(a.Is("Kind"));
		Assert.False(a.Is("Other"));
		Assert.True(a.IsAnyOf("Other", "Kind"));
		Assert.False(a.IsAnyOf());
		Assert.True(a.IsAll("a", "Kind"));
		Assert.False(a.IsAll("a", "Other"));
		Assert.True(a.IsAll());
		// The name counts as level 0, a type gives its Level, and no match gives -1.
		Assert.Equal(0, a.TypeLevel("a"));
		Assert.Equal(2, a.TypeLevel("Kind"));
		Assert.Equal(-1, a.TypeLevel("Other"));
		// A null name and null types accept any node.
		Assert.True(a.IsOfNameAndAllTypes(null, null));
		Assert.False(a.IsOfNameAndAllTypes("b"));
	}

	[Fact]
	public void SetFiltersAndParents()
	{
		var (root, a, unnamed, leaf) = Tree();
		var b = new GenericNode("b", NodeParentDisposition.UseDeafault);
		root.AppendChild(b);
		var nodes = new INode[] { a, b };
		Assert.Equal(new INode[] { b }, nodes.WithName("b"));
		Assert.Equal(new INode[] { a }, nodes.OfType("Kind"));
		Assert.Equal(new INode[] { b }, nodes.NotOfType("Kind"));
		// a and b share root, which is returned once.
		Assert.Equal(new INode[] { root }, nodes.Parent());
		Assert.Equal(new INode[] { a }, new INode[] { root }.ChildNodesOfType("Kind"));
		Assert.Equal(new INode[] { a }, root.ChildNodesOfType("Kind"));
		Assert.Equal(new INode[] { b }, new INode[] { root }.ChildNodes("b"));
		Assert.Equal(new INode[] { a }, new INode[] { root }.ChildNodes(null, "Kind"));
		// Appending a sequence adds each node, so root now has a, b and two constants: 4 children.
		root.AppendChild(new INode[] { new ConstantNode(1), new ConstantNode(2) });
		Assert.Equal(4, root.ChildNodes().Count());
	}

	[Fact]
	public void ToResultAndCreateInstance()
	{
		var (root, a, _, leaf) = Tree();
		// Null gives an empty result and one node gives NodeSingleResult; null entries are
		// dropped, so { null, a } is single, and two nodes give NodeMultipleResult.
		Assert.True(((INode)null).ToResult().IsEmpty);
		Assert.IsType<NodeSingleResult>(root.ToResult());
		Assert.IsType<NodeSingleResult>(new INode[] { null, a }.ToResult());
		Assert.IsType<NodeMultipleResult>(new INode[] { a, root }.ToResult());
		Assert.True(((IEnumerable<INode>)null).ToResult().IsEmpty);

		// Instanciable nodes are replaced by the instance made from the arguments, and other nodes
		// pass through unchanged.
		var made = new INode[] { new TemplateNode(), leaf }.CreateInstance("x").ToArray();
		Assert.Equal("instance", made[0].Name);
		Assert.Equal("x", made[0].Value);
		Assert.Same(leaf, made[1]);
	}

	[Fact]
	public void ExtractListsKeepShapes()
	{
		var list = new List<int> { 1, 2 };
		// Null stays null, an IList is returned as is, other enumerables are copied, and a string
		// counts as one value, not a list of chars.
		Assert.Null(((object)null).ExtractList());
		Assert.Same(list, list.ExtractList());
		Assert.Equal(new object[] { 1, 2 }, new HashSet<int> { 1, 2 }.ExtractList().Cast<object>());
		Assert.Equal(new object[] { "ab" }, "ab".ExtractList().Cast<object>());
		Assert.Same(list, list.ExtractList<int>());
		Assert.Equal(new[] { 1, 2 }, new HashSet<int> { 1, 2 }.ExtractList<int>());
		Assert.Equal(new[] { 1 }, new System.Collections.ArrayList { 1 }.ExtractList<int>());
		// The generic form wraps a lone value, casts each element, and throws InvalidCastException
		// on a mismatch.
		Assert.Equal(new[] { 3 }, ((object)3).ExtractList<int>());
		Assert.Throws<InvalidCastException>(() => new System.Collections.ArrayList { "s" }.ExtractList<int>());

		// Nested lists are flattened depth-first and nulls are dropped, while a string stays
		// whole.
		Assert.Equal(new object[] { 1, 2, 3, "ab" }, new object[] { 1, new object[] { 2, null, new[] { 3 } }, "ab" }.ExtractAndLinearizeList().Cast<object>());

		// Empty gives null, a single item gives the item itself, and more gives the sequence;
		// CountMaxTwo stops counting at 2.
		Assert.Null(new int[0].NullOneOrMany());
		Assert.Equal(1, new[] { 1 }.NullOneOrMany());
		Assert.Equal(new[] { 1, 2 }, (IEnumerable<int>)Enumerable.Range(1, 2).NullOneOrMany());
		Assert.Equal(1, ((System.Collections.IEnumerable)Enumerable.Range(1, 1)).NullOneOrMany());
		Assert.Equal(2, ((System.Collections.IEnumerable)Enumerable.Range(1, 5)).CountMaxTwo());
	}
}

// Job 7: node results.
public class NodeResultTests
{
	[Fact]
	public void MixedResultFlattensAndWrapsValues()
	{
		var a = new ConstantNode(1, "a");
		var b = new ConstantNode(2, "b");
		var result = new NodeMixedResult(new object[] { a, new NodeSingleResult(b), new NodeMixedResult(new[] { 3, 4 }), null, "ab" });

		// Nested results are flattened into their items and the null is dropped, giving 5 items.
		Assert.Equal(new object[] { a, b, 3, 4, "ab" }, result.Items());
		Assert.False(result.HasOnlyNodes);
		Assert.False(result.HasSingleValue);
		var nodes = result.Nodes().ToArray();
		Assert.Equal(new INode[] { a, b }, nodes.Take(2));
		// In Nodes(), non-node values are wrapped as ConstantNode, so 3, 4 and "ab" appear after a
		// and b.
		Assert.Equal(new object[] { 3, 4, "ab" }, nodes.Skip(2).Select(n => n.Value));
		Assert.IsType<ConstantNode>(nodes[4]);
		Assert.Null(result.SingleNode());
		// Items<int> keeps only the ints, while Items<INode> sees all 5 wrapped entries.
		Assert.Equal(new[] { 3, 4 }, result.Items<int>());
		Assert.Equal(5, result.Items<INode>().Count());
		Assert.Equal(5, ((System.Collections.IList)result.Value(null)).Count);
	}

	[Fact]
	public void MixedResultOfNodesOrOneValue()
	{
		var a = new ConstantNode(1, "a");
		var nodes = new NodeMixedResult(a);
		Assert.True(nodes.HasOnlyNodes);
		// A result holding one node yields that node from SingleNode and also as its Value.
		Assert.Same(a, nodes.SingleNode());
		Assert.Same(a, nodes.Value(null));
		Assert.Equal(new object[] { a }, nodes.Cast<object>());

		var empty = new NodeMixedResult();
		Assert.True(empty.IsEmpty);
		// An empty mixed result counts as a single value, and that value is null.
		Assert.True(empty.HasSingleValue);
		Assert.Null(empty.Value(null));
	}

	[Fact]
	public void AppendAfterNodesWereReadReachesThem()
	{
		var a = new ConstantNode(1, "a");
		var b = new ConstantNode(2, "b");
		var result = new NodeMixedResult(a);
		// Nodes() is read once before appending, and later appends still show up in a second read.
		result.Nodes();
		result.Append(b);
		result.Append("c");
		var nodes = result.Nodes().ToArray();
		Assert.Equal(new INode[] { a, b }, nodes.Take(2));
		Assert.IsType<ConstantNode>(nodes[2]);
		Assert.Equal("c", nodes[2].Value);
	}

	[Fact]
	public void MultipleAndSingleResults()
	{
		var a = new ConstantNode(1, "a");
		var b = new ConstantNode(2, "b");
		var multiple = new NodeMultipleResult(new INode[] { a, null, b });
		// Null entries are dropped; with more than one node SingleNode throws, and Value(null) is
		// a list of the 2.
		Assert.Equal(new INode[] { a, b }, multiple);
		Assert.False(multiple.HasSingleValue);
		Assert.Throws<InvalidOperationException>(() => multiple.SingleNode());
		Assert.Equal(2, ((System.Collections.IList)multiple.Value(null)).Count);
		// Asking a multiple or single result for a string throws NotSupportedException.
		Assert.Throws<NotSupportedException>(() => multiple.Value(typeof(string)));
		Assert.True(new NodeMultipleResult(new INode[] { null }).IsEmpty);
		// A multiple result holding just one node gives that node as its value.
		Assert.Same(a, new NodeMultipleResult(new INode[] { a }).Value(null));

		var single = new NodeSingleResult(a);
		Assert.Same(a, single.SingleNode());
		// A single result answers Value(typeof(INode)) with its node.
		Assert.Same(a, single.Value(typeof(INode)));
		Assert.Throws<NotSupportedException>(() => single.Value(typeof(string)));
		Assert.Equal(new INode[] { a }, single.Nodes());
	}
}
