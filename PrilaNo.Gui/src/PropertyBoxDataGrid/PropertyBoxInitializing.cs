/*
 * Adapts a PropertyBox to IControlInitializing so it can be hosted as an editing control. Init
 * points the box at the edited object and at a descriptor handler built from the property. Dispose
 * also disposes the wrapped box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
    internal class PropertyBoxInitializing : IControlInitializing, IDisposable
    {
        PropertyBox box;

        public PropertyBoxInitializing(PropertyBox box)
        {
            this.box = box;
        }

        #region IDisposable Members

        public void Dispose()
        {           
            box.Dispose();
        }

        #endregion

        #region IControlInitializing Members

        public void Init(PropertyDescriptor propertyDescriptor, object instance)
        {
            this.box.Instance = instance;
            this.box.PropertyDescriptorHandler = new MyHandler(propertyDescriptor).GetPd;
        }

        public Control Control
        {
            get { return box; }
        }


        #endregion
    }
}
