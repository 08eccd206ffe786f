/*
 * Formatting entity for the text placeholder. It equals another text entity with the same
 * visibility. The hash is the constant 3 whatever the visibility, which differs from the general
 * entity's 5 and still agrees with Equals.
 */
using System;


namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingTextEntity : FormattingEntity
    {
        public FormattingTextEntity(EntityVisibility visibility)
            : base(visibility) { }

        #region (overrides)

        public override bool Equals(object obj)
        {
            if (!(obj is FormattingTextEntity))
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return 3;
        }

        public override string ToString()
        {
            return $"Kind: TextPlaceholder  " + $"Visibility: {Visibility}";
        }

        #endregion
    }
}
