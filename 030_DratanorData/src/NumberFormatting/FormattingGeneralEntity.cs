/*
 * Formatting entity for the general-format placeholder. It equals another general entity with the
 * same visibility. The hash is the constant 5 whatever the visibility, which still agrees with
 * Equals.
 */
using System;

namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingGeneralEntity : FormattingEntity
    {
        public FormattingGeneralEntity(EntityVisibility visibility)
            : base(visibility) { }

        #region (overrides)

        public override bool Equals(object obj)
        {
            if (!(obj is FormattingGeneralEntity))
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return 5;
        }

        public override string ToString()
        {
            return $"Kind: GeneralPlaceholder  " + $"Visibility: {Visibility}";
        }

        #endregion
    }
}
