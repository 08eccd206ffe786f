/*
 * Selects the labels of one level of the category axis; two selections are equal when their axis
 * levels are equal by the level's own Equals.
 */
using System;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class CategoryLevelLabelSelection : ILabelSelection, IEquatable<CategoryLevelLabelSelection>
    {
        public CategoryLevelLabelSelection(IAxisLevel level) : base()
        {
            Level = level;
        }

        public IAxisLevel Level { get; }

        public bool Equals(CategoryLevelLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not CategoryLevelLabelSelection categoryLevelLabel)
                return false;

            return Level.Equals(categoryLevelLabel.Level);
        }

        public override bool Equals(object? obj) => obj is CategoryLevelLabelSelection x && Equals(x);
        /// <summary>
        /// The level's own hash is offset by a fixed seed, which stays consistent with the Equals
        /// that defers to the level.
        /// </summary>
        public override int GetHashCode() => 350410245 + Level.GetHashCode();
    }
}
