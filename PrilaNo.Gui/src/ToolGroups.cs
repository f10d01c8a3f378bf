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

        /// <summary>
        /// Concatenates all groups and inserts a separator only between non-empty groups. Empty
        /// groups add nothing and cause no leading or doubled separator.
        /// </summary>
        public IToolItems ToolItems
        {
            get
            {
                ArrayList tls = new ArrayList();
                foreach (IToolItems tools in this.tools)
                {
                    if (tls.Count != 0 && tools.Count != 0) tls.Add(new SeparatorToolItem());
                    tls.AddRange(tools);
                }
                return new ToolItems((IToolItem[])tls.ToArray(typeof(IToolItem)));
            }
        }
    }
}
