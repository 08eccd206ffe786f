/*
 * A label selection with no fields, so every instance counts as equal to every other.
 */
using System;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class PlotLabelSelection : ILabelSelection, IEquatable<PlotLabelSelection>
    {
        public PlotLabelSelection()
        {
        }

        public bool Equals(PlotLabelSelection other)
        {
            // There is no state to compare, so this returns true without inspecting the argument.
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is PlotLabelSelection other)
                return Equals(other);
            return false;
        }

        public override int GetHashCode()
        {
            // A fixed hash keeps equal instances hashing alike, as Equals requires.
            return 356088729;
        }
    }
}
