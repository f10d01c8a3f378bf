/*
 * Holds a fixed caption and name for an action. The group variant wraps its child items in an
 * ActionItems collection and exposes it through Items.
 */
using PrilaNo.Diagnostics;

namespace PrilaNo.Gui
{
	public class ActionItem : IActionItem
	{
		protected string caption;
		protected string name;

		/// <summary>
		/// The one-argument form sets the name to an empty string.
		/// </summary>
		public ActionItem(string caption) : this(caption, "")
		{
		}

		public ActionItem(string caption, string name)
		{
			this.caption = caption;
			this.name = name; 
		}

		public string Caption
		{
			get
			{
				return caption;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}
	}

	public class GroupActionItem : ActionItem, IGroupActionItem
	{
		IActionItems items;

		public GroupActionItem(string caption, IActionItem[] items) : base(caption)
		{
			this.items = new ActionItems(items);
		}

		public IActionItems Items
		{
			get
			{
				return this.items;
			}
		}
	}
}
