/*
 * Checks the tree helpers. ReverseTreeBrowser lists a SimpleData's children in reverse, and gives
 * other members no children and an empty name. TreeViewSynchronizerHlp builds and refreshes
 * TreeNodes from a browser. SafeTreeBrowser turns a throwing or null answer into an empty one, and
 * TreeNodeImageExtention copies an integer into a node's image indexes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PrilaNo.Gui;
using Xunit;

public class TreeTests
{
	/// <summary>
	/// Returns null for null and throws for any other member, so SafeTreeBrowser is checked against
	/// both kinds of failure.
	/// </summary>
	class FailingBrowser : ITreeBrowser
	{
		public ICollection Childs(object member) { if (member == null) return null; throw new InvalidOperationException(); }
		public string Name(object member) { if (member == null) return null; throw new InvalidOperationException(); }
	}

	[Fact]
	public void J44_Tree_nodes_from_a_browser()
	{
		SimpleData first = new SimpleData("первый"), second = new SimpleData("второй");
		SimpleData root = new SimpleData("корень", first, second);
		ReverseTreeBrowser browser = new ReverseTreeBrowser();
		Assert.Equal(new object[] { second, first }, browser.Childs(root).Cast<object>());
		// Reversing in the browser leaves the order of root.Childs untouched.
		Assert.Equal(new object[] { first, second }, root.Childs.Cast<object>());
		Assert.Empty(browser.Childs("лист"));
		Assert.Equal("", browser.Name("лист"));

		TreeNode node = TreeViewSynchronizerHlp.CreateTreeNode(root, browser);
		Assert.Equal("корень", node.Text);
		Assert.Same(root, node.Tag);
		node.Nodes.Add("дочерний");
		TreeViewSynchronizerHlp.UpdateNode(node, root, browser);
		Assert.Single(node.Nodes);
		// Updating the node to a member with no children renames it and empties its child list.
		TreeViewSynchronizerHlp.UpdateNode(node, first, browser);
		Assert.Equal("первый", node.Text);
		Assert.Empty(node.Nodes);

		SafeTreeBrowser safe = new SafeTreeBrowser(new FailingBrowser());
		Assert.Empty(safe.Childs(root));
		Assert.Equal("", safe.Name(root));
		Assert.Empty(safe.Childs(null));
		Assert.Equal("", safe.Name(null));
		Assert.Equal("корень", new SafeTreeBrowser(browser).Name(root));

		TreeNodeImageExtention image = new TreeNodeImageExtention();
		image.Sync(node, 3);
		Assert.Equal(new[] { 3, 3 }, new[] { node.ImageIndex, node.SelectedImageIndex });
		// A value that is not an int leaves both image indexes as they were.
		image.Sync(node, "не число");
		Assert.Equal(3, node.ImageIndex);
		Assert.Equal("Image", image.Name);
	}
}
