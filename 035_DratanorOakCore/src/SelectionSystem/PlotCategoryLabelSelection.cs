/*
 * A stateless marker selection for the plot's category labels: any two instances compare equal and
 * share one constant hash.
 */
using System;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class PlotCategoryLabelSelection : ILabelSelection, IEquatable<PlotCategoryLabelSelection>
    {
        public PlotCategoryLabelSelection() : base()
        {
        }

        public bool Equals(PlotCategoryLabelSelection? other) => true;
        public override bool Equals(object? obj) => obj is PlotCategoryLabelSelection x && Equals(x);
        public override int GetHashCode() => 356088546;
    }
}
