/*
 * Marks where the currency symbol goes in a parsed format. It carries no data beyond the inherited
 * visibility, so two currency entities are equal exactly when their visibility matches, and the
 * hash is the base visibility hash.
 */
using System;


namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingCurrencyEntity : FormattingEntity
    {
        public FormattingCurrencyEntity(EntityVisibility visibility)
            : base(visibility) { }

        #region (overrides)

        public override bool Equals(object obj)
        {
            if (!(obj is FormattingCurrencyEntity))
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
