/*
 * Marks the percent position in a parsed format. It carries only the inherited visibility, so two
 * percent entities are equal exactly when their visibility matches, and the hash is the base
 * visibility hash.
 */
using System;


namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingPercentEntity : FormattingEntity
    {
        public FormattingPercentEntity(EntityVisibility visibility)
            : base(visibility) { }

        #region (overrides)

        public override bool Equals(object obj)
        {
            if (!(obj is FormattingPercentEntity))
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
