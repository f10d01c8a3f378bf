using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Timer = System.Windows.Forms.Timer;
using System.ComponentModel;
using System.Drawing.Design;
using TorteBex.Library;

namespace PrilaNo.Gui {
	/// <summary>
	/// Both constructors set InitialWidth to -1, marking a width that was not given.
	/// </summary>
	public class ColumnAttribute : Attribute {
		/// <summary>
		/// Вьвевод колонки по умолчанию
		/// </summary>
		public ColumnAttribute(string displayName) {
			InitialWidth = -1;
			DisplayName = displayName;
		}
		public ColumnAttribute() {
			InitialWidth = -1;
		}
		/// <summary>
		/// Имя колонки
		/// </summary>
		public string Name;
		/// <summary>
		/// Вьвевод колонки по умолчанию
		/// </summary>
		public string DisplayName;
		/// <summary>
		/// Только для чтения по умолчанию
		/// </summary>
		public bool IsReadOnly = false;
		/// <summary>
		/// Выравнивание по умолчанию
		/// </summary>
		public DataGridViewContentAlignment Alignment = DataGridViewContentAlignment.NotSet;
		/// <summary>
		/// Тип колонки по умолчанию
		/// </summary>
		public Type ColumnType = null;
		/// <summary>
		/// Ширина колонки по умолчанию
		/// </summary>
		public int InitialWidth;
	}

	public class TreeViewSynchronizerHlp {
		/// <summary>
		/// Создать новый элемент для дерева
		/// </summary>
		public static TreeNode CreateTreeNode(object member, ITreeBrowser browser) {
			// Tag keeps the member so the node can be matched and updated later.
			return new TreeNode(browser.Name(member)) { Tag = member };
		}
		/// <summary>
		/// Обновить элемент для дерева
		/// </summary>
		public static TreeNode UpdateNode(TreeNode node, object member, ITreeBrowser browser) {
			string text = browser.Name(member);
			// Text is assigned only when it differs, to avoid needless node updates.
			if (node.Text != text) node.Text = text;
			// This is a reference comparison, so an equal but distinct object still counts as a
			// change and clears the children.
			if (node.Tag != member) {
				node.Tag = member;
				// Если тег поменялся - его дочернии узлы перестраиваются
				if (node.Nodes.Count != 0) node.Nodes.Clear();
			}
			return node;
		}
	}
}
