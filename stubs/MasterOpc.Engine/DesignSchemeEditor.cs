// Stand-in for the configurator's scheme editor, which is not here: it keeps, in order, the scheme
// headers inserted into it.
using System.Collections;

namespace MasterOpc.Engine
{
    public class DesignSchemeEditor
    {
        public readonly ArrayList InsertedSchemes = new ArrayList();

        public void InsertScheme(object header)
        {
            InsertedSchemes.Add(header);
        }
    }
}
