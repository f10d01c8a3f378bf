#region Using directives

using System.Collections;
using MasterOpc.Engine;
using System.Windows.Forms;
using MasterOpc.Engine.Resources;
using MasterOpc.Configurator.Resources;

#endregion

namespace MasterOpc.Configurator.GUI
{
    public class DriverLibraryMenuItemsCollection : LibraryMenuItemsCollection
    {
        public DriverLibraryMenuItemsCollection(IDesignCore core, DesignSchemeEditor editor) : base(core, editor) {
        }
        
        /// <summary>
        /// The only member this class overrides, so the driver scheme headers are all that set it
        /// apart from the custom list.
        /// </summary>
        protected override ICollection GetSchemeLibraryHeaders() {
            return core.SchemeLibraryManager.DriverSchemeLibraryHeaders;
        }
    }
    
    public class CustomLibraryMenuItemsCollection : LibraryMenuItemsCollection
    {
        public CustomLibraryMenuItemsCollection(IDesignCore core, DesignSchemeEditor editor) : base(core, editor) {
        }
        
        /// <summary>
        /// Returns the user's own scheme headers rather than the driver ones.
        /// </summary>
        protected override ICollection GetSchemeLibraryHeaders() {
            return core.SchemeLibraryManager.CustomSchemeLibraryHeaders;
        }
    }
}
