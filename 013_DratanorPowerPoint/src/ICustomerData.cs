using Dratanor.Office;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The add-in's own data stored with a presentation, as custom XML parts found by id.
    /// </summary>
    public interface ICustomerData : IEnumerable<ICustomXmlPart>
    {
        ICustomXmlPart Add();

        void Delete(string id);

        ICustomXmlPart GetById(string id);
    }
}
