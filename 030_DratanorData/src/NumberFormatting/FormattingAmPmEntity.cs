using System;


namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingAmPmEntity : FormattingEntity
    {
        public FormattingAmPmEntity(EntityVisibility visibility)
            : base(visibility) { }

        #region (overrides)

        /// <summary>
        /// Equality needs the same subclass plus matching Visibility from the base check.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is FormattingAmPmEntity))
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
