using Dratanor.Office;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The custom XML parts of a presentation.
    /// </summary>
    public interface ICustomXmlPartCollection : IEnumerable<ICustomXmlPart>
    {
        ICustomXmlPart Add();

        ICustomXmlPart[] SelectByNamespace(string namespaceUri);
    }
}
