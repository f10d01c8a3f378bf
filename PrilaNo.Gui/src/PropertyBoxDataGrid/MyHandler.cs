/*
 * Holds the PropertyDescriptor given at construction and hands it back through GetPd.
 */
using System.ComponentModel;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
    public class MyHandler
    {
        private PropertyDescriptor pd;
        public MyHandler(PropertyDescriptor pd)
        {
            this.pd = pd;
        }

        public PropertyDescriptor GetPd()
        {
            return pd;
        }
    }
}
