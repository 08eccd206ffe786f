/*
 * Panes can be enumerated and counted, and a single pane is fetched by index through Get.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    public interface IPaneCollection : IEnumerable<IPane>
    {
        int Count { get; }
        IPane Get(int oIndex);
    }
}
