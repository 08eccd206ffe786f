/*
 * Enumerates chart axes and looks one up by axis type and group.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint {
    public interface IAxisCollection : IEnumerable<IAxis> {
        int Count { get; }

        IAxis Item(AxisType axisType, AxisGroup axisGroup);
    }
}
