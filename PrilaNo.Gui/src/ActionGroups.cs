/*
 * Merges several action-item collections into one, keeping the order of the groups and the order
 * of items inside each group.
 */
using System.Collections;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
    public class ActionGroups
    {
        #region Fields

        private IActionItems[] actions;

        #endregion Fields

        #region Constructors

        public ActionGroups(IActionItems[] actions)
        {
            this.actions = actions;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds a new flattened ActionItems on every read, so groups [a, b] and [c] give [a, b,
        /// c].
        /// </summary>
        public IActionItems ActionItems
        {
            get
            {
                ArrayList actionItems = new ArrayList();
                foreach (IActionItems items in actions)
                {
                    foreach (IActionItem item in items)
                    {
                        actionItems.Add(item);
                    }
                }
                return new ActionItems((IActionItem[])actionItems.ToArray(typeof(IActionItem)));
            }
        }

        #endregion Properties
    }
}
