// Stand-in for the configurator's design engine, which is not here: a core whose scheme library
// holds the headers its caller puts in.
using System.Collections;

namespace MasterOpc.Engine
{
    public interface IDesignCore
    {
        SchemeLibraryManager SchemeLibraryManager { get; }
    }

    public class DesignCore : IDesignCore
    {
        readonly SchemeLibraryManager schemeLibraryManager = new SchemeLibraryManager();

        public SchemeLibraryManager SchemeLibraryManager
        {
            get { return schemeLibraryManager; }
        }
    }

    public class SchemeLibraryManager
    {
        public readonly ArrayList DriverSchemeLibraryHeaders = new ArrayList();
        public readonly ArrayList CustomSchemeLibraryHeaders = new ArrayList();
    }
}
