/*
 * Formatting entity for one date or time placeholder. Equality requires the same type, the same
 * placeholder and, through the base class, the same visibility. The hash uses only the
 * placeholder, which equal entities share. ToString always reports kind ValuePlaceholder and
 * repeatability Single, because this type stores no repeatability.
 */
using System;

namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public sealed class FormattingDateEntity : FormattingEntity
    {
        public FormattingDateEntity(EntityDatePlaceholder placeholder, EntityVisibility visibility)
            : base(visibility)
        {
            Placeholder = placeholder;
        }

        public EntityDatePlaceholder Placeholder { get; }

        #region (overrides)

        public override bool Equals(object obj)
        {
            var otherEntity = obj as FormattingDateEntity;
            if (otherEntity == null)
            {
                return false;
            }
            if (otherEntity.Placeholder != Placeholder)
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Placeholder.GetHashCode();
        }

        public override string ToString()
        {
            return $"'{Placeholder}'  " +
                   $"Kind: ValuePlaceholder  " +
                   $"Visibility: {Visibility}  " +
                   $"Repeatability: {EntityRepeatability.Single}";
        }

        #endregion
    }
}
