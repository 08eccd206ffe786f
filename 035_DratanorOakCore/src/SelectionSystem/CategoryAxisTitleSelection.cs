/*
 * A stateless marker selection for the category axis title: any two instances compare equal and
 * share one constant hash, so one instance stands for all.
 */
using System;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class CategoryAxisTitleSelection : ILabelSelection, IEquatable<CategoryAxisTitleSelection>
    {
        public CategoryAxisTitleSelection() : base()
        {
        }

        public bool Equals(CategoryAxisTitleSelection? other) => true;
        public override bool Equals(object? obj) => obj is CategoryAxisTitleSelection x && Equals(x);
        public override int GetHashCode() => 446088729;
    }
}
