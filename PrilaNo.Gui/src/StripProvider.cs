/*
 * Turns action items into ToolStripItems and leaves building each kind to a subclass. GetStripItem
 * dispatches on the item's interface, testing IActiveActionItem before IGroupActionItem, so an
 * item implementing both is built as active, and anything else is built as a simple item.
 * StripItems converts the collection given to the constructor and GetStripItems converts any
 * other; both keep item order, build new items on every call and return an empty array for a null
 * collection.
 */
using System.Collections;

using System.Windows.Forms;

namespace PrilaNo.Gui
{
    public abstract class StripProvider
    {
        protected IActionItems items;

        protected StripProvider(IActionItems items)
        {
            this.items = items;
        }

        protected System.Windows.Forms.ToolStripItem GetStripItem(IActionItem item)
        {
            if (item is IActiveActionItem) return GetActiveStripItem((IActiveActionItem)item);
            else if (item is IGroupActionItem) return GetGroupStripItem((IGroupActionItem)item);
            else return GetSimpleStripItem(item);
        }

        protected System.Windows.Forms.ToolStripItem[] GetStripItems(IActionItems items)
        {
            if (items == null) return new System.Windows.Forms.ToolStripItem[0];
            ArrayList list = new ArrayList();
            foreach (IActionItem item in items)
            {
                list.Add(GetStripItem(item));
            }
            return (System.Windows.Forms.ToolStripItem[])list.ToArray(typeof(System.Windows.Forms.ToolStripItem));
        }

        /// <summary>
        /// Enumerates the stored collection on each access, so every read gives freshly built
        /// items.
        /// </summary>
        public System.Windows.Forms.ToolStripItem[] StripItems
        {
            get
            {
                if (items == null) return new System.Windows.Forms.ToolStripItem[0];
                ArrayList list = new ArrayList();
                foreach (IActionItem item in items)
                {
                    list.Add(GetStripItem(item));
                }
                return (System.Windows.Forms.ToolStripItem[])list.ToArray(typeof(System.Windows.Forms.ToolStripItem));
            }
        }

        protected abstract System.Windows.Forms.ToolStripItem GetActiveStripItem(IActiveActionItem item);
        protected abstract System.Windows.Forms.ToolStripItem GetGroupStripItem(IGroupActionItem item);
        protected abstract System.Windows.Forms.ToolStripItem GetSimpleStripItem(IActionItem item);
    }
}
