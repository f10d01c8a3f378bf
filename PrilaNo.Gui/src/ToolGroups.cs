/*
 * Flattens several groups of tool items into one ToolItems list and puts a SeparatorToolItem
 * between non-empty groups. Group sizes 2, 0 and 3 give A, B, separator, C, D, E.
 */
using System.Collections.Generic;
using System.Collections;

namespace PrilaNo.Gui
{
    public class ToolGroups
    {
        private IToolItems[] tools;

        public ToolGroups(IToolItems[] tools)
        {
            this.tools = tools;
        }

        public IToolItems ToolItems
        {
            get
            {
                ArrayList items = new ArrayList();
                foreach (IToolItems group in tools)
                {
                    // No separator comes before the first items or around an empty group, so
                    // separators never lead or double up.
                    if (items.Count != 0 && group.Count != 0) items.Add(new SeparatorToolItem());
                    items.AddRange(group);
                }
                // The list is rebuilt on every get, with new separator instances each time.
                return new ToolItems((IToolItem[])items.ToArray(typeof(IToolItem)));
            }
        }
    }
}
