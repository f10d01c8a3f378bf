/*
 * Builds a read-only list of WinForms menu items, one per scheme library header, and clicking an
 * item inserts that header into the editor. The base class fills the list in its constructor and
 * asks subclasses only for the headers. The driver and custom variants differ just in which
 * library list of the core they return.
 */
#region Using directives

using System.Collections;
using MasterOpc.Engine;
using System.Windows.Forms;

#endregion

namespace MasterOpc.Configurator.GUI
{
    /// <summary>
    /// One menu item per scheme header of the library; choosing one hands its header to the editor.
    /// </summary>
    public abstract class LibraryMenuItemsCollection : ReadOnlyCollectionBase
    {
        protected IDesignCore core;
        protected DesignSchemeEditor editor;

        protected LibraryMenuItemsCollection(IDesignCore core, DesignSchemeEditor editor) {
            // Core is set before the loop because the overridden GetSchemeLibraryHeaders runs from
            // this constructor, before any subclass constructor body, and reads it.
            this.core = core;
            this.editor = editor;
            foreach (object header in GetSchemeLibraryHeaders()) {
                MenuItem item = new MenuItem(header.ToString());
                item.Click += delegate { this.editor.InsertScheme(header); };
                InnerList.Add(item);
            }
        }

        protected abstract ICollection GetSchemeLibraryHeaders();

        /// <summary>
        /// The cast holds because only the constructor adds items, and each is a MenuItem.
        /// </summary>
        public MenuItem this[int index] {
            get { return (MenuItem)InnerList[index]; }
        }
    }

    public class DriverLibraryMenuItemsCollection : LibraryMenuItemsCollection
    {
        public DriverLibraryMenuItemsCollection(IDesignCore core, DesignSchemeEditor editor) : base(core, editor) {
        }
        
        protected override ICollection GetSchemeLibraryHeaders() {
            return core.SchemeLibraryManager.DriverSchemeLibraryHeaders;
        }
    }
    
    public class CustomLibraryMenuItemsCollection : LibraryMenuItemsCollection
    {
        public CustomLibraryMenuItemsCollection(IDesignCore core, DesignSchemeEditor editor) : base(core, editor) {
        }
        
        protected override ICollection GetSchemeLibraryHeaders() {
            return core.SchemeLibraryManager.CustomSchemeLibraryHeaders;
        }
    }
}
